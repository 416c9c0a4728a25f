// Stand-in for torneTec.ScenarioManagement.ScenarioAccess.Data.Core.Utils.Interfaces (not available): serializer and
// message-handling contracts, and the alias-support marker attribute.
using System;
using System.IO;

namespace torneTec.ScenarioManagement.ScenarioAccess.Data.Core.Utils.Interfaces;

/// <summary>Serializes data objects to XML streams and back.</summary>
public interface IXmlDataContractSerializer
{
    MemoryStream Serialize<T>(T item);
    T Deserialize<T>(Stream stream);
}

public interface IXmlDataContractSerializerFactory
{
    IXmlDataContractSerializer Create();
}

/// <summary>Receives messages of type <typeparamref name="T"/> for the user.</summary>
public interface IMessageHandling<T>
{
    void Submit(T message);
}

public interface IMessageHandlingHolder<T>
{
    IMessageHandling<T> Instance { get; }
}

/// <summary>Says whether an alias may be attached to the property.</summary>
[AttributeUsage(AttributeTargets.Property)]
public sealed class AllowAliasSupportAttribute : Attribute
{
    public AllowAliasSupportAttribute(bool isAliasAllowed) => IsAliasAllowed = isAliasAllowed;

    public bool IsAliasAllowed { get; }
}

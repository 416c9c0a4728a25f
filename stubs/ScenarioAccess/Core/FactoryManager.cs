// Stand-in for torneTec.ScenarioManagement.ScenarioAccess.Data.Core.FactoryManager (not available): hands out the data
// layer's factories; without a registration it supplies working defaults.
using System;
using System.Collections.Generic;
using torneTec.ScenarioManagement.ScenarioAccess.Data.Core.Utils;
using torneTec.ScenarioManagement.ScenarioAccess.Data.Core.Utils.Interfaces;
using torneTec.ScenarioManagement.ScenarioAccess.Data.TrafficObject;
using torneTec.ScenarioManagement.ScenarioAccess.Data.TrafficObject.Interfaces;

namespace torneTec.ScenarioManagement.ScenarioAccess.Data.Core.FactoryManager;

public sealed class FactoryManager
{
    private readonly Dictionary<Type, object> factories = new();

    public static FactoryManager Instance { get; } = new();

    /// <summary>Registers (or replaces) the factory handed out for <typeparamref name="T"/>.</summary>
    public void Register<T>(T factory) => factories[typeof(T)] = factory;

    /// <summary>
    /// Returns the factory registered for <typeparamref name="T"/>; the first request of an unregistered
    /// <see cref="IXmlDataContractSerializerFactory"/>, <see cref="ITrafficObjectServiceHolder"/> or
    /// <see cref="IMessageHandlingHolder{T}"/> creates the default one, which is then kept.
    /// </summary>
    public T GetFactory<T>()
    {
        if (!factories.TryGetValue(typeof(T), out object factory))
            factories[typeof(T)] = factory = CreateDefault(typeof(T));
        return (T)factory;
    }

    private static object CreateDefault(Type type)
    {
        if (type == typeof(IXmlDataContractSerializerFactory))
            return new XmlDataContractSerializerFactory();
        if (type == typeof(ITrafficObjectServiceHolder))
            return new TrafficObjectServiceHolder();
        if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(IMessageHandlingHolder<>))
            return Activator.CreateInstance(typeof(MessageHandlingHolder<>).MakeGenericType(type.GetGenericArguments()));
        throw new InvalidOperationException($"No factory registered for {type.FullName}.");
    }
}

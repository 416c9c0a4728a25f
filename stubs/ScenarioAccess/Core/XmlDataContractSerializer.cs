// Stand-in for the data layer's XML serializer (ScenarioAccess.Data.Core.Utils, not available): DataContractSerializer
// with object references kept and any derived type written by its full name.
using System;
using System.IO;
using System.Runtime.Serialization;
using System.Xml;
using torneTec.ScenarioManagement.ScenarioAccess.Data.Core.Utils.Interfaces;

namespace torneTec.ScenarioManagement.ScenarioAccess.Data.Core.Utils;

public sealed class XmlDataContractSerializerFactory : IXmlDataContractSerializerFactory
{
    public IXmlDataContractSerializer Create() => new XmlDataContractSerializer();
}

public sealed class XmlDataContractSerializer : IXmlDataContractSerializer
{
    /// <summary>Writes <paramref name="item"/> as XML; the returned stream is positioned at its start.</summary>
    public MemoryStream Serialize<T>(T item)
    {
        var stream = new MemoryStream();
        CreateSerializer(typeof(T)).WriteObject(stream, item);
        stream.Position = 0;
        return stream;
    }

    /// <summary>Reads the object the whole stream holds (a seekable stream is read from its start).</summary>
    public T Deserialize<T>(Stream stream)
    {
        if (stream.CanSeek)
            stream.Position = 0;
        return (T)CreateSerializer(typeof(T)).ReadObject(stream);
    }

    private static DataContractSerializer CreateSerializer(Type type) => new(type, new DataContractSerializerSettings
    {
        PreserveObjectReferences = true,
        MaxItemsInObjectGraph = int.MaxValue,
        DataContractResolver = new TypeNameResolver(),
    });

    /// <summary>Writes types the serializer does not know by full name and assembly, and resolves them back.</summary>
    private sealed class TypeNameResolver : DataContractResolver
    {
        public override bool TryResolveType(Type type, Type declaredType, DataContractResolver knownTypeResolver,
            out XmlDictionaryString typeName, out XmlDictionaryString typeNamespace)
        {
            if (knownTypeResolver.TryResolveType(type, declaredType, null, out typeName, out typeNamespace))
                return true;
            var dictionary = new XmlDictionary();
            typeName = dictionary.Add(XmlConvert.EncodeLocalName(type.FullName));
            typeNamespace = dictionary.Add(type.Assembly.FullName);
            return true;
        }

        public override Type ResolveName(string typeName, string typeNamespace, Type declaredType, DataContractResolver knownTypeResolver) =>
            knownTypeResolver.ResolveName(typeName, typeNamespace, declaredType, null)
            ?? Type.GetType(XmlConvert.DecodeName(typeName) + ", " + typeNamespace);
    }
}

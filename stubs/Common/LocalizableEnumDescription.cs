// Stand-in for torneTec.Common.PropertyGrid (not available): localized texts read by key from a resource base name
// in a named assembly (a ResourceManager over that assembly); a key without text falls back to the key.
using System;
using System.Collections.Concurrent;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using System.Resources;

namespace torneTec.Common.PropertyGrid;

/// <summary>Description read from the resources (e.g. for an enum value).</summary>
[AttributeUsage(AttributeTargets.All)]
public class LocalizableEnumDescription : DescriptionAttribute
{
    private readonly string baseName, assemblyName;

    public LocalizableEnumDescription(string key, string resourceBaseName, string assemblyName) : base(key)
    {
        baseName = resourceBaseName;
        this.assemblyName = assemblyName;
    }

    public override string Description => ResourceText.Get(DescriptionValue, baseName, assemblyName);
}

/// <summary>Reads resource strings by key; ResourceManagers are cached per base name and assembly.</summary>
internal static class ResourceText
{
    private static readonly ConcurrentDictionary<string, ResourceManager> managers = new();

    public static string Get(string key, string baseName, string assemblyName)
    {
        if (string.IsNullOrEmpty(key)) return key;
        var rm = managers.GetOrAdd(baseName + ", " + assemblyName, _ => Create(baseName, assemblyName));
        try { return rm?.GetString(key) ?? key; }
        catch (MissingManifestResourceException) { return key; }
    }

    private static ResourceManager Create(string baseName, string assemblyName)
    {
        var asm = AppDomain.CurrentDomain.GetAssemblies().FirstOrDefault(a => a.GetName().Name == assemblyName);
        try { asm ??= Assembly.Load(assemblyName); }
        catch (Exception) { return null; }
        return new ResourceManager(baseName, asm);
    }
}

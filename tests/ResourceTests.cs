/*
 * Scans the GUI assembly for types and their properties carrying attributes whose type name starts
 * with Localized. Each attribute's first constructor argument is taken as a resource key, and the
 * test asserts that every key resolves to non-empty text in the assembly's Resources table. Types
 * that fail to load are left out, as are members whose attributes cannot be read, so the scan
 * covers what reflection can reach.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Resources;
using torneTec.QuaraRia.RoadGenerator.GUI.RoadNetwork;
using Xunit;

namespace RoadGeneratorViewSupport.Tests;

public class ResourceTests
{
    [Fact]
    public void EveryLocalizedAttributeKeyHasAText()
    {
        var assembly = typeof(VMRoadNetwork).Assembly;
        var resources = new ResourceManager("torneTec.QuaraRia.RoadGenerator.GUI.Properties.Resources", assembly);
        Type[] types;
        try { types = assembly.GetTypes(); }
        catch (ReflectionTypeLoadException e) { types = e.Types.Where(t => t != null).ToArray(); }

        var keys = new HashSet<string>();
        const BindingFlags all = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static | BindingFlags.DeclaredOnly;
        foreach (var type in types)
        {
            IEnumerable<MemberInfo> members;
            try { members = type.GetProperties(all).Append<MemberInfo>(type).ToArray(); }
            catch (SystemException) { continue; }
            foreach (var member in members)
            {
                IList<CustomAttributeData> attributes;
                try { attributes = member.GetCustomAttributesData(); }
                catch (SystemException) { continue; }
                foreach (var attribute in attributes.Where(a => a.AttributeType.Name.StartsWith("Localized")))
                    keys.Add((string)attribute.ConstructorArguments[0].Value);
            }
        }

        // The floor of 500 keys fails the test if the scan finds few or no keys, which would
        // otherwise let the next assert pass with nothing checked.
        Assert.True(keys.Count > 500, $"only {keys.Count} keys found");
        Assert.DoesNotContain(keys, k => string.IsNullOrEmpty(resources.GetString(k)));
    }
}

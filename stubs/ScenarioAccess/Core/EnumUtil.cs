// Stand-in for torneTec.ScenarioManagement.ScenarioAccess.Data.Core.Utils (not available): enum display values and the
// OpenDRIVE road, lane and speed-unit enums.
using System;
using System.ComponentModel;
using System.Linq;
using System.Reflection;

namespace torneTec.ScenarioManagement.ScenarioAccess.Data.Core.Utils;

public static class EnumUtil
{
    /// <summary>The value's [Description] text, or its name when it has none.</summary>
    public static string GetEnumDisplayValue(this Enum value)
    {
        string name = Enum.GetName(value.GetType(), value) ?? value.ToString();
        FieldInfo field = value.GetType().GetField(name);
        return field?.GetCustomAttribute<DescriptionAttribute>()?.Description ?? name;
    }

    /// <summary>
    /// The value whose display value is <paramref name="displayValue"/> (exact, else ignoring case), else the value of
    /// that name; the type's default when nothing matches.
    /// </summary>
    public static T GetEnumValueByDisplayValue<T>(string displayValue) where T : struct, Enum
    {
        T[] values = Enum.GetValues(typeof(T)).Cast<T>().ToArray();
        foreach (StringComparison comparison in new[] { StringComparison.Ordinal, StringComparison.OrdinalIgnoreCase })
        {
            foreach (T value in values)
            {
                if (string.Equals(GetEnumDisplayValue(value), displayValue, comparison))
                    return value;
            }
        }

        return Enum.TryParse(displayValue, true, out T parsed) ? parsed : default;
    }
}

/// <summary>OpenDRIVE lane types.</summary>
public enum LaneTypes
{
    [Description("None")] none,
    [Description("Driving")] driving,
    [Description("Stop")] stop,
    [Description("Shoulder")] shoulder,
    [Description("Biking")] biking,
    [Description("Sidewalk")] sidewalk,
    [Description("Border")] border,
    [Description("Restricted")] restricted,
    [Description("Parking")] parking,
    [Description("Bidirectional")] bidirectional,
    [Description("Median")] median,
    [Description("Road works")] roadWorks,
    [Description("Tram")] tram,
    [Description("Rail")] rail,
    [Description("Entry")] entry,
    [Description("Exit")] exit,
    [Description("Off ramp")] offRamp,
    [Description("On ramp")] onRamp,
}

/// <summary>OpenDRIVE road types.</summary>
public enum RoadTypes
{
    [Description("Unknown")] unknown,
    [Description("Rural")] rural,
    [Description("Motorway")] motorway,
    [Description("Town")] town,
    [Description("Low speed")] lowSpeed,
    [Description("Pedestrian")] pedestrian,
    [Description("Bicycle")] bicycle,
}

/// <summary>OpenDRIVE speed units.</summary>
public enum SpeedUnitTypes
{
    [Description("m/s")] ms,
    [Description("km/h")] kmh,
    [Description("mph")] mph,
}

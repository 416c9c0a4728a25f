// Stand-in for torneTec.ScenarioManagement.ScenarioAccess.Data.Road.Properties (road data layer resources, not available).
namespace torneTec.ScenarioManagement.ScenarioAccess.Data.Road.Properties;

public static class Resources
{
    public static string InformationImageDropDownText => "Show information";
    public static string InterpolationTypeCubic => "Cubic";
    public static string InterpolationTypeLinear => "Linear";
    public static string InterpolationTypeSmooth => "Smooth";
    public static string LineInterpretationTypedSPACE => "torneTec";
    public static string LineInterpretationTypeISO => "ISO";
}

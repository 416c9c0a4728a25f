// Stand-in for torneTec.Visualization (the XGrid library, not available): help topic ids of grid properties.
using System;

namespace torneTec.Visualization;

/// <summary>The help topic shown for a property.</summary>
public class HelpIDAttribute : Attribute
{
    public HelpIDAttribute(int helpID) { }
}

/// <summary>Named help topic ids.</summary>
public static class HelpIDs
{
    public const int XGridLaneSectionSideExplicitTypeProperty = 0x1F8001AF;
}

/*
 * Shows a two-colour dashed road line in the property grid, building on the dash-line view model.
 * It keeps its own typed reference to the wrapped BicolorLine and adds a gap colour. The inherited
 * gap length, line colour and line length are re-declared only to give them their own labels and
 * grid order. CutEndLine is hidden from the grid.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using torneTec.QuaraRia.RoadGenerator.GUI.XGrid;
using torneTec.ScenarioManagement.ScenarioAccess.Data.Core.Utils.Interfaces;
using torneTec.ScenarioManagement.ScenarioAccess.Data.Road;
using torneTec.Visualization;
using torneTec.Visualization.PropertyGrid;

namespace torneTec.QuaraRia.RoadGenerator.GUI.Road;

[Serializable]
public class VMBicolorLine : VMDashLine
{
    /// <summary>
    /// Typed copy of the same object passed to the base constructor, so BicolorLine-only members
    /// can be reached without casting.
    /// </summary>
    private BicolorLine encapsulatedObject;

    internal BicolorLine EncapsulatedObject => encapsulatedObject;

    /// <summary>
    /// Sort order 82 lists the gap colour ahead of LineColor (84), GapLength (86) and LineLength
    /// (88).
    /// </summary>
    [LocalizedDescription("XGrid_BicolorLineGapColorDescription")]
    [LocalizedDisplayName("XGrid_BicolorLineGapColor")]
    [AllowAliasSupport(true)]
    [SortOrder(82)]
    [StringFormat("{0:0.##}")]
    [Unit("m")]
    [AlphaChannelSupported]
    [HelpID(528482721)]
    public Color GapColor
    {
        get
        {
            return encapsulatedObject.GapColor;
        }
        set
        {
            encapsulatedObject.GapColor = value;
        }
    }

    /// <summary>
    /// Overridden only to change its grid label and order; the value passes through to the base
    /// unchanged.
    /// </summary>
    [LocalizedDescription("XGrid_BicolorLineGapLengthDescription")]
    [LocalizedDisplayName("XGrid_BicolorLineGapLength")]
    [SortOrder(86)]
    [HelpID(528482722)]
    public override double GapLength
    {
        get
        {
            return base.GapLength;
        }
        set
        {
            base.GapLength = value;
        }
    }

    [LocalizedDescription("XGrid_BicolorLineLineColorDescription")]
    [LocalizedDisplayName("XGrid_BicolorLineLineColor")]
    [AllowAliasSupport(true)]
    [SortOrder(84)]
    [HelpID(528482723)]
    public override Color LineColor
    {
        get
        {
            return base.LineColor;
        }
        set
        {
            base.LineColor = value;
        }
    }

    [LocalizedDescription("XGrid_BicolorLineLineLengthDescription")]
    [LocalizedDisplayName("XGrid_BicolorLineLineLength")]
    [SortOrder(88)]
    [HelpID(528482724)]
    public override double LineLength
    {
        get
        {
            return base.LineLength;
        }
        set
        {
            base.LineLength = value;
        }
    }

    /// <summary>
    /// Hidden from the grid, but the value is still read and stored through the base.
    /// </summary>
    [Browsable(false)]
    public override bool CutEndLine
    {
        get
        {
            return base.CutEndLine;
        }
        set
        {
            base.CutEndLine = value;
        }
    }

    public VMBicolorLine(BicolorLine encapsulatedObject)
        : base(encapsulatedObject)
    {
        this.encapsulatedObject = encapsulatedObject;
        // The field must be assigned first, because the mapping is registered against
        // this.encapsulatedObject; it ties GapColor to the wrapped line's GapColorArgb member.
        ExtendMapping("GapColor", "GapColorArgb", this.encapsulatedObject);
    }
}

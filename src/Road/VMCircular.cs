/*
 * Presents a circular-arc road segment in the property grid, with Angle, Radius, Length and Name
 * forwarding to the model. Index and S are read-only. The segment type always reports Circular and
 * ignores assignment. Model change notifications are relayed, and an angle or radius change also
 * announces the other related values.
 */
using System;
using System.ComponentModel;
using torneTec.QuaraRia.RoadGenerator.GUI.XGrid;
using torneTec.ScenarioManagement.ScenarioAccess.Data.Road;
using SegmentTypes = torneTec.ScenarioManagement.ScenarioAccess.Data.Road.Interfaces.SegmentTypes;
using torneTec.Visualization;
using torneTec.Visualization.PropertyGrid;

namespace torneTec.QuaraRia.RoadGenerator.GUI.Road;

[Serializable]
public class VMCircular : VMSegment
{
    private Circular encapsulatedObject;

    [LocalizedCategory("XGrid_Category_Segment")]
    [LocalizedDescription("XGrid_SegmentCircularAngleDescription")]
    [LocalizedDisplayName("XGrid_SegmentCircularAngle")]
    [RangeCheck(-360000.0, 360000.0)]
    [SortOrder(40)]
    [StringFormat("{0:0.##}")]
    [Unit("°")]
    [HelpID(528482426)]
    public double Angle
    {
        get
        {
            return encapsulatedObject.Angle;
        }
        set
        {
            encapsulatedObject.Angle = value;
        }
    }

    internal override Segment EncapsulatedObject => encapsulatedObject;

    public override int Index => encapsulatedObject.Index;

    public override double Length
    {
        get
        {
            return encapsulatedObject.Length;
        }
        set
        {
            encapsulatedObject.Length = value;
        }
    }

    public override string Name
    {
        get
        {
            return encapsulatedObject.Name;
        }
        set
        {
            encapsulatedObject.Name = value;
        }
    }

    [LocalizedCategory("XGrid_Category_Segment")]
    [LocalizedDescription("XGrid_SegmentCircularRadiusDescription")]
    [LocalizedDisplayName("XGrid_SegmentCircularRadius")]
    [RangeCheck(-1000000.0, 1000000.0)]
    [SortOrder(50)]
    [StringFormat("{0:0.##}")]
    [Unit("m")]
    [HelpID(528482427)]
    public double Radius
    {
        get
        {
            return encapsulatedObject.Radius;
        }
        set
        {
            encapsulatedObject.Radius = value;
        }
    }

    public override double S => encapsulatedObject.S;

    public override SegmentTypes Type
    {
        get
        {
            return SegmentTypes.Circular;
        }
        // Assignments are ignored, so Type always reads Circular.
        set
        {
        }
    }

    public override SegmentTypes TypeForXGrid => SegmentTypes.Circular;

    public VMCircular(Circular circular)
        : base(circular)
    {
        encapsulatedObject = circular;
        // The subscription is removed again in Dispose.
        encapsulatedObject.PropertyChanged += EncapsulatedObject_PropertyChanged;
    }

    public static VMCircular Create()
    {
        Circular circular = new torneTec.ScenarioManagement.ScenarioAccess.Data.Road.Circular();
        return new VMCircular(circular);
    }

    public override void Dispose()
    {
        if (encapsulatedObject != null)
        {
            encapsulatedObject.PropertyChanged -= EncapsulatedObject_PropertyChanged;
        }

        base.Dispose();
    }

    /// <summary>
    /// An "Angle" change raises Angle, Length and Radius, and a "Radius" change raises Radius,
    /// Angle and Length. A change to Length alone raises only Length.
    /// </summary>
    private void EncapsulatedObject_PropertyChanged(object sender, PropertyChangedEventArgs e)
    {
        FirePropertyChangedEvent(e.PropertyName);
        if (e.PropertyName.Equals("Angle"))
        {
            FirePropertyChangedEvent("Length");
            FirePropertyChangedEvent("Radius");
        }

        if (e.PropertyName.Equals("Radius"))
        {
            FirePropertyChangedEvent("Angle");
            FirePropertyChangedEvent("Length");
        }
    }
}

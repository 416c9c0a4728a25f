/*
 * Presents a CenterLane in the property grid, with most properties forwarding directly to the
 * model. It owns child view models for the left line, the right line and the V2X properties. The
 * line wrappers are rebuilt whenever the model reports a change to the matching line type. The
 * constructor subscribes to the model's PropertyChanged event, and Dispose unsubscribes and
 * disposes the children. Create builds a fresh CenterLane, optionally copying another lane; a
 * VMLane source supplies its outer line for both sides.
 */
using System;
using System.ComponentModel;
using torneTec.QuaraRia.RoadGenerator.GUI.XGrid;
using torneTec.ScenarioManagement.ScenarioAccess.Data.Road;
using torneTec.ScenarioManagement.ScenarioAccess.Data.Road.Interfaces;
using torneTec.Visualization;
using torneTec.Visualization.PropertyGrid;

namespace torneTec.QuaraRia.RoadGenerator.GUI.Road;

[Serializable]
[TypeConverter(typeof(CenterLaneConverter))]
public class VMCenterLane : VMBasicLane
{
    private CenterLane encapsulatedObject;

    /// <summary>
    /// Owned wrapper over encapsulatedObject.LeftLine; it is disposed whenever it is replaced and
    /// again in Dispose.
    /// </summary>
    private VMLineProperty leftLine;

    private VMLineProperty rightLine;

    private VMV2XLaneProperties v2XLaneProperties;

    public override BasicLane EncapsulatedObject => encapsulatedObject;

    public override VMV2XLaneProperties V2XLaneProperties => v2XLaneProperties;

    public override bool IsPreferredDirect
    {
        get
        {
            return encapsulatedObject.IsPreferredDirect;
        }
        set
        {
            encapsulatedObject.IsPreferredDirect = value;
        }
    }

    public override bool IsPreferredOncoming
    {
        get
        {
            return encapsulatedObject.IsPreferredOncoming;
        }
        set
        {
            encapsulatedObject.IsPreferredOncoming = value;
        }
    }

    public override bool IsDrivable
    {
        get
        {
            return encapsulatedObject.IsDrivable;
        }
        set
        {
            encapsulatedObject.IsDrivable = value;
        }
    }

    public override int LaneIndex
    {
        get
        {
            return encapsulatedObject.LaneIndex;
        }
        set
        {
            encapsulatedObject.LaneIndex = value;
        }
    }

    [Expanded(true)]
    [LocalizedCategory("XGrid_LinesCategory")]
    [LocalizedDescription("XGrid_LinesLeftLineDescription")]
    [LocalizedDisplayName("XGrid_LinesLeftLine")]
    [ReadOnly(true)]
    [SortOrder(15)]
    [HelpID(528482394)]
    public VMLineProperty LeftLine
    {
        get
        {
            return leftLine;
        }
        set
        {
            // The model is assigned first, and the new wrapper is adopted only if the model then
            // holds that same object by reference. If the model keeps a different line, the old
            // wrapper stays in place.
            encapsulatedObject.LeftLine = (ILineProperty)value.EncapsulatedObject;
            if (encapsulatedObject.LeftLine == value.EncapsulatedObject)
            {
                leftLine?.Dispose();
                leftLine = value;
            }
        }
    }

    /// <summary>
    /// Hidden from the grid. A change here raises "LeftLineType" from the model, which makes the
    /// handler rebuild leftLine.
    /// </summary>
    [Browsable(false)]
    [LocalizedCategory("XGrid_LinesCategory")]
    [LocalizedDescription("XGrid_LinesLeftLineTypeDescription")]
    [LocalizedDisplayName("XGrid_LinesLeftLineType")]
    [SortOrder(20)]
    [HelpID(528482395)]
    public LineTypes LeftLineType
    {
        get
        {
            return encapsulatedObject.LeftLineType;
        }
        set
        {
            encapsulatedObject.LeftLineType = value;
        }
    }

    /// <summary>
    /// Sort order 5 lists the right line before RightLineType (10), LeftLine (15) and LeftLineType
    /// (20).
    /// </summary>
    [Expanded(true)]
    [LocalizedCategory("XGrid_LinesCategory")]
    [LocalizedDescription("XGrid_LinesRightLineDescription")]
    [LocalizedDisplayName("XGrid_LinesRightLine")]
    [ReadOnly(true)]
    [SortOrder(5)]
    [HelpID(528482396)]
    public VMLineProperty RightLine
    {
        get
        {
            return rightLine;
        }
        set
        {
            encapsulatedObject.RightLine = (ILineProperty)value.EncapsulatedObject;
            if (encapsulatedObject.RightLine == value.EncapsulatedObject)
            {
                rightLine?.Dispose();
                rightLine = value;
            }
        }
    }

    [Browsable(false)]
    [LocalizedCategory("XGrid_LinesCategory")]
    [LocalizedDescription("XGrid_LinesRightLineTypeDescription")]
    [LocalizedDisplayName("XGrid_LinesRightLineType")]
    [SortOrder(10)]
    [HelpID(528482561)]
    public LineTypes RightLineType
    {
        get
        {
            return encapsulatedObject.RightLineType;
        }
        set
        {
            encapsulatedObject.RightLineType = value;
        }
    }

    public override double Width
    {
        get
        {
            return encapsulatedObject.Width;
        }
        set
        {
            encapsulatedObject.Width = value;
        }
    }

    public override DrivingDirectionTypes DrivingDirection
    {
        get
        {
            return encapsulatedObject.DrivingDirection;
        }
        set
        {
            encapsulatedObject.DrivingDirection = value;
        }
    }

    public VMCenterLane(CenterLane centerLane)
        : base(centerLane)
    {
        encapsulatedObject = centerLane;
        // The subscription lives until Dispose removes it. On this first SetLeftLine and
        // SetRightLine the fields are still null, so nothing is disposed.
        encapsulatedObject.PropertyChanged += EncapsulatedObject_PropertyChanged;
        v2XLaneProperties = new VMV2XLaneProperties(encapsulatedObject.V2XLaneProperties);
        SetLeftLine();
        SetRightLine();
    }

    /// <summary>
    /// A null source, or any source that is not a VMCenterLane or VMLane, gives a default
    /// CenterLane. The model is filled in before any view model exists, so these assignments reach
    /// no handler.
    /// </summary>
    public static VMCenterLane Create(VMBasicLane source = null)
    {
        CenterLane centerLane = new torneTec.ScenarioManagement.ScenarioAccess.Data.Road.CenterLane();
        if (source is VMCenterLane)
        {
            centerLane.CopyFrom(source.EncapsulatedObject);
        }
        else if (source is VMLane)
        {
            centerLane.CopyFrom(source.EncapsulatedObject);
            // A VMLane has a single outer line, so its type and contents are copied to both the
            // left and right sides.
            centerLane.LeftLineType = (source as VMLane).OuterLineType;
            centerLane.RightLineType = (source as VMLane).OuterLineType;
            centerLane.LeftLine.CopyFrom((source as VMLane).OuterLine.EncapsulatedObject);
            centerLane.RightLine.CopyFrom((source as VMLane).OuterLine.EncapsulatedObject);
        }

        return new VMCenterLane(centerLane);
    }

    /// <summary>
    /// Child wrappers are disposed before the model subscription is removed and the base is
    /// disposed.
    /// </summary>
    public override void Dispose()
    {
        leftLine?.Dispose();
        rightLine?.Dispose();
        if (encapsulatedObject != null)
        {
            encapsulatedObject.PropertyChanged -= EncapsulatedObject_PropertyChanged;
        }

        v2XLaneProperties.Dispose();
        base.Dispose();
    }

    /// <summary>
    /// Every model change is forwarded under its own name first; some names then trigger extra
    /// work. For example, a "LeftLineType" change forwards that name, rebuilds leftLine and raises
    /// an object-level change.
    /// </summary>
    private void EncapsulatedObject_PropertyChanged(object sender, PropertyChangedEventArgs e)
    {
        FirePropertyChangedEvent(e.PropertyName);
        if (e.PropertyName.Equals("LeftLineType"))
        {
            SetLeftLine();
            FireObjectChangedEvent();
        }

        if (e.PropertyName.Equals("RightLineType"))
        {
            SetRightLine();
            FireObjectChangedEvent();
        }

        // A model change named "IsPrefered" is re-raised as both preferred-direction properties.
        if (e.PropertyName.Equals("IsPrefered"))
        {
            FirePropertyChangedEvent("IsPreferredDirect");
            FirePropertyChangedEvent("IsPreferredOncoming");
        }

        // FilterModify shows or hides the preferred-direction properties according to
        // DrivingDirection, so a direction change also raises an object-level change.
        if (e.PropertyName.Equals("DrivingDirection"))
        {
            FireObjectChangedEvent();
        }
    }

    /// <summary>
    /// Disposes the old wrapper before replacing it, so only one wrapper per side is ever live.
    /// </summary>
    private void SetLeftLine()
    {
        leftLine?.Dispose();
        leftLine = new VMLineProperty(encapsulatedObject.LeftLine as LineProperty);
    }

    private void SetRightLine()
    {
        rightLine?.Dispose();
        rightLine = new VMLineProperty(encapsulatedObject.RightLine as LineProperty);
    }
}

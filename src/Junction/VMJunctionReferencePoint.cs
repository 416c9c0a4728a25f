using System.ComponentModel;

using torneTec.QuaraRia.RoadGenerator.GUI.RoadNetwork;
using torneTec.QuaraRia.RoadGenerator.GUI.XGrid;
using torneTec.ScenarioManagement.ScenarioAccess.Data.Road;
using torneTec.Visualization;
using torneTec.Visualization.PropertyGrid;

namespace torneTec.QuaraRia.RoadGenerator.GUI.Junction
{
  [System.Serializable]
  [TypeConverter(typeof(JunctionReferencePointConverter))]
  public class VMJunctionReferencePoint : VMJunctionPosition
  {
    private torneTec.ScenarioManagement.ScenarioAccess.Data.Road.Junction encapsulatedObject;

    /// <summary>
    /// The base wraps the junction's reference point, while this field holds the junction itself. Z
    /// and AutomaticAdaption are read from the junction; X, Y, angles and slopes come from the
    /// reference point through Position.
    /// </summary>
    public VMJunctionReferencePoint(torneTec.ScenarioManagement.ScenarioAccess.Data.Road.Junction encapsulatedObject) : base(encapsulatedObject.ReferencePoint as JunctionPosition)
    {
      this.encapsulatedObject = encapsulatedObject;
    }

    #region Shared properties

    /// <summary>
    /// Reference point specific X property
    /// This property overrides the base class X property implementation 
    /// </summary>
    [Browsable(false)]
    public override double X
    {
      get
      {
        // Only the getter is overridden, so assigning X still goes to the base setter. Y, by
        // contrast, has an empty setter.
        return Position.ReadOnlyX;
      }
    }

    /// <summary>
    /// Reference point specific Y property
    /// This property overrides the base class Y property implementation 
    /// </summary>
    [Browsable(false)]
    public override double Y
    {
      get
      {
        return Position.ReadOnlyY;
      }
      set
      {
        //needed to prevent the base class setter from being invoked
      }
    }

    /// <summary>
    /// Reference point specific Z property
    /// This property overrides the base class Z property implementation 
    /// </summary>
    [LocalizedDescription("XGrid_JunctionReferencePointZDescription")]
    [LocalizedDisplayName("XGrid_JunctionReferencePointZ")]
    [StringFormat("{0:0.##}")]
    [Unit("m")]
    [SortOrder(20)]
    [HelpID(528482823)]
    public override double Z
    {
      get
      {
        // Z is stored on the junction rather than on the reference point position.
        return encapsulatedObject.Z;
      }
      set
      {
        encapsulatedObject.Z = value;
      }
    }

    /// <summary>
    /// Reference point specific AngleX property
    /// </summary>
    [Browsable(false)]
    public override double AngleX
    {
      get
      {
        return Position.AngleX;
      }
      set
      {
        Position.AngleX = value;
      }
    }

    /// <summary>
    /// Reference point specific IsAutomaticAdaptionChecked property
    /// </summary>
    [Browsable(false)]
    public bool IsAutomaticAdaptionChecked
    {
      get
      {
       // Read from the junction on every access, so the binding and tooltip always reflect the
       // current setting.
       return encapsulatedObject.AutomaticAdaption;    
      }
    }

    [Browsable(false)]
    public string DynamicToolTipExplanationForReadOnlyProperties
    {
      get
      {
        // The HeightSlope and LateralSlope tooltips name this property. They get an explanation
        // only while automatic adaption is on, and an empty string otherwise.
        if (IsAutomaticAdaptionChecked)
        {
          return Properties.Resources.XGrid_ReadOnlyExplanationToolTip;
        }

        return string.Empty;
      }
    }
 
    /// <summary>
    /// Reference point specific HeightSlope property
    /// </summary>
    [LocalizedDescription("XGrid_JunctionReferencePointHeightSlopeDescription")]
    [LocalizedDisplayName("XGrid_JunctionReferencePointHeightSlope")]
    [StringFormat("{0:0.##}")]
    [Unit("°")]
    [DependencyInvokeBinding("IsAutomaticAdaptionChecked", false)]
    [ToolTip("DynamicToolTipExplanationForReadOnlyProperties")]
    [SortOrder(30)]
    [Browsable(true)]
    [HelpID(528482824)]
    public double HeightSlope
    {
      get
      {
        return Position.HeightSlope;
      }

      set
      {
        Position.HeightSlope = value;
      }
    }

    /// <summary>
    /// Reference point specific LateralSlope property
    /// </summary>
    [LocalizedDescription("XGrid_JunctionReferencePointLateralSlopeDescription")]
    [LocalizedDisplayName("XGrid_JunctionReferencePointLateralSlope")]
    [StringFormat("{0:0.##}")]
    [Unit("°")]
    [DependencyInvokeBinding("IsAutomaticAdaptionChecked", false)]
    [ToolTip("DynamicToolTipExplanationForReadOnlyProperties")]
    [SortOrder(40)]
    [Browsable(true)]
    [HelpID(528482825)]
    public double LateralSlope
    {
      get
      {
       return Position.LateralSlope;
      }
      set
      {
        Position.LateralSlope = value;
      }
    }

    /// <summary>
    /// Reference point specific AngleZ property
    /// </summary>
    [Browsable(false)]
    public override double AngleZ
    {
      get
      {
        return Position.AngleZ;
      }
      set
      {
        Position.AngleZ = value;
      }
    }

    #endregion

  }

}

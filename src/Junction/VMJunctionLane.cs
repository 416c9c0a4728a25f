using System.ComponentModel;

using torneTec.ScenarioManagement.ScenarioAccess.Data.Road;
using torneTec.ScenarioManagement.ScenarioAccess.Data.Road.Interfaces;

using torneTec.QuaraRia.RoadGenerator.GUI.Road;
using torneTec.QuaraRia.RoadGenerator.GUI.XGrid;

using torneTec.Visualization.PropertyGrid;

namespace torneTec.QuaraRia.RoadGenerator.GUI.Junction
{
  /// <summary>
  /// Junction view-model over a BasicLane. Lane values are read from and written to the wrapped
  /// lane directly; only the V2X wrapper and the read-only flag are held here.
  /// </summary>
  [TypeConverter(typeof(JunctionLaneConverter))]
  [System.Serializable]
  public class VMJunctionLane : VMBasicLane
  {
    /// <summary>
    /// Stores the encapsulated lane object and allows access to it using EncapsulatedObject.
    /// </summary>
    private BasicLane encapsulatedObject;

    /// <summary>
    /// Indicates if the lane properties should be readonly.
    /// </summary>
    private bool isReadOnly;

    /// <summary>
    /// Stores the V2XLaneProperties of a VM object type <see cref="VMV2XLaneProperties">VMV2XLaneProperties</see> .
    /// </summary>
    private VMV2XLaneProperties v2XLaneProperties;

    /// <summary>
    /// Creates a new instance of VMJunctionLane.
    /// </summary>
    /// <param name="lane">The lane object to bind.</param>
    public VMJunctionLane(BasicLane lane) : base(lane)
    {
      encapsulatedObject = lane;
      // Changes made to the lane from anywhere are raised again by this view-model. Dispose
      // removes this handler.
      encapsulatedObject.PropertyChanged += new PropertyChangedEventHandler(EncapsulatedObject_PropertyChanged);
      // Built once per instance, so V2XLaneProperties always returns the same wrapper.
      v2XLaneProperties = new VMV2XLaneProperties(encapsulatedObject.V2XLaneProperties);
    }

    /// <summary>
    /// Gets or sets the DrivingDirection.
    /// </summary>
    public override DrivingDirectionTypes DrivingDirection
    {
      get
      {
        return ((BasicLane)encapsulatedObject).DrivingDirection;
      }
      set
      {
        ((BasicLane)encapsulatedObject).DrivingDirection = value;
      }
    }

    /// <summary>
    /// Gets the <see cref="VMV2XLaneProperties"/>.
    /// </summary>
    [Browsable(false)]
    public override VMV2XLaneProperties V2XLaneProperties
    {
      get
      {
        return v2XLaneProperties;
      }
    }

    /// <summary>Gets the encapsulated lane.</summary>
    public override BasicLane EncapsulatedObject
    {
      get
      {
        return encapsulatedObject;
      }
    }

    /// <summary>
    /// Gets or sets if the lane is a preferred direct traffic direction lane.
    /// </summary>
    [Browsable(false)]
    public override bool IsPreferredDirect
    {
      get
      {
        return ((BasicLane)encapsulatedObject).IsPreferredDirect;
      }
      set
      {
        encapsulatedObject.IsPreferredDirect = value;
      }
    }

    /// <summary>
    /// Gets or sets if the lane is a preferred oncoming traffic direction lane.
    /// </summary>
    [Browsable(false)]
    public override bool IsPreferredOncoming
    {
      get
      {
        return ((BasicLane)encapsulatedObject).IsPreferredOncoming;
      }
      set
      {
        encapsulatedObject.IsPreferredOncoming = value;
      }
    }

    /// <summary>
    /// Gets or sets if the lane is drivable.
    /// </summary>
    [Browsable(false)]
    public override bool IsDrivable
    {
      get
      {
        return ((BasicLane)encapsulatedObject).IsDrivable;
      }
      set
      {
        encapsulatedObject.IsDrivable = value;
      }
    }

    /// <summary>
    /// Gets or sets the lane index.
    /// </summary>
    public override int LaneIndex
    {
      get
      {
        return ((BasicLane)encapsulatedObject).LaneIndex;
      }
      set
      {
        ((BasicLane)encapsulatedObject).LaneIndex = value;
      }
    }

    /// <summary>
    /// Gets or sets the lane width.
    /// </summary>
    [DependencyInvokeBinding("IsReadOnly", false)]
    [ToolTip("DynamicToolTipForReadOnlyProperties")]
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

    /// <summary>
    /// Gets or sets if the properties are readonly.
    /// </summary>
    [Browsable(false)]
    public bool IsReadOnly
    {
      get
      {
        return isReadOnly;
      }
      set
      {
        isReadOnly = value;
        // Raised so that bindings naming IsReadOnly, such as the one on Width, are informed when
        // the flag changes.
        FirePropertyChangedEvent("IsReadOnly");
      }
    }

    /// <summary>
    /// Gets the dynamic property tool tip.
    /// </summary>
    [Browsable(false)]
    public string DynamicToolTipForReadOnlyProperties
    {
      get
      {
        // Width's tooltip attribute names this property. It gives the read-only explanation only
        // while IsReadOnly is set and an empty string otherwise.
        if (IsReadOnly)
        {
          return Properties.Resources.XGrid_ReadOnlyExplanationToolTip;
        }

        return string.Empty;
      }
    }

    /// <summary>
    /// Creates a new lane and wraps it as VM object.
    /// </summary>
    /// <param name="centerLane">Sets if the lane to create is a road center lane.</param>
    public static VMJunctionLane Create(bool centerLane = false)
    {
      BasicLane lane;

      // A center lane and an ordinary lane get different data classes. Either one is wrapped the
      // same way.
      if(centerLane)
      {
        lane = new CenterLane();
      }
      else
      {
        lane = new torneTec.ScenarioManagement.ScenarioAccess.Data.Road.Lane();
      }

      return new VMJunctionLane(lane);
    }

    /// <summary>
    /// Disposes all added event handlers.
    /// </summary>
    public override void Dispose()
    {
      if(encapsulatedObject != null)
      {
        // Removing a new delegate works because delegates compare equal by target and method, not
        // by reference.
        encapsulatedObject.PropertyChanged -= new PropertyChangedEventHandler(EncapsulatedObject_PropertyChanged);
      }

      base.Dispose();
    }

    /// <summary>
    /// Forwards the EncapsulatedObject's PropertyChanged event.
    /// </summary>
    /// <param name="sender">The object which fired the event.</param>
    /// <param name="e">PropertyChanged arguments.</param>
    private void EncapsulatedObject_PropertyChanged(object sender, PropertyChangedEventArgs e)
    {
      // The event is raised again under the model's property name, so the names seen by listeners
      // match the lane's own properties.
      FirePropertyChangedEvent(e.PropertyName);
    }
  }
}

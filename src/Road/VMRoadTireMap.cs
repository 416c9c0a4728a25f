namespace torneTec.QuaraRia.RoadGenerator.GUI.Road
{
  using System.ComponentModel;
  using System.Drawing.Design;
  using ScenarioManagement.ScenarioAccess.Data.Road;
  using ScenarioManagement.ScenarioAccess.Data.Road.Interfaces;
  using Visualization;
  using Visualization.PropertyGrid;
  using XGrid;

  /// <summary>
  /// View model of RoadTireMap.
  /// </summary>
  [System.Serializable]
  public class VMRoadTireMap : VMRoadSurface
  {
    /// <summary>
    /// Encapsulated TireMap instance.
    /// </summary>
    private TireMap<RoadMapPoint> encapsulatedObject;

    /// <summary>
    /// Initializes a new instance of the VMRoadTireMap class.
    /// </summary>
    /// <param name="tireMap">The encapsulated TireMap</param>
    public VMRoadTireMap(TireMap<RoadMapPoint> tireMap) : base(tireMap)
    {
      // Kept as TireMap so TireParameter can reach Tireparameter without a cast;
      // EncapsulatedObject exposes the same instance as a plain Map.
      this.encapsulatedObject = tireMap;
      // The model holds a reference to this view model through this handler until Dispose removes
      // it, so every instance must be disposed.
      this.encapsulatedObject.PropertyChanged += this.EncapsulatedObject_PropertyChanged;
      // The view-model property and the model property differ in casing, so this mapping pairs
      // TireParameter with Tireparameter.
      this.ExtendMapping("TireParameter", "Tireparameter", this.encapsulatedObject);
    }

    /// <summary>
    /// Gets the encapsulated RoadTireMap.
    /// </summary>
    internal override Map<RoadMapPoint> EncapsulatedObject
    {
      get
      {
        return this.encapsulatedObject;
      }
    }

    /// <summary>
    /// Gets a value indicating the group of this type of map.
    /// </summary>
    public override string Group
    {
      get
      {
        return Properties.Resources.Label_SurfaceGroup_Friction;
      }
    }

    /// <summary>
    /// Gets or sets the length of this road map.
    /// </summary>
    [LocalizedCategory("XGrid_TireMapCategory")]
    [ReadOnly(false)]
    [HelpID(528482552)]
    public override double Length
    {
      get
      {
        return this.encapsulatedObject.Length;
      }

      set
      {
        this.encapsulatedObject.Length = value;
      }
    }

    /// <summary>
    /// Gets a value indicating the type name of this road map.
    /// </summary>
    public override string MapType
    {
      get
      {
        return Properties.Resources.Surface_Type_TireMap;
      }
    }

    /// <summary>
    /// Gets or sets the name of this road map.
    /// </summary>
    [LocalizedCategory("XGrid_TireMapCategory")]
    [HelpID(503316489)]
    public override string Name
    {
      get
      {
        return this.encapsulatedObject.Name;
      }

      set
      {
        this.encapsulatedObject.Name = value;
      }
    }

    /// <summary>
    /// Gets or sets the constant tire force parameter value of this road map.
    /// </summary>
    [Editor(typeof(RestrictedEnumUITypeEditor), typeof(UITypeEditor))]
    [LocalizedCategory("XGrid_TireMapCategory")]
    [LocalizedDescription("XGrid_TireMapTireParameterDescription")]
    [LocalizedDisplayName("XGrid_TireMapTireParameter")]
    [SortOrder(30)]
    [HelpID(528482372)]
    public SurfaceConditionTypes TireParameter
    {
      get
      {
        return this.encapsulatedObject.Tireparameter;
      }

      set
      {
        this.encapsulatedObject.Tireparameter = value;
      }
    }

    /// <summary>
    /// Gets the type of this road map.
    /// </summary>
    [LocalizedCategory("XGrid_TireMapCategory")]
    [HelpID(528482553)]
    public override MapTypes Type
    {
      get
      {
        return MapTypes.TireMap;
      }
    }

    /// <summary>
    /// Gets or sets the width of this road map.
    /// </summary>
    [LocalizedCategory("XGrid_TireMapCategory")]
    [ReadOnly(false)]
    [HelpID(528482554)]
    public override double Width
    {
      get
      {
        return this.encapsulatedObject.Width;
      }

      set
      {
        this.encapsulatedObject.Width = value;
      }
    }

    /// <summary>
    /// Creates a default RoadTireMap encapsulated by this view model.
    /// </summary>
    /// <returns>The created <see cref="VMRoadTireMap"/> object.</returns>
    public static VMRoadTireMap Create()
    {
      var base1 = new TireMap<RoadMapPoint>();

      var result = new VMRoadTireMap(base1);
      return result;
    }

    /// <summary>
    /// Dispose encapsulated object.
    /// </summary>
    public override void Dispose()
    {
      // Guards the unsubscribe so Dispose does not throw when no model is held; base.Dispose still
      // runs either way.
      if (this.encapsulatedObject != null)
      {
        this.encapsulatedObject.PropertyChanged -= this.EncapsulatedObject_PropertyChanged;
      }

      base.Dispose();
    }

    /// <summary>
    /// Handles changes of the encapsulated TireMap instance.
    /// </summary>
    /// <param name="sender">Sender</param>
    /// <param name="e">Event arguments</param>
    private void EncapsulatedObject_PropertyChanged(object sender, PropertyChangedEventArgs e)
    {
      // The event is raised under the model's property name, unchanged.
      this.FirePropertyChangedEvent(e.PropertyName);
    }

    /// <summary>
    /// Replace RelativeStartPoint with modified PropertyDescriptor because the type is really dynamic.
    /// </summary>
    /// <param name="originalPropertydescriptor">The automatically determined property descriptor.</param>
    /// <returns>Modified property descriptor.</returns>
    protected override PropertyDescriptor FilterModify(PropertyDescriptor originalPropertydescriptor)
    {
      // A null descriptor is passed straight back without reaching the base filter.
      if (originalPropertydescriptor == null)
      {
        return originalPropertydescriptor;
      }

      // Only RelativeStartPoint gets the tire map category attached; every other descriptor goes
      // to the base filter unchanged.
      if (originalPropertydescriptor.Name.Equals("RelativeStartPoint"))
      {
        var atrData = new AddAttributePropertyDescriptor(originalPropertydescriptor);
        atrData.AddAttribute(new LocalizedCategoryAttribute("XGrid_TireMapCategory"));
        return atrData;
      }

      return base.FilterModify(originalPropertydescriptor);
    }

    /// <summary>
    /// Reports the runtime type of the encapsulated TireMap instead of this view model's type.
    /// </summary>
    public override System.Type GetType()
    {
      return ((object)this.encapsulatedObject).GetType();
    }
  }
}

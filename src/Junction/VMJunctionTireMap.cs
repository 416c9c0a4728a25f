/*
 * Presents a junction tire map in the property grid, exposing its name, size and tire parameter
 * and passing each edit straight to the wrapped TireMap. Model PropertyChanged events are
 * re-raised as view model notifications, so the grid updates when the model changes. Dispose
 * removes that subscription before the base cleans up. FilterModify moves the start point
 * properties into the tire map category so they sort with the other tire map properties.
 */
namespace torneTec.QuaraRia.RoadGenerator.GUI.Junction
{
  using torneTec.QuaraRia.RoadGenerator.GUI.Properties;
  using torneTec.QuaraRia.RoadGenerator.GUI.XGrid;
  using torneTec.ScenarioManagement.ScenarioAccess.Data.Road;
  using torneTec.ScenarioManagement.ScenarioAccess.Data.Road.Interfaces;
  using System;
  using System.ComponentModel;
  using System.Drawing.Design;

  [Serializable]
  public class VMJunctionTireMap : VMJunctionSurface
  {
    #region Immutability Field(s)

    /// <summary>
    /// Typed reference to the same object given to the base, kept so TireParameter can reach
    /// Tireparameter without a cast; EncapsulatedObject exposes it only as a Map.
    /// </summary>
    private TireMap<JunctionMapPoint> encapsulatedObject;

    #endregion

    #region Constructor

    public VMJunctionTireMap(TireMap<JunctionMapPoint> tireMap)
      : base(tireMap)
    {
      this.encapsulatedObject = tireMap;
      // A null tireMap fails here, unless the base constructor has already rejected it.
      this.encapsulatedObject.PropertyChanged += this.EncapsulatedObject_PropertyChanged;
      // Links the view model property name TireParameter to the model's Tireparameter, whose
      // spelling differs.
      this.ExtendMapping("TireParameter", "Tireparameter", this.encapsulatedObject);
    }

    #endregion

    #region ViewModelBase Properties

    internal override torneTec.ScenarioManagement.ScenarioAccess.Data.Road.Map<torneTec.ScenarioManagement.ScenarioAccess.Data.Road.JunctionMapPoint> EncapsulatedObject
    {
      get
      {
        return this.encapsulatedObject;
      }
    }

    #endregion

    #region VMMapSurface Properties

    public override string Group
    {
      get
      {
        // Tire maps are listed under the friction group label.
        return Resources.Label_SurfaceGroup_Friction;
      }
    }

    [LocalizedCategory("XGrid_TireMapCategory")]
    [System.ComponentModel.ReadOnly(false)]
    [torneTec.Visualization.HelpID(528482549)]
    public override double Length
    {
      get
      {
        // Length and Width go through the RegionMap view of the wrapped map, so edits in the grid
        // change the model directly.
        return ((RegionMap<JunctionMapPoint>)this.encapsulatedObject).Length;
      }
      set
      {
        ((RegionMap<JunctionMapPoint>)this.encapsulatedObject).Length = value;
      }
    }

    public override string MapType
    {
      get
      {
        return Resources.Surface_Type_TireMap;
      }
    }

    [LocalizedCategory("XGrid_TireMapCategory")]
    [torneTec.Visualization.HelpID(503316505)]
    public override string Name
    {
      get
      {
        return ((NamedElement)this.encapsulatedObject).Name;
      }
      set
      {
        ((NamedElement)this.encapsulatedObject).Name = value;
      }
    }

    /// <summary>Friction value of the surface</summary>
    [Editor(typeof(torneTec.Visualization.PropertyGrid.RestrictedEnumUITypeEditor), typeof(UITypeEditor))]
    [LocalizedCategory("XGrid_TireMapCategory")]
    [LocalizedDescription("XGrid_TireMapTireParameterDescription")]
    [LocalizedDisplayName("XGrid_TireMapTireParameter")]
    [torneTec.Visualization.PropertyGrid.SortOrder(30)]
    [torneTec.Visualization.HelpID(528482371)]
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

    [LocalizedCategory("XGrid_TireMapCategory")]
    [torneTec.Visualization.HelpID(528482550)]
    public override MapTypes Type
    {
      get
      {
        // Constant, because this view model only ever wraps tire maps.
        return MapTypes.TireMap;
      }
    }

    [LocalizedCategory("XGrid_TireMapCategory")]
    [System.ComponentModel.ReadOnly(false)]
    [torneTec.Visualization.HelpID(528482551)]
    public override double Width
    {
      get
      {
        return ((RegionMap<JunctionMapPoint>)this.encapsulatedObject).Width;
      }
      set
      {
        ((RegionMap<JunctionMapPoint>)this.encapsulatedObject).Width = value;
      }
    }

    #endregion

    #region Public Methods

    public static VMJunctionTireMap Create()
    {
      // A new map with default values, wrapped with the same event wiring as any other instance.
      TireMap<JunctionMapPoint> tireMap = new TireMap<JunctionMapPoint>();

      return new VMJunctionTireMap(tireMap);
    }

    public override void Dispose()
    {
      // Unsubscribing keeps the model from holding this view model alive after disposal.
      if (this.encapsulatedObject != null)
      {
        this.encapsulatedObject.PropertyChanged -= this.EncapsulatedObject_PropertyChanged;
      }

      base.Dispose();
    }

    #endregion

    #region Event Handling

    private void EncapsulatedObject_PropertyChanged(object sender, PropertyChangedEventArgs e)
    {
      FirePropertyChangedEvent(e.PropertyName);
    }

    #endregion

    #region Protected Methods

    protected override PropertyDescriptor FilterModify(PropertyDescriptor originalPropertydescriptor)
    {
      // Null descriptors are passed back unchanged rather than handed to the base.
      if (originalPropertydescriptor == null)
      {
        return originalPropertydescriptor;
      }
      if (originalPropertydescriptor.Name.Equals("AbsoluteStartPoint") ||
          originalPropertydescriptor.Name.Equals("RelativeStartPoint"))
      {
        // The original descriptor is wrapped rather than altered, so only this view model's grid
        // sees the added category.
        AddAttributePropertyDescriptor newPropAttrDescr = new AddAttributePropertyDescriptor(originalPropertydescriptor);
        newPropAttrDescr.AddAttribute(new LocalizedCategoryAttribute("XGrid_TireMapCategory"));

        return newPropAttrDescr;
      }

      // Every other property gets the base class filtering.
      return base.FilterModify(originalPropertydescriptor);
    }

    /// <summary>
    /// Reports the wrapped tire map's runtime type instead of this view model's type.
    /// </summary>
    public override Type GetType()
    {
      return this.encapsulatedObject.GetType();
    }

    #endregion
  }
}

/*
 * Wraps one junction height map data object for the property grid, and each table member and table
 * edit is a direct call to it. The constructor subscribes to the data object's PropertyChanged,
 * and the handler re-raises each change under the same name. Unlike the friction map, it fires no
 * object-changed event. FilterModify hides nothing and only moves the Table and start point
 * properties into the height map category. Dispose removes the subscription before the base
 * cleanup.
 */
namespace torneTec.QuaraRia.RoadGenerator.GUI.Junction
{
  using System;
  using System.ComponentModel;
  using torneTec.QuaraRia.RoadGenerator.GUI.Properties;
  using torneTec.QuaraRia.RoadGenerator.GUI.XGrid;
  using torneTec.ScenarioManagement.ScenarioAccess.Data.Road;
  using torneTec.ScenarioManagement.ScenarioAccess.Data.Road.Interfaces;
  using torneTec.Visualization;
  using torneTec.Visualization.PropertyGrid.ContextMenu;

  /// <summary>
  /// View model of a junction height map (torneTec.ScenarioManagement.ScenarioAccess.Data.Road.HeightMap).
  /// </summary>
  [Serializable]
  public class VMJunctionHeightMap : VMJunctionTableMap
  {
    #region Fields

    /// <summary>
    /// Typed reference to the data object, set once in the constructor; EncapsulatedObject returns
    /// it as the general map.
    /// </summary>
    private HeightMap<JunctionMapPoint> encapsulatedObject;

    #endregion

    #region Constructor

    /// <summary>
    /// Initializes a new instance of the <see cref="VMJunctionHeightMap"/> class.
    /// </summary>
    /// <param name="heightMap">The height map of the junction.</param>
    public VMJunctionHeightMap(HeightMap<JunctionMapPoint> heightMap)
      : base(heightMap)
    {
      encapsulatedObject = heightMap;
      // Removed again in Dispose, so the data object stops calling into this view model once it is
      // disposed.
      encapsulatedObject.PropertyChanged += EncapsulatedObject_PropertyChanged;
    }

    #endregion

    #region Properties

    public override double[,] DoubleMap
    {
      get { return encapsulatedObject.DoubleMap; }
    }

    public override double[] DoubleVectorD
    {
      get { return encapsulatedObject.DoubleVectorD; }
    }

    public override double[] DoubleVectorS
    {
      get { return encapsulatedObject.DoubleVectorS; }
    }

    public override int TableSize
    {
      get { return encapsulatedObject.TableSize; }
    }

    /// <summary>
    /// Gets the encapsulated object.
    /// </summary>
    internal override Map<JunctionMapPoint> EncapsulatedObject
    {
      get { return encapsulatedObject; }
    }

    public override string Group
    {
      get { return Resources.Label_SurfaceGroup_Height; }
    }

    [LocalizedCategory("XGrid_HeightMapCategory")]
    [HelpID(528482538)]
    public override double Length
    {
      get { return encapsulatedObject.Length; }
      set { encapsulatedObject.Length = value; }
    }

    public override ITable Map
    {
      get { return encapsulatedObject.Map; }
    }

    public override string MapType
    {
      get { return Resources.Surface_Type_HeightMap; }
    }

    [LocalizedCategory("XGrid_HeightMapCategory")]
    [HelpID(503316487)]
    public override string Name
    {
      get { return encapsulatedObject.Name; }
      set { encapsulatedObject.Name = value; }
    }

    /// <summary>
    /// Table has no dependency binding here, and the FilterModify of this class never hides it.
    /// </summary>
    public override bool Table
    {
      get { return encapsulatedObject.Table; }
      set { encapsulatedObject.Table = value; }
    }

    [LocalizedCategory("XGrid_HeightMapCategory")]
    [HelpID(528482539)]
    public override MapTypes Type
    {
      get { return MapTypes.Height; }
    }

    public override ITable VectorD
    {
      get { return encapsulatedObject.VectorD; }
    }

    public override ITable VectorS
    {
      get { return encapsulatedObject.VectorS; }
    }

    [LocalizedCategory("XGrid_HeightMapCategory")]
    [HelpID(528482540)]
    public override double Width
    {
      get { return encapsulatedObject.Width; }
      set { encapsulatedObject.Width = value; }
    }

    #endregion

    #region Public Methods

    public override void AddDRow(int position)
    {
      encapsulatedObject.AddDRow(position);
    }

    public override void AddSColumn(int position)
    {
      encapsulatedObject.AddSColumn(position);
    }

    public override bool InsertDRow(double newValue)
    {
      // Returns the data object's result, which per IVMTableMap is false when a row at that value
      // already exists.
      return encapsulatedObject.InsertDRow(newValue);
    }

    public override bool InsertSColumn(double newValue)
    {
      return encapsulatedObject.InsertSColumn(newValue);
    }

    public override void RemoveDRow(int position)
    {
      encapsulatedObject.RemoveDRow(position);
    }

    public override void RemoveSColumn(int position)
    {
      encapsulatedObject.RemoveSColumn(position);
    }

    public override void ExportMATFile(string filepath)
    {
      encapsulatedObject.ExportMATFile(filepath);
    }

    public override bool ReadMATFile(string filePath)
    {
      return encapsulatedObject.ReadMATFile(filePath);
    }

    public override Type GetType()
    {
      // Reports the wrapped data object's type, not this view model's.
      return encapsulatedObject.GetType();
    }

    public override void Dispose()
    {
      // The null check guards only the unsubscription; base.Dispose runs in either case.
      if (encapsulatedObject != null)
      {
        encapsulatedObject.PropertyChanged -= EncapsulatedObject_PropertyChanged;
      }

      base.Dispose();
    }

    #endregion

    #region Protected Methods

    /// <summary>
    /// Puts the table and start point properties in the height map category.
    /// </summary>
    /// <param name="originalPropertydescriptor">Original property descriptor for wrapping.</param>
    /// <returns>The modified property descriptor.</returns>
    protected override PropertyDescriptor FilterModify(PropertyDescriptor originalPropertydescriptor)
    {
      // A null descriptor is returned unchanged.
      if (originalPropertydescriptor == null)
      {
        return originalPropertydescriptor;
      }

      // AddAttribute removes any attribute of the same type or TypeId before adding the new
      // category, so these three properties move into the height map category; all others go to
      // the base filter.
      if (originalPropertydescriptor.Name.Equals("Table") ||
        originalPropertydescriptor.Name.Equals("AbsoluteStartPoint") || originalPropertydescriptor.Name.Equals("RelativeStartPoint"))
      {
        AddAttributePropertyDescriptor descriptor = new AddAttributePropertyDescriptor(originalPropertydescriptor);
        descriptor.AddAttribute(new LocalizedCategoryAttribute("XGrid_HeightMapCategory"));
        return descriptor;
      }

      return base.FilterModify(originalPropertydescriptor);
    }

    /// <summary>
    /// No context menu for the table button.
    /// </summary>
    /// <param name="items">The context menu items.</param>
    /// <param name="propertyName">Name of the property.</param>
    protected override void ModifyContextMenuItems(CustomContextMenuItems items, string propertyName)
    {
      // A null name yields null from the conditional call, which is not true, so the base menu is
      // built; only the Table button is left without items from the base.
      if (propertyName?.Equals("Table") == true)
      {
        return;
      }

      base.ModifyContextMenuItems(items, propertyName);
    }

    #endregion

    #region Private Methods

    private void EncapsulatedObject_PropertyChanged(object sender, PropertyChangedEventArgs e)
    {
      // Re-raises every data change under the same property name; no object-changed event follows
      // for any name.
      FirePropertyChangedEvent(e.PropertyName);
    }

    #endregion
  }
}

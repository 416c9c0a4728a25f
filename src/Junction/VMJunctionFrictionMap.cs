/*
 * Wraps one junction friction map data object for the property grid and passes every table
 * property and table edit (rows, columns, MAT files) straight to it. The constructor subscribes to
 * the data object's PropertyChanged. The handler re-raises each change on this view model and adds
 * an object-changed event when the friction type, the constant friction or the texture changes.
 * FilterModify decides per property what the grid shows. A single image selector is created with
 * the instance, synced to the data's texture type on every read, and disposed in Dispose along
 * with the event unsubscription.
 */
namespace torneTec.QuaraRia.RoadGenerator.GUI.Junction
{
  using System;
  using System.ComponentModel;
  using System.Drawing.Design;
  using torneTec.QuaraRia.RoadGenerator.GUI.Properties;
  using torneTec.QuaraRia.RoadGenerator.GUI.Road;
  using torneTec.QuaraRia.RoadGenerator.GUI.XGrid;
  using torneTec.ScenarioManagement.ScenarioAccess.Data.Road;
  using torneTec.ScenarioManagement.ScenarioAccess.Data.Road.Interfaces;
  using torneTec.Visualization;
  using torneTec.Visualization.PropertyGrid;
  using FrictionMapTextureType = torneTec.ScenarioManagement.ScenarioAccess.Data.Road.Interfaces.FrictionMapTextureType;

  /// <summary>
  /// View model of a junction friction map (torneTec.ScenarioManagement.ScenarioAccess.Data.Road.FrictionMap).
  /// </summary>
  [Serializable]
  public class VMJunctionFrictionMap : VMJunctionTableMap
  {
    #region Fields

    /// <summary>
    /// The data object that all members read and write; it is set once in the constructor, and
    /// EncapsulatedObject returns it as the general map.
    /// </summary>
    private FrictionMap<JunctionMapPoint> encapsulatedObject;
    /// <summary>
    /// Shared selector instance returned by TextureType; it is created with the field, so it exists
    /// before InitializeTextureSelector fills it.
    /// </summary>
    private VMImageSelector textureSelector = new VMImageSelector();

    #endregion

    #region Constructor

    /// <summary>
    /// Initializes a new instance of the <see cref="VMJunctionFrictionMap"/> class.
    /// </summary>
    /// <param name="frictionMap">The friction map of the junction.</param>
    public VMJunctionFrictionMap(FrictionMap<JunctionMapPoint> frictionMap)
      : base(frictionMap)
    {
      // Kept in a typed field so the friction-only members (Friction, FrictionMapTableType,
      // TextureType) can reach the data object.
      encapsulatedObject = frictionMap;
      // Removed again in Dispose; until then every change of the data object is re-raised through
      // EncapsulatedObject_PropertyChanged.
      encapsulatedObject.PropertyChanged += EncapsulatedObject_PropertyChanged;
      // Runs after the field is set because it reads the current texture type from the data
      // object.
      InitializeTextureSelector();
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
      get { return Resources.Label_SurfaceGroup_Friction; }
    }

    /// <summary>
    /// Gets or sets the constant friction of this friction map.
    /// </summary>
    [DependencyInvokeBinding("FrictionMapTableType", VMFrictionMapTypes.Constant)]
    [LocalizedCategory("XGrid_FrictionMapCategory")]
    [LocalizedDescription("XGrid_FrictionMapFrictionDescription")]
    [LocalizedDisplayName("XGrid_FrictionMapFriction")]
    [RangeCheck(0, 1)]
    [SortOrder(3)]
    [StringFormat("{0:0.##}")]
    [HelpID(0x1F8000B6)]
    public double Friction
    {
      get { return encapsulatedObject.Friction; }
      set { encapsulatedObject.Friction = value; }
    }

    /// <summary>
    /// Gets or sets whether the friction is constant or given by the table.
    /// </summary>
    [LocalizedCategory("XGrid_FrictionMapCategory")]
    [LocalizedDescription("XGrid_FrictionMapFrictionMapTableTypeDescription")]
    [LocalizedDisplayName("XGrid_FrictionMapFrictionMapTableType")]
    [SortOrder(0)]
    [HelpID(0x1F8000B7)]
    public VMFrictionMapTypes FrictionMapTableType
    {
      // Only the data value Table maps to Table and any other data value shows as Constant;
      // likewise any view value other than Table is stored as Constant.
      get { return encapsulatedObject.FrictionMapTableType == FrictionMapType.Table ? VMFrictionMapTypes.Table : VMFrictionMapTypes.Constant; }
      set { encapsulatedObject.FrictionMapTableType = value == VMFrictionMapTypes.Table ? FrictionMapType.Table : FrictionMapType.Constant; }
    }

    [DependencyInvokeBinding("FrictionMapTableType", VMFrictionMapTypes.Constant)]
    [LocalizedCategory("XGrid_FrictionMapCategory")]
    [ReadOnly(false)]
    [HelpID(0x1F80010F)]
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
      get { return Resources.Surface_Type_FrictionMap; }
    }

    [LocalizedCategory("XGrid_FrictionMapCategory")]
    [HelpID(0x1E000006)]
    public override string Name
    {
      get { return encapsulatedObject.Name; }
      set { encapsulatedObject.Name = value; }
    }

    [DependencyInvokeBinding("FrictionMapTableType", VMFrictionMapTypes.Table)]
    public override bool Table
    {
      get { return encapsulatedObject.Table; }
      set { encapsulatedObject.Table = value; }
    }

    /// <summary>
    /// Gets or sets the texture of this friction map.
    /// </summary>
    [Editor(typeof(ImageSelectorEditor), typeof(UITypeEditor))]
    [LocalizedDescription("XGrid_TableMapTextureTypeDescription")]
    [LocalizedDisplayName("XGrid_TableMapTextureType")]
    [SortOrder(30)]
    [HelpID(0x1F80002B)]
    public VMImageSelector TextureType
    {
      get
      {
        // Re-synced on each read so the selector shows the data's current texture even if it
        // changed elsewhere; every call returns the same instance.
        textureSelector.SelectedItem = (int)encapsulatedObject.FrictionMapTextureType;
        return textureSelector;
      }
      // The selector's index is cast back to the texture enum, so its item indices must follow the
      // enum's numbering, as the (int) cast in InitializeTextureSelector also requires.
      set { encapsulatedObject.FrictionMapTextureType = (FrictionMapTextureType)value.SelectedItem; }
    }

    [LocalizedCategory("XGrid_FrictionMapCategory")]
    [HelpID(0x1F800110)]
    public override MapTypes Type
    {
      get { return MapTypes.FrictionMap; }
    }

    public override ITable VectorD
    {
      get { return encapsulatedObject.VectorD; }
    }

    public override ITable VectorS
    {
      get { return encapsulatedObject.VectorS; }
    }

    [DependencyInvokeBinding("FrictionMapTableType", VMFrictionMapTypes.Constant)]
    [LocalizedCategory("XGrid_FrictionMapCategory")]
    [ReadOnly(false)]
    [HelpID(0x1F800111)]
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

    /// <summary>
    /// Reports the wrapped data object's type instead of this view model's type.
    /// </summary>
    public override Type GetType()
    {
      return encapsulatedObject.GetType();
    }

    public override void Dispose()
    {
      // The selector belongs to this instance and is released here; the handler is then removed so
      // the data object no longer calls into a disposed view model.
      textureSelector?.Dispose();

      if (encapsulatedObject != null)
      {
        encapsulatedObject.PropertyChanged -= EncapsulatedObject_PropertyChanged;
      }

      base.Dispose();
    }

    #endregion

    #region Protected Methods

    /// <summary>
    /// Puts the table and texture properties in the friction map category and hides the property
    /// the current friction map type does not use.
    /// </summary>
    /// <param name="originalPropertydescriptor">Original property descriptor for wrapping.</param>
    /// <returns>The modified property descriptor or null to hide it.</returns>
    protected override PropertyDescriptor FilterModify(PropertyDescriptor originalPropertydescriptor)
    {
      // A null descriptor is passed back unchanged.
      if (originalPropertydescriptor == null)
      {
        return originalPropertydescriptor;
      }

      // The two hide checks run before the category wrapping, so a hidden property is never
      // wrapped. With the type Constant, Table returns null and Friction goes to the base filter.
      // With Table, Friction returns null and Table is wrapped.
      if (originalPropertydescriptor.Name.Equals("Friction") && FrictionMapTableType == VMFrictionMapTypes.Table)
      {
        return null;
      }

      if (originalPropertydescriptor.Name.Equals("Table") && FrictionMapTableType == VMFrictionMapTypes.Constant)
      {
        return null;
      }

      if (originalPropertydescriptor.Name.Equals("Table") || originalPropertydescriptor.Name.Equals("TextureType") ||
        originalPropertydescriptor.Name.Equals("AbsoluteStartPoint") || originalPropertydescriptor.Name.Equals("RelativeStartPoint"))
      {
        // AddAttribute drops any attribute of the same type or TypeId before adding the new one,
        // so these four properties end up under the friction map category.
        AddAttributePropertyDescriptor descriptor = new AddAttributePropertyDescriptor(originalPropertydescriptor);
        descriptor.AddAttribute(new LocalizedCategoryAttribute("XGrid_FrictionMapCategory"));
        return descriptor;
      }

      return base.FilterModify(originalPropertydescriptor);
    }

    /// <summary>
    /// No context menu for the friction map type and the table button.
    /// </summary>
    /// <param name="items">The context menu items.</param>
    /// <param name="propertyName">Name of the property.</param>
    protected override void ModifyContextMenuItems(torneTec.Visualization.PropertyGrid.ContextMenu.CustomContextMenuItems items, string propertyName)
    {
      // A null name makes both comparisons non-true and falls through to the base menu; for the
      // type drop-down and the table button the items are left untouched.
      if ((propertyName?.Equals("FrictionMapTableType") == true) || (propertyName?.Equals("Table") == true))
      {
        return;
      }

      base.ModifyContextMenuItems(items, propertyName);
    }

    #endregion

    #region Private Methods

    private void EncapsulatedObject_PropertyChanged(object sender, PropertyChangedEventArgs e)
    {
      // Every change is forwarded as a property change under the same name.
      FirePropertyChangedEvent(e.PropertyName);

      // Only the friction type, the constant friction and the texture also raise an object-changed
      // event; any other name, Name for example, raises only the property change.
      if (e.PropertyName.Equals("FrictionMapTableType") || e.PropertyName.Equals("Friction") ||
        e.PropertyName.Equals("FrictionMapTextureType"))
      {
        FireObjectChangedEvent();
      }
    }

    private void InitializeTextureSelector()
    {
      // Preselects the current texture, then adds the friction map image group the editor picks
      // from.
      textureSelector.SelectedItem = (int)encapsulatedObject.FrictionMapTextureType;
      textureSelector.ImageGroups.Add(ImageGroupProvider.Instance.GetImageGroup(ImageGroups.FrictionMap));
    }

    #endregion
  }
}

namespace torneTec.QuaraRia.RoadGenerator.GUI.Road
{
  using torneTec.QuaraRia.RoadGenerator.GUI.XGrid;
  using torneTec.ScenarioManagement.ScenarioAccess.Data.Road;
  using torneTec.Visualization;
  using torneTec.Visualization.PropertyGrid;
  using torneTec.Visualization.PropertyGrid.ContextMenu;

  /// <summary>
  /// This class represents the viewmodel for a scenario shape line property object.
  /// It mediates between a scenario specialized line property object which can be used by a shape element
  /// and all properties for this object.
  /// </summary>
  public class VMShapeLineProperty : VMLinePropertyBase
  {
    /// <summary>
    /// Initializes a new instance of the <see cref="VMShapeLineProperty"/> class.
    /// </summary>
    /// <param name="encapsulatedObject">The line property object to encapsulate</param>
    public VMShapeLineProperty(LineProperty encapsulatedObject)
      : base(encapsulatedObject)
    {
    }

    /// <summary>
    /// Gets or sets the type of the shape to appear along this <see cref="Road"/>'s <see cref="LaneSectionSide"/>.
    /// </summary>
    [LocalizedCategory("XGrid_LinesCategory")]
    [LocalizedDescription("XGrid_LinesTypeDescription")]
    [LocalizedDisplayName("XGrid_LinesType")]
    [SortOrder(100)]
    [HelpID(HelpIDs.XGridLaneSectionSideExplicitTypeProperty)]
    public ShapePresetTypes Type
    {
      // Reads and writes LineType on the wrapped line property directly, so a change made in the
      // grid goes straight into the scenario data.
      get { return this.EncapsulatedObject.LineType; }
      set { this.EncapsulatedObject.LineType = value; }
    }

    /// <summary>
    /// Will be called by the property helper framework after the DefaultMenuItems for the specified
    /// propertyname are added and gives the change
    /// by adding/removing/modifying items via the specified context menu items object.
    /// </summary>
    /// <param name="items">Default menu items for the property which could be extended/changed.</param>
    /// <param name="propertyName">Name of the property.</param>
    protected override void ModifyContextMenuItems(CustomContextMenuItems items, string propertyName)
    {
      // For "Type" the default menu items stay exactly as added and the base class adds nothing. A
      // null property name compares as not true, so it falls through to the base class.
      if (propertyName?.Equals("Type") == true) 
      {
        return;
      }
      base.ModifyContextMenuItems(items, propertyName);
    }
  }
}

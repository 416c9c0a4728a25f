/*
 * Presents a multi-selection of road network elements as one object for the property grid,
 * wrapping the diagram's shape group around them. Each shared property reads the view manager's
 * current selection: the getter shows the common value, or blank or null when the elements
 * disagree, and the setter writes to every selected element. Junction-only properties act on the
 * junctions in the selection and are filtered out when there are none. X and Y hold a cached
 * bounds centre of the shape group, refreshed at construction and on each Moved event. Setting X
 * or Y moves the group by an offset, and Dispose removes the Moved handler.
 */
using System;
using System.ComponentModel;
using System.Linq;
using DevExpress.Xpf.Core;
using torneTec.QuaraRia.ChartControl;
using torneTec.QuaraRia.RoadGenerator.GUI.Junction;
using torneTec.QuaraRia.RoadGenerator.GUI.Properties;
using torneTec.QuaraRia.RoadGenerator.GUI.XGrid;
using torneTec.ScenarioManagement.ScenarioAccess.Data.Road;
using torneTec.Visualization;
using torneTec.Visualization.PropertyGrid;

namespace torneTec.QuaraRia.RoadGenerator.GUI.RoadNetwork
{
  public class VMRoadNetworkElementGroup : VMBase
  {
    /// <summary>
    /// Source of the live selection; the group keeps no element list of its own.
    /// </summary>
    private readonly RoadNetworkViewManager viewManager;
    /// <summary>
    /// Cached centre of the group bounds; only UpdateCoordinates writes these fields, and the X and
    /// Y getters return them.
    /// </summary>
    private double x;
    private double y;

    /// <summary>
    /// Read again on each access, so every getter and setter works on the selection as it stands at
    /// that moment.
    /// </summary>
    private ObservableCollectionCore<VMRoadNetworkElement> SelectedElements
    {
      get { return viewManager.SelectedRoadsOrJunctions; }
    }

    private DiagramShapeGroup EncapsulatedObject { get; }

    public VMRoadNetworkElementGroup(RoadNetworkViewManager roadNetworkViewManager, DiagramShapeGroup shapeGroup)
    {
      viewManager = roadNetworkViewManager;
      EncapsulatedObject = shapeGroup;
      UpdateCoordinates();
      // Keeps the cached centre in step with moves made elsewhere, such as dragging the group;
      // Dispose removes this handler.
      shapeGroup.Moved += ShapeGroupOnMoved;
    }

    private void ShapeGroupOnMoved(object sender, DiagramShapeMovedEventArgs e)
    {
      UpdateCoordinates();
      // Raised after the new centre is stored, so listeners read the updated coordinates.
      FireObjectChangedEvent();
    }

    private void UpdateCoordinates()
    {
      // Each coordinate is stored before its change notification is raised, so a listener never
      // reads a stale value.
      x = EncapsulatedObject.Bounds.Center.X;
      FirePropertyChangedEvent(nameof (X));
      y = EncapsulatedObject.Bounds.Center.Y;
      FirePropertyChangedEvent(nameof (Y));
    }

    [LocalizedCategory("XGrid_RoadNetworkElementCategory", 1111)]
    [LocalizedDescription("XGrid_RoadNetworkElementDescriptionDescription")]
    [LocalizedDisplayName("XGrid_RoadNetworkElementDescription")]
    [HelpID(528482691)]
    public string Description
    {
      get
      {
        // First() throws InvalidOperationException on an empty selection, so this getter needs at
        // least one selected element.
        var firstElement = SelectedElements.First();
        // A mixed selection shows blank: descriptions "A", "A", "B" give an empty string, while
        // "A", "A" give "A".
        return SelectedElements.All(x => x.Description == firstElement.Description)
          ? firstElement.Description
          : string.Empty;
      }
      set
      {
        // Assigns the same text to every selected element, overwriting any differing values.
        foreach (var element in SelectedElements)
          element.Description = value;
      }
    }

    [LocalizedCategory("XGrid_RoadNetworkElementCategory", 1111)]
    [LocalizedDescription("XGrid_RoadNetworkElementAuthorDescription")]
    [LocalizedDisplayName("XGrid_RoadNetworkElementAuthor")]
    [HelpID(528482689)]
    public string Author
    {
      get
      {
        var firstElement = SelectedElements.First();
        return SelectedElements.All(x => x.Author == firstElement.Author)
          ? firstElement.Author
          : string.Empty;
      }
      set
      {
        foreach (var element in SelectedElements)
          element.Author = value;
      }
    }

    [LocalizedCategory("XGrid_OpenDriveCategory", -1)]
    [LocalizedDescription("XGrid_OpenDriveRoadTypeDescription")]
    [LocalizedDisplayName("XGrid_OpenDriveRoadType")]
    [SortOrder(100)]
    [TypeConverter(typeof (RoadTypesConverter))]
    [HelpID(528482835)]
    public string RoadType
    {
      get
      {
        var firstElement = SelectedElements.First();
        return SelectedElements.All(x => x.RoadType == firstElement.RoadType)
          ? firstElement.RoadType
          : string.Empty;
      }
      set
      {
        foreach (var element in SelectedElements)
        {
          // The new value is stored before the element's description is refreshed from its
          // OpenDrive user data, so the refresh sees it.
          element.RoadType = value;
          element.UpdateDescriptionFromOpenDriveUserData();
        }

        // Notifies the grid so that it reads the shared value again after all elements have
        // changed.
        FirePropertyChangedEvent(nameof (RoadType));
      }
    }

    [LocalizedCategory("XGrid_OpenDriveCategory", -1)]
    [LocalizedDescription("XGrid_OpenDriveCountryValueDescription")]
    [LocalizedDisplayName("XGrid_OpenDriveCountryValue")]
    [SortOrder(90)]
    [HelpID(528482836)]
    public string Country
    {
      get
      {
        var firstElement = SelectedElements.First();
        return SelectedElements.All(x => x.Country == firstElement.Country)
          ? firstElement.Country
          : string.Empty;
      }
      set
      {
        foreach (var element in SelectedElements)
        {
          element.Country = value;
          element.UpdateDescriptionFromOpenDriveUserData();
        }

        FirePropertyChangedEvent(nameof (Country));
      }
    }

    [LocalizedCategory("XGrid_OpenDriveCategory", -1)]
    [LocalizedDescription("XGrid_OpenDriveUnitSpeedTypeDescription")]
    [LocalizedDisplayName("XGrid_OpenDriveUnitSpeedType")]
    [SortOrder(80)]
    [TypeConverter(typeof (SpeedUnitTypesConverter))]
    [HelpID(528482837)]
    public string UnitSpeed
    {
      get
      {
        var firstElement = SelectedElements.First();
        return SelectedElements.All(x => x.UnitSpeed == firstElement.UnitSpeed)
          ? firstElement.UnitSpeed
          : string.Empty;
      }
      set
      {
        foreach (var element in SelectedElements)
        {
          element.UnitSpeed = value;
          element.UpdateDescriptionFromOpenDriveUserData();
        }

        FirePropertyChangedEvent(nameof (UnitSpeed));
      }
    }

    [LocalizedCategory("XGrid_V2XCategory")]
    [LocalizedDescription("XGrid_V2XEnabledDescription")]
    [LocalizedDisplayName("XGrid_V2XEnabled")]
    [SortOrder(100)]
    [HelpID(503316508)]
    public bool? V2XEnabled
    {
      get
      {
        // The first junction in the selection is the reference; it is null when no junction is
        // selected, so the loop does nothing and the null-conditional return gives null.
        var lastJunction = SelectedElements.FirstOrDefault(x => x is VMJunction) as VMJunction;
        foreach (var element in SelectedElements.Where(e => e is VMJunction))
        {
          var junction = (VMJunction) element;
          // Any junction that differs from the reference makes the whole value indeterminate:
          // true, true, false gives null.
          if (junction.V2XEnabled != lastJunction.V2XEnabled)
            return null;
        }

        return lastJunction?.V2XEnabled;
      }
      set
      {
        foreach (var element in SelectedElements.Where(e => e is VMJunction))
        {
          var junction = (VMJunction) element;
          // A null value, the indeterminate state, leaves each junction's setting unchanged.
          junction.V2XEnabled = value ?? junction.V2XEnabled;
        }
      }
    }

    [LocalizedCategory("XGrid_V2XCategory")]
    [DependencyInvokeBinding(nameof (V2XEnabled), true)]
    [LocalizedDescription("XGrid_JunctionLaneWidthDescription")]
    [LocalizedDisplayName("XGrid_JunctionLaneWidth")]
    [Unit("m")]
    [SortOrder(90)]
    [HelpID(503316506)]
    public double? LaneWidth
    {
      get
      {
        // Same reference-and-compare scheme as V2XEnabled: widths 3.5 and 3.5 give 3.5, while 3.5
        // and 3.0 give null.
        var lastJunction = SelectedElements.FirstOrDefault(x => x is VMJunction) as VMJunction;
        foreach (var element in SelectedElements.Where(e => e is VMJunction))
        {
          var junction = (VMJunction) element;
          if (junction.LaneWidth != lastJunction.LaneWidth)
            return null;
        }

        return lastJunction?.LaneWidth;
      }
      set
      {
        foreach (var element in SelectedElements.Where(e => e is VMJunction))
        {
          var junction = (VMJunction) element;
          // Only junctions with V2X enabled take the new width, and a null value changes none.
          // Setting 3.5 on junctions with V2X true and false updates only the first.
          if (junction.V2XEnabled && value.HasValue)
            junction.LaneWidth = value.Value;
        }
      }
    }

    [ExtendedActionButton("XGrid_ConnectionAdaptPropertiesButton", typeof (Resources), ActionButtonType.Normal)]
    [LocalizedCategory("XGrid_JunctionCategory", 1)]
    [LocalizedDescription("XGrid_ConnectionsAdaptPropertiesDescription")]
    [LocalizedDisplayName("XGrid_ConnectionsAdaptProperties")]
    [SortOrder(70)]
    [HelpID(528482827)]
    public bool Connections
    {
      // Always reads false; the property serves as a button, and any assigned value, true or
      // false, runs the adaptation on every selected junction.
      get { return false; }
      set
      {
        foreach (var element in SelectedElements.Where(e => e is VMJunction))
        {
          var junction = (VMJunction) element;
          junction.EncapsulatedObject.ExplicitAdaptJunctionProperties();
        }
      }
    }

    [LocalizedCategory("XGrid_JunctionCategory", 1)]
    [LocalizedDescription("XGrid_AutomaticAdaptionDescription")]
    [LocalizedDisplayName("XGrid_AutomaticAdaption")]
    [SortOrder(65)]
    [HelpID(528482828)]
    public bool? AutomaticAdaption
    {
      get
      {
        // Compared across all selected junctions as above; null means they disagree or that no
        // junction is selected.
        var lastJunction = SelectedElements.FirstOrDefault(x => x is VMJunction) as VMJunction;
        foreach (var element in SelectedElements.Where(e => e is VMJunction))
        {
          var junction = (VMJunction) element;
          if (junction.AutomaticAdaption != lastJunction.AutomaticAdaption)
            return null;
        }

        return lastJunction?.AutomaticAdaption;
      }
      set
      {
        foreach (var element in SelectedElements.Where(e => e is VMJunction))
        {
          var junction = (VMJunction) element;
          // Null keeps each junction's current setting.
          junction.AutomaticAdaption = value ?? junction.AutomaticAdaption;
        }
      }
    }

    [LocalizedCategory("XGrid_JunctionCategory", 1)]
    [LocalizedDescription("XGrid_JunctionConsistencyDescription")]
    [LocalizedDisplayName("XGrid_JunctionConsistency")]
    [HelpID(528482519)]
    [SortOrder(55)]
    public VMJunctionConsistency Consistency
    {
      get
      {
        var junction = SelectedElements.FirstOrDefault(x => x is VMJunction) as VMJunction;
        // With no junction selected there is nothing to report.
        if (junction == null)
          return null;
        // A junction counts as consistent when its InvalidPath collection is empty.
        var isConsistent = junction.InvalidPath.Count == 0;
        foreach (var element in SelectedElements.Where(e => e is VMJunction))
          if (((VMJunction) element).InvalidPath.Count == 0 != isConsistent)
            return null;
        return new VMJunctionConsistency(isConsistent);
      }
    }

    [LocalizedCategory("XGrid_SelectedGroupCenterPointCategory", 999)]
    [LocalizedDescription("XGrid_MoveMultipleSelectedElementsDescription")]
    [LocalizedDisplayName("XGrid_PointX")]
    [SortOrder(10)]
    [StringFormat("{0:0.##}")]
    [Unit("m")]
    [HelpID(528482499)]
    public double X
    {
      get { return x; }
      set
      {
        // Compares against the live bounds centre rather than the cached x, which can lag until a
        // Moved event refreshes it.
        if (value == EncapsulatedObject.Bounds.Center.X)
          return;
        // The move is relative: a centre X of 10 and a new value of 12.5 give Move(2.5, 0.0).
        var shapeOffsetX = value - EncapsulatedObject.Bounds.Center.X;
        if (shapeOffsetX == 0.0)
          return;
        EncapsulatedObject.Move(shapeOffsetX, 0.0);
      }
    }

    [LocalizedCategory("XGrid_SelectedGroupCenterPointCategory", 999)]
    [LocalizedDescription("XGrid_MoveMultipleSelectedElementsDescription")]
    [LocalizedDisplayName("XGrid_PointY")]
    [SortOrder(9)]
    [StringFormat("{0:0.##}")]
    [Unit("m")]
    [HelpID(528482500)]
    public double Y
    {
      get { return y; }
      set
      {
        if (value == EncapsulatedObject.Bounds.Center.Y)
          return;
        // Same relative move as X, along the vertical axis only.
        var shapeOffsetY = value - EncapsulatedObject.Bounds.Center.Y;
        if (shapeOffsetY == 0.0)
          return;
        EncapsulatedObject.Move(0.0, shapeOffsetY);
      }
    }

    [LocalizedCategory("XGrid_SelectedGroupCenterPointCategory", 999)]
    [LocalizedDescription("XGrid_RotateMultipleSelectedElementsDescription")]
    [LocalizedDisplayName("XGrid_RotateMultipleSelectedElements")]
    [SortOrder(5)]
    [StringFormat("{0:0.##}")]
    [Unit("°")]
    [HelpID(528482497)]
    public double Rotate
    {
      // Always reads 0.0; only the setter does anything.
      get { return 0.0; }
      set
      {
        // Captures the centre shown before rotating, so it can be restored afterwards.
        var point = new Point(X, Y);
        // Rotates the selection by the entered angle about the current centre of the group bounds.
        viewManager.ChangeAngle(value,
          new Point(EncapsulatedObject.Bounds.Center.X, EncapsulatedObject.Bounds.Center.Y));
        // Assigning the captured values moves the group back if the rotation shifted its bounds
        // centre; with no shift, the X and Y setters return without moving.
        X = point.X;
        Y = point.Y;
      }
    }

    public override void Dispose()
    {
      // Removes the handler added in the constructor, so the shape group no longer calls into this
      // object.
      EncapsulatedObject.Moved -= ShapeGroupOnMoved;
    }

    protected override PropertyDescriptor FilterModify(PropertyDescriptor originalPropertyDescriptor)
    {
      // These five properties act only on junctions.
      if (originalPropertyDescriptor.Name.Equals(nameof (V2XEnabled)) ||
          originalPropertyDescriptor.Name.Equals(nameof (LaneWidth)) ||
          originalPropertyDescriptor.Name.Equals(nameof (Connections)) ||
          originalPropertyDescriptor.Name.Equals(nameof (AutomaticAdaption)) ||
          originalPropertyDescriptor.Name.Equals(nameof (Consistency)))
      {
        // With no junction in the selection, null is returned instead of a descriptor; in every
        // other case the base class decides.
        if (SelectedElements.Count(x => x is VMJunction) == 0)
          return null;
      }

      return base.FilterModify(originalPropertyDescriptor);
    }
  }
}

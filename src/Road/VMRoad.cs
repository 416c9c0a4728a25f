/*
 * Wraps one road data object in a view model for a road-network editor and its property grid. The
 * constructor maps the road's line interpretation into the view-model enum and builds child
 * wrappers for markers, shapes, objects and connection points, plus one handler per road
 * sub-collection. It then subscribes to the road's property, collection and reference events. Most
 * properties forward to the wrapped road, cast to whichever base data class declares the member,
 * and the event handlers keep the wrapper collections and grid rows in step with the data. Dispose
 * removes every subscription the constructor made, and Serialize/Deserialize move the wrapped road
 * through a memory stream.
 */
using torneTec.QuaraRia.RoadGenerator.GUI.Junction;
using torneTec.QuaraRia.RoadGenerator.GUI.RoadNetwork;
using torneTec.QuaraRia.RoadGenerator.GUI.XGrid;
using torneTec.ScenarioManagement.ScenarioAccess.Data.Core.FactoryManager;
using torneTec.ScenarioManagement.ScenarioAccess.Data.Road;
using torneTec.ScenarioManagement.ScenarioAccess.Data.Road.Interfaces;
using torneTec.Visualization;
using torneTec.Visualization.PropertyGrid;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.IO;
using System.Linq;

namespace torneTec.QuaraRia.RoadGenerator.GUI.Road
{
  /// <summary>
  /// Marks the class for runtime serialization; the two events below use field: NonSerialized so
  /// their subscriber lists are not written with the object.
  /// </summary>
  [Serializable]
  public class VMRoad : VMRoadNetworkElement
  {
    /// <summary>
    /// Cached view-model copy of the road's line interpretation; the constructor sets it before the
    /// lane section handler is built, and the LineInterpretation setter keeps it and the road in
    /// step.
    /// </summary>
    private VMLineInterpretationTypes lineInterpretation;

    /// <summary>
    /// Calls the factory's Create on every access instead of keeping one serializer; Serialize and
    /// Deserialize both go through here.
    /// </summary>
    private static ScenarioManagement.ScenarioAccess.Data.Core.Utils.Interfaces.IXmlDataContractSerializer SerializeHelper => ScenarioManagement.ScenarioAccess.Data.Core.FactoryManager.FactoryManager.Instance.GetFactory<torneTec.ScenarioManagement.ScenarioAccess.Data.Core.Utils.Interfaces.IXmlDataContractSerializerFactory>().Create();

    /// <summary>
    /// Order matters here: lineInterpretation must be set before the lane section handler receives
    /// it, and all child collections exist before any event is subscribed, so no handler can run
    /// against a missing collection.
    /// </summary>
    public VMRoad(torneTec.ScenarioManagement.ScenarioAccess.Data.Road.Road road)
      : base((ScenarioManagement.ScenarioAccess.Data.Road.RoadNetworkElement) road)
    {
      this.EncapsulatedObject = road;
      // Any data value other than ISO, including values added later to the enum, falls back to the
      // default non-ISO interpretation.
      switch (((ScenarioManagement.ScenarioAccess.Data.Road.RoadNetworkElement) road).LineInterpretation)
      {
        case ScenarioManagement.ScenarioAccess.Data.Road.Interfaces.LineInterpretationTypes.torneTec:
          this.lineInterpretation = VMLineInterpretationTypes.torneTec;
          break;
        case ScenarioManagement.ScenarioAccess.Data.Road.Interfaces.LineInterpretationTypes.ISO:
          this.lineInterpretation = VMLineInterpretationTypes.ISO;
          break;
        default:
          this.lineInterpretation = VMLineInterpretationTypes.torneTec;
          break;
      }
      // Wrappers are added in the data list's order, so each index in PositionMarkers matches the
      // data list; the collection-changed handlers later Insert and Move by the data list's
      // indices and rely on this.
      this.PositionMarkers = new ObservableCollection<VMRoadPositionMarker>();
      foreach (ScenarioManagement.ScenarioAccess.Data.Road.Interfaces.IPositionMarker readOnlyPositionMarker in ((ScenarioManagement.ScenarioAccess.Data.Road.RoadNetworkElement) this.EncapsulatedObject).ReadOnlyPositionMarkers)
        this.PositionMarkers.Add(new VMRoadPositionMarker((object) readOnlyPositionMarker as ScenarioManagement.ScenarioAccess.Data.Road.RoadPositionMarker));
      // Same index-aligned build as the markers, for shapes.
      this.Shapes = new ObservableCollection<VMRoadShape>();
      foreach (ScenarioManagement.ScenarioAccess.Data.Road.Interfaces.IShape readOnlyShape in ((ScenarioManagement.ScenarioAccess.Data.Road.RoadNetworkElement) this.EncapsulatedObject).ReadOnlyShapeList)
        this.Shapes.Add(new VMRoadShape((object) readOnlyShape as ScenarioManagement.ScenarioAccess.Data.Road.RoadShape));
      // Same index-aligned build for road objects, which this view model exposes as
      // TrafficObjects.
      this.TrafficObjects = new ObservableCollection<VMRoadObject>();
      foreach (ScenarioManagement.ScenarioAccess.Data.Road.Interfaces.IEnvironmentObject environmentObject in ((ScenarioManagement.ScenarioAccess.Data.Road.RoadNetworkElement) this.EncapsulatedObject).ReadOnlyObjectList)
        this.TrafficObjects.Add(new VMRoadObject((object) environmentObject as ScenarioManagement.ScenarioAccess.Data.Road.RoadObject));
      // Each handler receives the matching sub-collection of the road; the scenery handler is the
      // only one given the road itself, passed by ref.
      this.HeightHandler = new VMHeightHandler(road.Heights);
      this.LaneSectionHandler = new VMLaneSectionHandler(road.LaneSections, this.lineInterpretation);
      this.LateralSlopeHandler = new VMLateralSlopeHandler(road.LateralSlopes);
      this.SceneryHandler = new VMSceneryHandler(ref road);
      this.SegmentHandler = new VMSegmentHandler(road.Segments);
      this.SurfaceHandler = new VMRoadSurfaceHandler(road.Maps);
      // Position wraps the road as its start parameter; its own PropertyChanged is forwarded
      // further down with a "Position." prefix.
      this.Position = (IVMRoadNetworkElementPosition) new VMRoadStartParameter(this.EncapsulatedObject);
      // The road's end parameter is cast to its concrete data class before wrapping.
      this.RoadEndParameter = new VMRoadEndParameter((object) this.EncapsulatedObject.RoadEndParameter as ScenarioManagement.ScenarioAccess.Data.Road.RoadEndParameter);
      this.SurfaceCondition = new VMSurfaceCondition((object) ((ScenarioManagement.ScenarioAccess.Data.Road.RoadNetworkElement) this.EncapsulatedObject).SurfaceCondition as ScenarioManagement.ScenarioAccess.Data.Road.Surface);
      this.ConnectionPoints = new ObservableCollection<VMConnectionPoint>();
      // Each connection point gets exactly one wrapper: a point that already carries one is reused
      // and re-owned by this road, otherwise a new VMRoadConnectionPoint owned by this road is
      // created.
      foreach (ScenarioManagement.ScenarioAccess.Data.Road.Interfaces.IConnectionPoint connectionPointsExtended in ((ScenarioManagement.ScenarioAccess.Data.Road.RoadNetworkElement) this.EncapsulatedObject).ConnectionPointsExtended)
      {
        // An existing Wrapper is assumed to be a VMRoadConnectionPoint, since it is cast to that
        // type to set Owner.
        if (connectionPointsExtended.Wrapper == null)
          this.ConnectionPoints.Add((VMConnectionPoint) new VMRoadConnectionPoint(connectionPointsExtended, this));
        else
        {
          (connectionPointsExtended.Wrapper as VMRoadConnectionPoint).Owner = this;
          this.ConnectionPoints.Add(connectionPointsExtended.Wrapper as VMConnectionPoint);
        }
      }
      ((ScenarioManagement.ScenarioAccess.Data.Road.RoadNetworkElement) this.EncapsulatedObject).AllOperationsFinishedHandler+=(new EventHandler(this.EncapsulatedObject_AllOperationsFinishedHandler));
      ((ScenarioManagement.ScenarioAccess.Data.Road.Element) this.EncapsulatedObject).PropertyChanged+=(new PropertyChangedEventHandler(this.EncapsulatedObject_PropertyChanged));
      // This and the surrounding subscriptions (road property, operations-finished, three
      // collection events, property references) each have a matching removal in Dispose; the
      // read-only lists are cast to ReadOnlyObservableCollectionWithPublicEvents only to reach
      // their CollectionChangedEvent.
      this.Position.PropertyChanged+=(new PropertyChangedEventHandler(this.Position_PropertyChanged));
      ((object) ((ScenarioManagement.ScenarioAccess.Data.Road.RoadNetworkElement) this.EncapsulatedObject).ReadOnlyPositionMarkers as ScenarioManagement.ScenarioAccess.Data.Road.Interfaces.ReadOnlyObservableCollectionWithPublicEvents<ScenarioManagement.ScenarioAccess.Data.Road.Interfaces.IPositionMarker>).CollectionChangedEvent+=(new NotifyCollectionChangedEventHandler(this.PositionMarkers_CollectionChangedEvent));
      ((object) ((ScenarioManagement.ScenarioAccess.Data.Road.RoadNetworkElement) this.EncapsulatedObject).ReadOnlyObjectList as ScenarioManagement.ScenarioAccess.Data.Road.Interfaces.ReadOnlyObservableCollectionWithPublicEvents<ScenarioManagement.ScenarioAccess.Data.Road.Interfaces.IEnvironmentObject>).CollectionChangedEvent+=(new NotifyCollectionChangedEventHandler(this.RoadObjects_CollectionChangedEvent));
      ((object) ((ScenarioManagement.ScenarioAccess.Data.Road.RoadNetworkElement) this.EncapsulatedObject).ReadOnlyShapeList as ScenarioManagement.ScenarioAccess.Data.Road.Interfaces.ReadOnlyObservableCollectionWithPublicEvents<ScenarioManagement.ScenarioAccess.Data.Road.Interfaces.IShape>).CollectionChangedEvent+=(new NotifyCollectionChangedEventHandler(this.RoadShapes_CollectionChangedEvent));
      ((ScenarioManagement.ScenarioAccess.Data.Road.PropertyReferenceContainer) this.EncapsulatedObject).ShowPropertyReferenceEvent += new ShowPropertyReferenceHandler(this.EncapsulatedObject_ShowPropertyReferenceEvent);
      // Runs last so the user data derived from the loaded Description is in place for a new view
      // model; the Description setter repeats this on every change.
      this.UpdateOpenDriveUserDataFromDescription();
    }

    /// <summary>
    /// Hidden from the grid; the flag is held by the road data object, so the view model keeps no
    /// state of its own for it.
    /// </summary>
    [Browsable(false)]
    public override bool IsMoveOrConnectionInProgress
    {
      get => ((ScenarioManagement.ScenarioAccess.Data.Road.RoadNetworkElement) this.EncapsulatedObject).IsConnectionInProgress;
      set => ((ScenarioManagement.ScenarioAccess.Data.Road.RoadNetworkElement) this.EncapsulatedObject).IsConnectionInProgress = value;
    }

    /// <summary>
    /// The metadata rows use SortOrder values from 920 to 1000, far above the road-specific rows
    /// such as 6 to 10 or 160.
    /// </summary>
    [SortOrder(940)]
    public override string Author
    {
      get => ((ScenarioManagement.ScenarioAccess.Data.Road.DetailedElement) this.EncapsulatedObject).Author;
      set => ((ScenarioManagement.ScenarioAccess.Data.Road.DetailedElement) this.EncapsulatedObject).Author = value;
    }

    /// <summary>
    /// Read-only here and shown through DateTimeConverter.
    /// </summary>
    [SortOrder(920)]
    [TypeConverter(typeof (DateTimeConverter))]
    public override DateTime CreationDate => ((ScenarioManagement.ScenarioAccess.Data.Road.DetailedElement) this.EncapsulatedObject).CreationDate;

    /// <summary>
    /// Filled once in the constructor and emptied in Dispose; it is not rebuilt when the road's
    /// connection points change.
    /// </summary>
    [Browsable(false)]
    public ObservableCollection<VMConnectionPoint> ConnectionPoints { get; }

    /// <summary>
    /// The setter writes through to the road first, then rebuilds the user data from the new text.
    /// </summary>
    [SortOrder(950)]
    public override string Description
    {
      get => ((ScenarioManagement.ScenarioAccess.Data.Road.DetailedElement) this.EncapsulatedObject).Description;
      set
      {
        ((ScenarioManagement.ScenarioAccess.Data.Road.DetailedElement) this.EncapsulatedObject).Description = value;
        this.UpdateOpenDriveUserDataFromDescription();
      }
    }

    /// <summary>
    /// Recomputed on each read from the lanes whose driving direction is Right;
    /// EncapsulatedObject_PropertyChanged raises a change for it when DirectLanes or OncomingLanes
    /// change.
    /// </summary>
    [LocalizedCategory("XGrid_DrivingDirectionCategory", -1)]
    [LocalizedDescription("XGrid_RoadDirectLaneIndicesDescription")]
    [LocalizedDisplayName("XGrid_RoadDirectLaneIndices")]
    [SortOrder(8)]
    [HelpID(528482458)]
    public string DirectLaneIndices => this.GetLaneIndices(ScenarioManagement.ScenarioAccess.Data.Road.Interfaces.DrivingDirectionTypes.Right);

    /// <summary>
    /// The setter only writes the road; the change notice comes back through the road's
    /// PropertyChanged, which also refreshes the three lane-index rows.
    /// </summary>
    [LocalizedCategory("XGrid_DrivingDirectionCategory", -1)]
    [LocalizedDescription("XGrid_RoadDirectLanesDescription")]
    [LocalizedDisplayName("XGrid_RoadDirectLanes")]
    [SortOrder(10)]
    [HelpID(528482459)]
    public int DirectLanes
    {
      get => this.EncapsulatedObject.DirectLanes;
      set => this.EncapsulatedObject.DirectLanes = value;
    }

    /// <summary>
    /// Exposes the road's PossibleDrivingDirection under a shorter name; hidden from the grid.
    /// </summary>
    [Browsable(false)]
    public ScenarioManagement.ScenarioAccess.Data.Road.Interfaces.DrivingDirectionTypes DrivingDirection => this.EncapsulatedObject.PossibleDrivingDirection;

    /// <summary>
    /// Set only in the constructor; the same object is also handed to the base class there.
    /// </summary>
    [Browsable(false)]
    internal ScenarioManagement.ScenarioAccess.Data.Road.Road EncapsulatedObject { get; }

    [Browsable(false)]
    public VMInterpolationTypes HeightInterpolation
    {
      // Cubic and Linear map directly; every other data value shows as Smooth.
      get
      {
        switch (this.EncapsulatedObject.HeightInterpolation)
        {
          case ScenarioManagement.ScenarioAccess.Data.Road.Interfaces.InterpolationTypes.Cubic:
            return VMInterpolationTypes.Cubic;
          case ScenarioManagement.ScenarioAccess.Data.Road.Interfaces.InterpolationTypes.Linear:
            return VMInterpolationTypes.Linear;
          default:
            return VMInterpolationTypes.Smooth;
        }
      }
    }

    [Browsable(false)]
    public VMHeightHandler HeightHandler { get; }

    /// <summary>
    /// Read from the road's IDFromName, which is why a change of Name also raises a change for ID.
    /// </summary>
    [SortOrder(995)]
    public override int ID => ((ScenarioManagement.ScenarioAccess.Data.Road.RoadNetworkElement) this.EncapsulatedObject).IDFromName;

    /// <summary>
    /// Reports the data object's removal flag, not any state of the view model.
    /// </summary>
    public override bool IsRemoved => ((ScenarioManagement.ScenarioAccess.Data.Road.PropertyReferenceContainer) this.EncapsulatedObject).IsRemoved;

    [Browsable(false)]
    public VMLaneSectionHandler LaneSectionHandler { get; }

    [Browsable(false)]
    public VMLateralSlopeHandler LateralSlopeHandler { get; }

    /// <summary>
    /// Shown in metres with at most two decimals, so 12.3456 displays as 12.35 and 12.5 as 12.5.
    /// </summary>
    [LocalizedCategory("XGrid_RoadCategory")]
    [LocalizedDescription("XGrid_RoadLengthDescription")]
    [LocalizedDisplayName("XGrid_RoadLength")]
    [SortOrder(160)]
    [StringFormat("{0:0.##}")]
    [Unit("m")]
    [HelpID(528482461)]
    public double Length => this.EncapsulatedObject.Length;

    /// <summary>
    /// Hidden from the grid and settable only inside the assembly.
    /// </summary>
    [Browsable(false)]
    public VMLineInterpretationTypes LineInterpretation
    {
      get => this.lineInterpretation;
      // Updates the cached field, then the road, then every lane section, and only then raises the
      // change, so listeners see all three already consistent.
      internal set
      {
        this.lineInterpretation = value;
        // Any value other than ISO, including unknown ones, is written to the road as the default
        // non-ISO interpretation.
        switch (value)
        {
          case VMLineInterpretationTypes.torneTec:
          default:
            this.EncapsulatedObject.LineInterpretation = ScenarioManagement.ScenarioAccess.Data.Road.Interfaces.LineInterpretationTypes.torneTec;
            break;
          case VMLineInterpretationTypes.ISO:
            this.EncapsulatedObject.LineInterpretation = ScenarioManagement.ScenarioAccess.Data.Road.Interfaces.LineInterpretationTypes.ISO;
            break;
        }
        // Pushes the new value into each lane section view model so their line handling matches
        // the road.
        for (int index = 0; index < this.LaneSectionHandler.LaneSections.Count; ++index)
        {
          VMRoadLaneSection laneSection = this.LaneSectionHandler.LaneSections[index];
          laneSection.LineInterpretationType = value;
        }
        this.FirePropertyChangedEvent("LineInterpretation");
      }
    }

    /// <summary>
    /// ID is derived from this name, so renaming a road changes its displayed ID.
    /// </summary>
    [SortOrder(1000)]
    public override string Name
    {
      get => ((ScenarioManagement.ScenarioAccess.Data.Road.NamedElement) this.EncapsulatedObject).Name;
      set => ((ScenarioManagement.ScenarioAccess.Data.Road.NamedElement) this.EncapsulatedObject).Name = value;
    }

    /// <summary>
    /// Lanes whose driving direction is Left, built the same way as DirectLaneIndices.
    /// </summary>
    [LocalizedCategory("XGrid_DrivingDirectionCategory", -1)]
    [LocalizedDescription("XGrid_RoadOncomingLaneIndicesDescription")]
    [LocalizedDisplayName("XGrid_RoadOncomingLaneIndices")]
    [SortOrder(6)]
    [HelpID(528482463)]
    public string OncomingLaneIndices => this.GetLaneIndices(ScenarioManagement.ScenarioAccess.Data.Road.Interfaces.DrivingDirectionTypes.Left);

    [Browsable(false)]
    public ScenarioManagement.ScenarioAccess.Data.Road.Interfaces.SegmentViolationTypes SegmentsViolation
    {
      // Combines the flags of all segments with bitwise OR, starting from zero, so a road without
      // segments reports no flags; one segment with flag A and another with flag B give A | B.
      get
      {
        ScenarioManagement.ScenarioAccess.Data.Road.Interfaces.SegmentViolationTypes segmentsViolation = (ScenarioManagement.ScenarioAccess.Data.Road.Interfaces.SegmentViolationTypes) 0;
        foreach (VMSegment segment in this.SegmentHandler.Segments)
          segmentsViolation |= segment.Violation;
        return segmentsViolation;
      }
    }

    /// <summary>
    /// Like DirectLanes, the change notice for this setter returns through the road's
    /// PropertyChanged.
    /// </summary>
    [LocalizedCategory("XGrid_DrivingDirectionCategory", -1)]
    [LocalizedDescription("XGrid_RoadOncomingLanesDescription")]
    [LocalizedDisplayName("XGrid_RoadOncomingLanes")]
    [SortOrder(9)]
    [HelpID(528482464)]
    public int OncomingLanes
    {
      get => this.EncapsulatedObject.OncomingLanes;
      set => this.EncapsulatedObject.OncomingLanes = value;
    }

    [Browsable(false)]
    public ObservableCollection<VMRoadPositionMarker> PositionMarkers { get; }

    /// <summary>
    /// Read-only in the grid; CloseRoad is the way this view model changes it.
    /// </summary>
    [LocalizedCategory("XGrid_RoadCategory")]
    [LocalizedDescription("XGrid_RoadRoadClosedDescription")]
    [LocalizedDisplayName("XGrid_RoadRoadClosed")]
    [SortOrder(170)]
    [HelpID(528482465)]
    public bool RoadClosed => this.EncapsulatedObject.RoadClosed;

    /// <summary>
    /// Assigned once in the constructor as a VMRoadStartParameter.
    /// </summary>
    [SortOrder(140)]
    public override IVMRoadNetworkElementPosition Position { get; }

    [Browsable(false)]
    public VMRoadEndParameter RoadEndParameter { get; }

    [Browsable(false)]
    public VMSceneryHandler SceneryHandler { get; }

    [Browsable(false)]
    public VMSegmentHandler SegmentHandler { get; }

    [Browsable(false)]
    public ObservableCollection<VMRoadShape> Shapes { get; }

    [SortOrder(130)]
    public override VMSurfaceCondition SurfaceCondition { get; }

    [Browsable(false)]
    public VMRoadSurfaceHandler SurfaceHandler { get; }

    [Browsable(false)]
    public ScenarioManagement.ScenarioAccess.Data.Road.Interfaces.TrafficTypes TrafficType => this.EncapsulatedObject.TrafficType;

    [Browsable(false)]
    public ObservableCollection<VMRoadObject> TrafficObjects { get; }

    /// <summary>
    /// Always Road for this class, whatever the wrapped data.
    /// </summary>
    public override RoadNetworkElementTypes Type => RoadNetworkElementTypes.Road;

    /// <summary>
    /// Lanes with Unspecified driving direction, built the same way as the other two index rows.
    /// </summary>
    [LocalizedCategory("XGrid_DrivingDirectionCategory", -1)]
    [LocalizedDescription("XGrid_RoadUnspecifiedLaneIndicesDescription")]
    [LocalizedDisplayName("XGrid_RoadUnspecifiedLaneIndices")]
    [SortOrder(7)]
    [HelpID(528482469)]
    public string UnspecifiedLaneIndices => this.GetLaneIndices(ScenarioManagement.ScenarioAccess.Data.Road.Interfaces.DrivingDirectionTypes.Unspecified);

    /// <summary>
    /// Raised whenever the road reports that all operations have finished; the road's sender and
    /// arguments are passed on unchanged.
    /// </summary>
    [field: NonSerialized]
    public event EventHandler UserInterfaceUpdate;

    /// <summary>
    /// Raised with the view model found for a property reference, together with this road as the
    /// containing element.
    /// </summary>
    [field: NonSerialized]
    public event EventHandler<RoadNetworkShowPropertyReferenceEventArgs> ShowPropertyReference;

    /// <summary>
    /// Rebuilds a road from a stream produced by Serialize and wraps it.
    /// </summary>
    public static VMRoadNetworkElement Deserialize(MemoryStream item)
    {
      // The flag is static, so it is seen by every segment handler for the whole call; the wrapper
      // constructor also runs while it is set.
      ScenarioManagement.ScenarioAccess.Data.Road.SegmentHandler.IsDeserializationInProgress = true;
      VMRoad vmRoad;
      try
      {
        vmRoad = new VMRoad(VMRoad.SerializeHelper.Deserialize<ScenarioManagement.ScenarioAccess.Data.Road.Road>((Stream) item));
      }
      finally
      {
        // Cleared in finally so a failing deserialization or constructor cannot leave the flag
        // set.
        ScenarioManagement.ScenarioAccess.Data.Road.SegmentHandler.IsDeserializationInProgress = false;
      }
      // IDs and lane links are reset only after the wrapper exists and the flag is cleared.
      vmRoad.ResetIDsAndLaneLinks();
      return (VMRoadNetworkElement) vmRoad;
    }

    /// <summary>
    /// The item must be a VMRoad, since the `as` cast is dereferenced directly; only the wrapped
    /// road data is written.
    /// </summary>
    public static MemoryStream Serialize(VMRoadNetworkElement item) => VMRoad.SerializeHelper.Serialize<ScenarioManagement.ScenarioAccess.Data.Road.Road>((item as VMRoad).EncapsulatedObject);

    /// <summary>
    /// Returns true when the road created a marker; the wrapper for it is added by
    /// PositionMarkers_CollectionChangedEvent when the data list reports the addition.
    /// </summary>
    public override bool AddPositionMarker() => ((ScenarioManagement.ScenarioAccess.Data.Road.RoadNetworkElement) this.EncapsulatedObject).CreatePositionMarker() != null;

    /// <summary>
    /// Creates a new object on the road at s and d, both 0 by default; the wrapper arrives through
    /// RoadObjects_CollectionChangedEvent.
    /// </summary>
    public bool AddRoadObject(Guid trafficObjectId, double s = 0.0, double d = 0.0) => ((ScenarioManagement.ScenarioAccess.Data.Road.RoadNetworkElement) this.EncapsulatedObject).CreateEnvironmentObject(trafficObjectId, s, d) != null;

    /// <summary>
    /// Adds the data object of an existing wrapper; the result is true when the road returned a
    /// non-null object.
    /// </summary>
    public bool AddRoadObject(VMRoadObject roadObject) => ((ScenarioManagement.ScenarioAccess.Data.Road.RoadNetworkElement) this.EncapsulatedObject).AddEnvironmentObject((ScenarioManagement.ScenarioAccess.Data.Road.Interfaces.IEnvironmentObject) roadObject.EncapsulatedObject) != null;

    /// <summary>
    /// Creates an empty shape and then sets its type, returning true for every listed type without
    /// checking the result of either call.
    /// </summary>
    public bool AddRoadShape(ShapeTypes shapeType)
    {
      switch (shapeType)
      {
        case ShapeTypes.Repeating:
          ((ScenarioManagement.ScenarioAccess.Data.Road.RoadNetworkElement) this.EncapsulatedObject).CreateShape().ChangeShapeObjectType(ScenarioManagement.ScenarioAccess.Data.Road.Interfaces.ShapeObjectTypes.Repeating);
          return true;
        case ShapeTypes.Continuous:
          ((ScenarioManagement.ScenarioAccess.Data.Road.RoadNetworkElement) this.EncapsulatedObject).CreateShape().ChangeShapeObjectType(ScenarioManagement.ScenarioAccess.Data.Road.Interfaces.ShapeObjectTypes.Continuous);
          return true;
        case ShapeTypes.Line:
          ((ScenarioManagement.ScenarioAccess.Data.Road.RoadNetworkElement) this.EncapsulatedObject).CreateShape().ChangeShapeObjectType(ScenarioManagement.ScenarioAccess.Data.Road.Interfaces.ShapeObjectTypes.Line);
          return true;
        case ShapeTypes.Trajectory:
          ((ScenarioManagement.ScenarioAccess.Data.Road.RoadNetworkElement) this.EncapsulatedObject).CreateShape().ChangeShapeObjectType(ScenarioManagement.ScenarioAccess.Data.Road.Interfaces.ShapeObjectTypes.Trajectory);
          return true;
        // An unlisted shape type returns false before any shape is created, so the road stays
        // unchanged.
        default:
          return false;
      }
    }

    /// <summary>
    /// Junction shapes are accepted as well, since only their data object is handed to the road.
    /// </summary>
    public bool AddRoadShape(VMJunctionShape shape) => ((ScenarioManagement.ScenarioAccess.Data.Road.RoadNetworkElement) this.EncapsulatedObject).AddShape((ScenarioManagement.ScenarioAccess.Data.Road.Interfaces.IShape) shape.EncapsulatedObject) != null;

    /// <summary>
    /// Same as the junction overload, for a road shape wrapper.
    /// </summary>
    public bool AddRoadShape(VMRoadShape shape) => ((ScenarioManagement.ScenarioAccess.Data.Road.RoadNetworkElement) this.EncapsulatedObject).AddShape((ScenarioManagement.ScenarioAccess.Data.Road.Interfaces.IShape) shape.EncapsulatedObject) != null;

    /// <summary>
    /// Forwards to the road; RoadClosed reflects the outcome.
    /// </summary>
    public void CloseRoad() => this.EncapsulatedObject.CloseRoad();

    /// <summary>
    /// With isStart the length is cut from the start; otherwise length is a distance from the start
    /// that is kept, and the rest is cut from the end.
    /// </summary>
    public void TrimRoad(double length, bool isStart)
    {
      // Example: on a 100 m road, length 70 with isStart removes the first 70 m, while without
      // isStart it calls RemoveLengthFromEnd(30) and keeps the first 70 m.
      if (isStart)
        this.EncapsulatedObject.RemoveLengthFromStart(length);
      else
        this.EncapsulatedObject.RemoveLengthFromEnd(this.Length - length);
    }

    /// <summary>
    /// Projects the point onto the reference line, passing buffer through, and trims at the
    /// resulting distance.
    /// </summary>
    public void TrimRoad(VMSplineVector position, bool isStart, int buffer)
    {
      double position1 = this.EncapsulatedObject.CalculateLengthOnReferenceLine((ScenarioManagement.ScenarioAccess.Data.Road.Interfaces.ISplineVector) position.EncapsulatedObject, buffer);
      // A negative distance means no usable position on the line, and the road is left untouched.
      if (position1 < 0.0)
        return;
      this.TrimRoad(position1, isStart);
    }

    /// <summary>
    /// Forwards to the road; Deserialize calls this after building the wrapper.
    /// </summary>
    public void ResetIDsAndLaneLinks() => ((ScenarioManagement.ScenarioAccess.Data.Road.RoadNetworkElement) this.EncapsulatedObject).ResetIDsAndLaneLinks();

    /// <summary>
    /// Forwards to the road with the absolute point and a starting s of 0 by default.
    /// </summary>
    public double CalculateRelativeCoordinate(ScenarioManagement.ScenarioAccess.Data.Road.Point absolutePosition, double s = 0.0) => this.EncapsulatedObject.CalculateRelativeCoordinate((IPoint) absolutePosition, s);

    /// <summary>
    /// Disposes the handlers, then Position after unhooking it, then every child wrapper, clearing
    /// each collection, and finally removes the road subscriptions before the base class runs; each
    /// step is guarded against null.
    /// </summary>
    public override void Dispose()
    {
      this.HeightHandler?.Dispose();
      this.LaneSectionHandler?.Dispose();
      this.LateralSlopeHandler?.Dispose();
      this.SceneryHandler?.Dispose();
      this.SegmentHandler?.Dispose();
      this.SurfaceHandler?.Dispose();
      if (this.Position != null)
      {
        // Unhooked before disposing so the disposal cannot forward a change through
        // Position_PropertyChanged.
        this.Position.PropertyChanged -= new PropertyChangedEventHandler(this.Position_PropertyChanged);
        this.Position.Dispose();
      }
      this.RoadEndParameter?.Dispose();
      this.SurfaceCondition?.Dispose();
      // Each child wrapper is disposed before its list is cleared, since clearing alone would not
      // dispose them.
      if (this.ConnectionPoints != null)
      {
        foreach (VMConnectionPoint connectionPoint in this.ConnectionPoints)
          connectionPoint.Dispose();
        this.ConnectionPoints.Clear();
      }
      if (this.PositionMarkers != null)
      {
        foreach (VMRoadPositionMarker positionMarker in this.PositionMarkers)
          positionMarker.Dispose();
        this.PositionMarkers.Clear();
      }
      if (this.Shapes != null)
      {
        foreach (VMRoadShape shape in this.Shapes)
          shape.Dispose();
        this.Shapes.Clear();
      }
      if (this.TrafficObjects != null)
      {
        foreach (VMRoadObject trafficObject in this.TrafficObjects)
          trafficObject.Dispose();
        this.TrafficObjects.Clear();
      }
      // Removes the six road subscriptions made in the constructor; together with the Position one
      // above, this matches every subscription made there.
      if (this.EncapsulatedObject != null)
      {
        ((ScenarioManagement.ScenarioAccess.Data.Road.PropertyReferenceContainer) this.EncapsulatedObject).ShowPropertyReferenceEvent -= new ShowPropertyReferenceHandler(this.EncapsulatedObject_ShowPropertyReferenceEvent);
        ((object) ((ScenarioManagement.ScenarioAccess.Data.Road.RoadNetworkElement) this.EncapsulatedObject).ReadOnlyObjectList as ScenarioManagement.ScenarioAccess.Data.Road.Interfaces.ReadOnlyObservableCollectionWithPublicEvents<ScenarioManagement.ScenarioAccess.Data.Road.Interfaces.IEnvironmentObject>).CollectionChangedEvent -= new NotifyCollectionChangedEventHandler(this.RoadObjects_CollectionChangedEvent);
        ((object) ((ScenarioManagement.ScenarioAccess.Data.Road.RoadNetworkElement) this.EncapsulatedObject).ReadOnlyPositionMarkers as ScenarioManagement.ScenarioAccess.Data.Road.Interfaces.ReadOnlyObservableCollectionWithPublicEvents<ScenarioManagement.ScenarioAccess.Data.Road.Interfaces.IPositionMarker>).CollectionChangedEvent -= new NotifyCollectionChangedEventHandler(this.PositionMarkers_CollectionChangedEvent);
        ((object) ((ScenarioManagement.ScenarioAccess.Data.Road.RoadNetworkElement) this.EncapsulatedObject).ReadOnlyShapeList as ScenarioManagement.ScenarioAccess.Data.Road.Interfaces.ReadOnlyObservableCollectionWithPublicEvents<ScenarioManagement.ScenarioAccess.Data.Road.Interfaces.IShape>).CollectionChangedEvent -= new NotifyCollectionChangedEventHandler(this.RoadShapes_CollectionChangedEvent);
        ((ScenarioManagement.ScenarioAccess.Data.Road.RoadNetworkElement) this.EncapsulatedObject).AllOperationsFinishedHandler -= new EventHandler(this.EncapsulatedObject_AllOperationsFinishedHandler);
        ((ScenarioManagement.ScenarioAccess.Data.Road.Element) this.EncapsulatedObject).PropertyChanged -= new PropertyChangedEventHandler(this.EncapsulatedObject_PropertyChanged);
      }
      // The base class is disposed last, after this class has released everything it owns.
      base.Dispose();
    }

    /// <summary>
    /// Passes on the road's own sender rather than this view model.
    /// </summary>
    private void EncapsulatedObject_AllOperationsFinishedHandler(object sender, EventArgs e)
    {
      UserInterfaceUpdate?.Invoke(sender, e);
    }

    /// <summary>
    /// Re-raises road property changes under the same name so grid rows bound to this wrapper
    /// refresh; IsModified is not re-raised.
    /// </summary>
    private void EncapsulatedObject_PropertyChanged(object sender, PropertyChangedEventArgs e)
    {
      if (!e.PropertyName.Equals("IsModified"))
        this.FirePropertyChangedEvent(e.PropertyName);
      // The three lane-index strings are computed from the lanes, so a change of either lane count
      // refreshes all three.
      if (e.PropertyName.Equals("DirectLanes") || e.PropertyName.Equals("OncomingLanes"))
      {
        this.FirePropertyChangedEvent("DirectLaneIndices");
        this.FirePropertyChangedEvent("UnspecifiedLaneIndices");
        this.FirePropertyChangedEvent("OncomingLaneIndices");
      }
      // ID is derived from Name, so a rename also raises a change for ID.
      if (!e.PropertyName.Equals("Name"))
        return;
      this.FirePropertyChangedEvent("ID");
    }

    /// <summary>
    /// Turns a property reference raised by the road into the view model that should be shown for
    /// it.
    /// </summary>
    private void EncapsulatedObject_ShowPropertyReferenceEvent(
      ScenarioManagement.ScenarioAccess.Data.AliasSupport.Interfaces.IPropertyReference sender,
      ref List<ScenarioManagement.ScenarioAccess.Data.Road.Interfaces.IPropertyReferenceContainer> callerList)
    {
      // Only RoadDataPropertyReference senders are handled; any other kind is ignored.
      if (!(sender is RoadDataPropertyReference))
        return;
      // Falls back to this road when no owner or caller in the chain has a matching view model.
      VMBase viewmodelForRoad = this.ShowPropertyReferenceForRoad((sender as RoadDataPropertyReference).Owner, ref callerList) ?? (VMBase) this;
      this.ShowPropertyReference?.Invoke((object) viewmodelForRoad, new RoadNetworkShowPropertyReferenceEventArgs(viewmodelForRoad, (VMRoadNetworkElement) this));
    }

    /// <summary>
    /// Finds the view model for the owner of a reference, trying each known data type in turn; the
    /// checks are separate ifs, so a later match replaces an earlier one.
    /// </summary>
    private VMBase ShowPropertyReferenceForRoad(
      ScenarioManagement.ScenarioAccess.Data.Road.PropertyReferenceContainer owner,
      ref List<ScenarioManagement.ScenarioAccess.Data.Road.Interfaces.IPropertyReferenceContainer> callerList)
    {
      // Returns null without a search when either input is null.
      if (owner == null || callerList == null)
        return (VMBase) null;
      VMBase viewmodelForDataObject = (VMBase) null;
      if (owner is ScenarioManagement.ScenarioAccess.Data.Road.Road)
        viewmodelForDataObject = (VMBase) this;
      // Segments, lane sections, lanes, lines, environment sections, maps, heights and slopes are
      // looked up through their handler.
      if (owner is ScenarioManagement.ScenarioAccess.Data.Road.Segment)
        viewmodelForDataObject = (VMBase) this.SegmentHandler.GetViewModelForDataObject(owner as ScenarioManagement.ScenarioAccess.Data.Road.Segment);
      if (owner is ScenarioManagement.ScenarioAccess.Data.Road.LaneSection)
        viewmodelForDataObject = (VMBase) this.LaneSectionHandler.GetViewModelForDataObject(owner as ScenarioManagement.ScenarioAccess.Data.Road.LaneSection);
      if (owner is ScenarioManagement.ScenarioAccess.Data.Road.BasicLane)
        viewmodelForDataObject = (VMBase) this.LaneSectionHandler.GetLaneViewModelForDataObject(owner as ScenarioManagement.ScenarioAccess.Data.Road.BasicLane);
      if (owner is ScenarioManagement.ScenarioAccess.Data.Road.BasicLine)
        viewmodelForDataObject = (VMBase) this.LaneSectionHandler.GetLaneViewModelForDataObject(owner as ScenarioManagement.ScenarioAccess.Data.Road.BasicLine);
      if (owner is ScenarioManagement.ScenarioAccess.Data.Road.EnvironmentSection)
        viewmodelForDataObject = (VMBase) this.SceneryHandler.GetViewModelForDataObject(owner as ScenarioManagement.ScenarioAccess.Data.Road.EnvironmentSection);
      // An environment item resolves to the scenery that lists it, found by reference comparison;
      // both loops stop at the first hit.
      if (owner is ScenarioManagement.ScenarioAccess.Data.Road.ESBaseItem)
      {
        foreach (VMScenery vmScenery in this.SceneryHandler.Sceneries)
        {
          if (vmScenery?.EncapsulatedObject?.ReadOnlyESItems != null)
          {
            foreach (ScenarioManagement.ScenarioAccess.Data.Road.Interfaces.IESBaseItem readOnlyEsItem in vmScenery.EncapsulatedObject.ReadOnlyESItems)
            {
              ScenarioManagement.ScenarioAccess.Data.Road.ESBaseItem esBaseItem = (ScenarioManagement.ScenarioAccess.Data.Road.ESBaseItem) readOnlyEsItem;
              if (owner == esBaseItem)
              {
                viewmodelForDataObject = (VMBase) vmScenery;
                break;
              }
            }
          }
          if (viewmodelForDataObject != null)
            break;
        }
      }
      if (owner is ScenarioManagement.ScenarioAccess.Data.Road.Map<ScenarioManagement.ScenarioAccess.Data.Road.RoadMapPoint>)
        viewmodelForDataObject = (VMBase) this.SurfaceHandler.GetViewModelForDataObject(owner as ScenarioManagement.ScenarioAccess.Data.Road.Map<ScenarioManagement.ScenarioAccess.Data.Road.RoadMapPoint>);
      // Markers, objects and shapes are matched by reference against their wrapper's data object.
      if (owner is ScenarioManagement.ScenarioAccess.Data.Road.PositionMarker)
      {
        foreach (VMRoadPositionMarker positionMarker in this.PositionMarkers)
        {
          if (positionMarker.EncapsulatedObject == owner)
          {
            viewmodelForDataObject = (VMBase) positionMarker;
            break;
          }
        }
      }
      if (owner is ScenarioManagement.ScenarioAccess.Data.Road.RoadObject)
      {
        foreach (VMRoadObject trafficObject in this.TrafficObjects)
        {
          if (trafficObject.EncapsulatedObject == owner)
          {
            viewmodelForDataObject = (VMBase) trafficObject;
            break;
          }
        }
      }
      if (owner is ScenarioManagement.ScenarioAccess.Data.Road.Shape)
      {
        // Iterates as VMBase and casts each entry back to VMRoadShape to reach its data object.
        foreach (VMBase shape in this.Shapes)
        {
          if ((shape as VMRoadShape).EncapsulatedObject == owner)
          {
            viewmodelForDataObject = shape;
            break;
          }
        }
      }
      // A node resolves to the shape that contains it, not to a node view model.
      if (owner is ScenarioManagement.ScenarioAccess.Data.Road.Node)
      {
        foreach (VMRoadShape shape in this.Shapes)
        {
          foreach (VMRoadNode node in shape.Nodes)
          {
            if (node.EncapsulatedObject == owner)
            {
              viewmodelForDataObject = (VMBase) shape;
              break;
            }
          }
          if (viewmodelForDataObject != null)
            break;
        }
      }
      if (owner is ScenarioManagement.ScenarioAccess.Data.Road.Height)
        viewmodelForDataObject = (VMBase) this.HeightHandler.GetViewModelForDataObject(owner as ScenarioManagement.ScenarioAccess.Data.Road.Height);
      if (owner is ScenarioManagement.ScenarioAccess.Data.Road.LateralSlope)
        viewmodelForDataObject = (VMBase) this.LateralSlopeHandler.GetViewModelForDataObject(owner as ScenarioManagement.ScenarioAccess.Data.Road.LateralSlope);
      // A surface resolves to the road itself, since SurfaceCondition is a property of this view
      // model.
      if (owner is ScenarioManagement.ScenarioAccess.Data.Road.Surface)
        viewmodelForDataObject = (VMBase) this;
      // When nothing matched, retries with the first caller as owner and a copy of the list
      // without it, so the caller's own list is not changed.
      if (viewmodelForDataObject == null && callerList.Count >= 1)
      {
        // Example: owner X unmatched with callers [A, B] retries A with [B], then B with []; if B
        // is also unmatched the count is 0 and null comes back.
        ScenarioManagement.ScenarioAccess.Data.Road.PropertyReferenceContainer owner1 = callerList.First<ScenarioManagement.ScenarioAccess.Data.Road.Interfaces.IPropertyReferenceContainer>() as ScenarioManagement.ScenarioAccess.Data.Road.PropertyReferenceContainer;
        List<ScenarioManagement.ScenarioAccess.Data.Road.Interfaces.IPropertyReferenceContainer> callerList1 = new List<ScenarioManagement.ScenarioAccess.Data.Road.Interfaces.IPropertyReferenceContainer>((IEnumerable<ScenarioManagement.ScenarioAccess.Data.Road.Interfaces.IPropertyReferenceContainer>) callerList);
        callerList1.RemoveAt(0);
        viewmodelForDataObject = this.ShowPropertyReferenceForRoad(owner1, ref callerList1);
      }
      return viewmodelForDataObject;
    }

    /// <summary>
    /// Mirrors changes of the road's marker list into PositionMarkers by action.
    /// </summary>
    private void PositionMarkers_CollectionChangedEvent(
      object sender,
      NotifyCollectionChangedEventArgs e)
    {
      switch (e.Action)
      {
        // New markers are wrapped and inserted at the data list's starting index, which relies on
        // the two lists sharing indices.
        case NotifyCollectionChangedAction.Add:
          if (e.NewItems.Count <= 0)
            break;
          foreach (ScenarioManagement.ScenarioAccess.Data.Road.RoadPositionMarker newItem in e.NewItems)
          {
            VMRoadPositionMarker roadPositionMarker = new VMRoadPositionMarker(newItem);
            this.PositionMarkers.Insert(e.NewStartingIndex, roadPositionMarker);
          }
          break;
        // A move is replayed with the same two indices.
        case NotifyCollectionChangedAction.Move:
          this.PositionMarkers.Move(e.OldStartingIndex, e.NewStartingIndex);
          break;
        // Each removed marker's wrapper is found by reference, disposed and taken out; a marker
        // without a wrapper is skipped.
        case NotifyCollectionChangedAction.Remove:
          if (e.OldItems.Count <= 0)
            break;
          foreach (ScenarioManagement.ScenarioAccess.Data.Road.RoadPositionMarker oldItem in e.OldItems)
          {
            VMRoadPositionMarker positionMarker = (VMRoadPositionMarker) null;
            foreach (VMRoadPositionMarker positionMarker1 in this.PositionMarkers)
            {
              if (positionMarker1.EncapsulatedObject == oldItem)
              {
                positionMarker = positionMarker1;
                break;
              }
            }
            if (positionMarker != null)
            {
              positionMarker.Dispose();
              this.PositionMarkers.Remove(positionMarker);
            }
          }
          break;
        // A reset disposes all wrappers before clearing the list.
        case NotifyCollectionChangedAction.Reset:
          foreach (VMRoadPositionMarker positionMarker in this.PositionMarkers)
            positionMarker.Dispose();
          this.PositionMarkers.Clear();
          break;
      }
    }

    /// <summary>
    /// Prefixes each name, so a change of X is raised as "Position.X", then raises the
    /// object-changed event as well.
    /// </summary>
    private void Position_PropertyChanged(object sender, PropertyChangedEventArgs e)
    {
      this.FirePropertyChangedEvent("Position." + e.PropertyName);
      this.FireObjectChangedEvent();
    }

    /// <summary>
    /// Returns an array of the same length as the road's result, each point wrapped as a
    /// VMSplineVector with the flag set to true.
    /// </summary>
    public VMSplineVector[] ReferenceLineCoordinatesInRange(double startS, double endS)
    {
      ISplineVector[] coordinatesInRange = this.EncapsulatedObject.ReferencelineCoordinatesInRange(startS, endS);
      VMSplineVector[] splineVectorArray = new VMSplineVector[coordinatesInRange.Length];
      for (int index = 0; index < coordinatesInRange.Length; ++index)
        splineVectorArray[index] = new VMSplineVector((object) coordinatesInRange[index] as ScenarioManagement.ScenarioAccess.Data.Road.SplineVector, true);
      return splineVectorArray;
    }

    /// <summary>
    /// Only deletes on the road; the wrapper is disposed and removed by
    /// PositionMarkers_CollectionChangedEvent.
    /// </summary>
    public override void RemovePositionMarker(VMPositionMarker value) => ((ScenarioManagement.ScenarioAccess.Data.Road.RoadNetworkElement) this.EncapsulatedObject).DeletePositionMarker((ScenarioManagement.ScenarioAccess.Data.Road.Interfaces.IPositionMarker) value.EncapsulatedObject);

    /// <summary>
    /// Only deletes on the road; RoadObjects_CollectionChangedEvent disposes and removes the
    /// wrapper.
    /// </summary>
    public void RemoveRoadObject(VMRoadObject value) => ((ScenarioManagement.ScenarioAccess.Data.Road.RoadNetworkElement) this.EncapsulatedObject).DeleteEnvironmentObject((ScenarioManagement.ScenarioAccess.Data.Road.Interfaces.IEnvironmentObject) value.EncapsulatedObject);

    /// <summary>
    /// Only deletes on the road; RoadShapes_CollectionChangedEvent disposes and removes the
    /// wrapper.
    /// </summary>
    public void RemoveRoadShape(VMRoadShape value) => ((ScenarioManagement.ScenarioAccess.Data.Road.RoadNetworkElement) this.EncapsulatedObject).DeleteShape((ScenarioManagement.ScenarioAccess.Data.Road.Interfaces.IShape) value.EncapsulatedObject);

    /// <summary>
    /// Same pattern as the marker handler, applied to road objects and TrafficObjects.
    /// </summary>
    private void RoadObjects_CollectionChangedEvent(
      object sender,
      NotifyCollectionChangedEventArgs e)
    {
      switch (e.Action)
      {
        case NotifyCollectionChangedAction.Add:
          if (e.NewItems.Count <= 0)
            break;
          foreach (ScenarioManagement.ScenarioAccess.Data.Road.RoadObject newItem in e.NewItems)
          {
            VMRoadObject vmRoadObject = new VMRoadObject(newItem);
            this.TrafficObjects.Insert(e.NewStartingIndex, vmRoadObject);
          }
          break;
        case NotifyCollectionChangedAction.Move:
          this.TrafficObjects.Move(e.OldStartingIndex, e.NewStartingIndex);
          break;
        case NotifyCollectionChangedAction.Remove:
          if (e.OldItems.Count <= 0)
            break;
          // Each removed object's wrapper is found by reference, disposed and taken out of
          // TrafficObjects.
          foreach (ScenarioManagement.ScenarioAccess.Data.Road.RoadObject oldItem in e.OldItems)
          {
            VMRoadObject vmRoadObject1 = (VMRoadObject) null;
            foreach (VMRoadObject vmRoadObject2 in this.TrafficObjects)
            {
              if (vmRoadObject2.EncapsulatedObject == oldItem)
              {
                vmRoadObject1 = vmRoadObject2;
                break;
              }
            }
            if (vmRoadObject1 != null)
            {
              vmRoadObject1.Dispose();
              this.TrafficObjects.Remove(vmRoadObject1);
            }
          }
          break;
        // A reset disposes every object wrapper before clearing.
        case NotifyCollectionChangedAction.Reset:
          foreach (VMRoadObject trafficObject in this.TrafficObjects)
            trafficObject.Dispose();
          this.TrafficObjects.Clear();
          break;
      }
    }

    /// <summary>
    /// Same pattern as the marker handler, applied to road shapes and Shapes.
    /// </summary>
    private void RoadShapes_CollectionChangedEvent(
      object sender,
      NotifyCollectionChangedEventArgs e)
    {
      switch (e.Action)
      {
        case NotifyCollectionChangedAction.Add:
          if (e.NewItems.Count <= 0)
            break;
          foreach (ScenarioManagement.ScenarioAccess.Data.Road.RoadShape newItem in e.NewItems)
          {
            VMRoadShape vmRoadShape = new VMRoadShape(newItem);
            this.Shapes.Insert(e.NewStartingIndex, vmRoadShape);
          }
          break;
        case NotifyCollectionChangedAction.Move:
          this.Shapes.Move(e.OldStartingIndex, e.NewStartingIndex);
          break;
        case NotifyCollectionChangedAction.Remove:
          if (e.OldItems.Count <= 0)
            break;
          // Each removed shape's wrapper is found by reference, disposed and taken out of Shapes.
          foreach (ScenarioManagement.ScenarioAccess.Data.Road.RoadShape oldItem in e.OldItems)
          {
            VMRoadShape roadShape = (VMRoadShape) null;
            foreach (VMRoadShape shape in this.Shapes)
            {
              if (shape.EncapsulatedObject == oldItem)
              {
                roadShape = shape;
                break;
              }
            }
            if (roadShape != null)
            {
              roadShape.Dispose();
              this.Shapes.Remove(roadShape);
            }
          }
          break;
        // A reset disposes every shape wrapper before clearing.
        case NotifyCollectionChangedAction.Reset:
          foreach (VMRoadShape shape in this.Shapes)
            shape.Dispose();
          this.Shapes.Clear();
          break;
      }
    }

    /// <summary>
    /// Builds the grid text for one driving direction: distinct lane indices from all lane
    /// sections, plus 0 for the center lane, sorted ascending and joined with ", ", or "-" when
    /// there are none.
    /// </summary>
    private string GetLaneIndices(ScenarioManagement.ScenarioAccess.Data.Road.Interfaces.DrivingDirectionTypes drivingDirection)
    {
      string empty = string.Empty;
      // Skips sections whose InternalFlags is exactly CreateLaneWithoutItemIndex; Distinct removes
      // an index that appears in several sections, e.g. right lanes 2 and 1 in one section and 1
      // in another give [2, 1].
      List<int> list = this.EncapsulatedObject.LaneSections.Where<ScenarioManagement.ScenarioAccess.Data.Road.LaneSection>((Func<ScenarioManagement.ScenarioAccess.Data.Road.LaneSection, bool>) (section => section.InternalFlags != ScenarioManagement.ScenarioAccess.Data.Road.Interfaces.AdditionalFlags.CreateLaneWithoutItemIndex)).SelectMany<ScenarioManagement.ScenarioAccess.Data.Road.LaneSection, int>((Func<ScenarioManagement.ScenarioAccess.Data.Road.LaneSection, IEnumerable<int>>) (section => (IEnumerable<int>) section.Lanes.Where<ScenarioManagement.ScenarioAccess.Data.Road.Lane>((Func<ScenarioManagement.ScenarioAccess.Data.Road.Lane, bool>) (lane => ((ScenarioManagement.ScenarioAccess.Data.Road.BasicLane) lane).DrivingDirection.Equals((object) drivingDirection))).Select<ScenarioManagement.ScenarioAccess.Data.Road.Lane, int>((Func<ScenarioManagement.ScenarioAccess.Data.Road.Lane, int>) (lane => ((ScenarioManagement.ScenarioAccess.Data.Road.BasicLane) lane).LaneIndex)).ToList<int>())).Distinct<int>().ToList<int>();
      // Only the center lane of the section with the most lanes decides whether 0 is added; First
      // needs at least one lane section.
      if (((ScenarioManagement.ScenarioAccess.Data.Road.Interfaces.IBasicLane) this.EncapsulatedObject.LaneSections.OrderByDescending<ScenarioManagement.ScenarioAccess.Data.Road.LaneSection, int>((Func<ScenarioManagement.ScenarioAccess.Data.Road.LaneSection, int>) (x => ((ScenarioManagement.ScenarioAccess.Data.Road.Interfaces.IItemHandler<int, ScenarioManagement.ScenarioAccess.Data.Road.Lane>) x.Lanes).Count)).First<ScenarioManagement.ScenarioAccess.Data.Road.LaneSection>().CenterLane).DrivingDirection.Equals((object) drivingDirection))
        list.Add(0);
      // The first number goes in bare and every later one after ", ", so [2, 1] becomes "1, 2".
      foreach (int num in list.OrderBy<int, int>((Func<int, int>) (index => index)))
        empty = !string.IsNullOrWhiteSpace(empty) ? empty + ", " + num.ToString() : empty + num.ToString();
      // An empty result is shown as "-" so the grid row is never blank.
      if (empty.Equals(string.Empty))
        empty = "-";
      return empty;
    }
  }
}

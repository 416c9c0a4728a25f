/*
 * Wraps a scenario Junction as an editable view model. It mirrors the junction's connection
 * points, traffic objects, position markers and shapes in observable collections and keeps the
 * object, marker and shape mirrors current through the data collections' change events. For each
 * junction connection point it tracks the road connection point on the other side and that point's
 * lane section, and listens to lane, width and lane-link changes there. Any such change rebuilds
 * LaneLinks from scratch: each link becomes a two-node JunctionShape from one lane centre to
 * another. Dispose removes the subscriptions, and IDXDataErrorInfo marks the junction critical
 * while its paths are inconsistent.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.IO;
using System.Linq;
using torneTec.QuaraRia.RoadGenerator.GUI.Road;
using torneTec.QuaraRia.RoadGenerator.GUI.RoadNetwork;
using torneTec.QuaraRia.RoadGenerator.GUI.XGrid;
using torneTec.ScenarioManagement.ScenarioAccess.Data.AliasSupport.Interfaces;
using torneTec.ScenarioManagement.ScenarioAccess.Data.Core.FactoryManager;
using torneTec.ScenarioManagement.ScenarioAccess.Data.Core.Utils.Interfaces;
using torneTec.ScenarioManagement.ScenarioAccess.Data.Road;
using torneTec.ScenarioManagement.ScenarioAccess.Data.Road.Interfaces;
using torneTec.Visualization;
using torneTec.Visualization.PropertyGrid;
using torneTec.Visualization.PropertyGrid.ContextMenu;
using DevExpress.XtraEditors.DXErrorProvider;

namespace torneTec.QuaraRia.RoadGenerator.GUI.Junction
{
    using Junction = torneTec.ScenarioManagement.ScenarioAccess.Data.Road.Junction;

    /// <summary>
    ///   Represents a VM Junction.
    /// </summary>
    [Serializable]
    public class VMJunction : VMRoadNetworkElement, IDXDataErrorInfo
    {
        /// <summary>
        /// Occurs when [user interface update].
        /// </summary>
        [field: NonSerialized]
        public event EventHandler UserInterfaceUpdate;

        /// <summary>
        /// Occurs when [show property reference].
        /// </summary>
        [field: NonSerialized]
        public event EventHandler<RoadNetworkShowPropertyReferenceEventArgs> ShowPropertyReference;

        /// <summary>
        /// Each read asks the factory manager for a fresh serializer through Create. Nothing is
        /// cached, so Serialize and Deserialize each get their own instance.
        /// </summary>
        private static IXmlDataContractSerializer SerializeHelper
        {
            get
            {
                return FactoryManager.Instance.GetFactory<IXmlDataContractSerializerFactory>().Create();
            }
        }

        /// <summary>
        /// Maps each subscribed junction connection point to the road connection point it was
        /// connected to at subscription time. Unsubscribing then detaches from that stored object
        /// even after CounterPart has moved on. Only points whose counterpart is an
        /// IRoadConnectionPoint get an entry.
        /// </summary>
        private Dictionary<IJunctionConnectionPointExtended, IRoadConnectionPoint> counterParts;
        /// <summary>
        /// Maps each tracked road connection point to the lane section whose lanes were subscribed.
        /// When the road point switches sections, the old section's lanes can still be found and
        /// detached.
        /// </summary>
        private Dictionary<IRoadConnectionPoint, ILaneSection> counterPartsLaneSection;

        /// <summary>
        ///   Gets the lane links.
        /// </summary>
        [Browsable(false)]
        public ObservableCollection<VMLaneLink> LaneLinks { get; } = new ObservableCollection<VMLaneLink>();

        /// <summary>
        /// Initializes a new instance of the <see cref="VMJunction"/> class.
        /// </summary>
        /// <param name="junction">The junction.</param>
        public VMJunction(Junction junction)
            : base(junction)
        {
            // Set before anything else, because every following step reads the data object through
            // this property.
            EncapsulatedObject = junction;
            EncapsulatedObject.AllOperationsFinishedHandler += EncapsulatedObject_AllOperationsFinishedHandler;
            EncapsulatedObject.PropertyChanged += EncapsulatedObject_PropertyChanged;
            SurfaceCondition = new VMSurfaceCondition(EncapsulatedObject.SurfaceCondition as Surface);
            SurfaceHandler = new VMJunctionSurfaceHandler(junction.Maps);
            Position = new VMJunctionPosition(junction.ReferencePoint as JunctionPosition);
            Orientation = new VMJunctionReferencePoint(junction);
            TrafficLightController = new VMJunctionTrafficLightController(junction.TrafficLightController);
            JunctionConnectionPoints = new ObservableCollection<VMJunctionConnectionPoint>();

            counterParts = new Dictionary<IJunctionConnectionPointExtended, IRoadConnectionPoint>();
            counterPartsLaneSection = new Dictionary<IRoadConnectionPoint, ILaneSection>();

            // Reuses a wrapper already attached to the data point and repoints its Owner here;
            // otherwise creates a new one. Either way there is one view model per data connection
            // point in JunctionConnectionPoints.
            foreach (JunctionConnectionPoint junctionConnectionPoint in EncapsulatedObject.JunctionConnectionPoints)
            {
                if (junctionConnectionPoint.Wrapper == null)
                {
                    VMJunctionConnectionPoint vmJunctionConnection = new VMJunctionConnectionPoint(junctionConnectionPoint, this);
                    JunctionConnectionPoints.Add(vmJunctionConnection);
                }
                else
                {
                    (junctionConnectionPoint.Wrapper as VMJunctionConnectionPoint).Owner = this;
                    JunctionConnectionPoints.Add(junctionConnectionPoint.Wrapper as VMJunctionConnectionPoint);
                }

                // Passes false so no lane-link rebuild runs per point while
                // JunctionConnectionPoints is still incomplete. The single rebuild at the end of
                // the constructor covers them all.
                SubscribeConnectionPointEvents(junctionConnectionPoint, false);
            }

            // Later data-side additions and removals reach
            // JunctionConnectionPointsOnCollectionChanged. That handler only manages event
            // subscriptions; wrappers are added and removed by AddConnectionPoint,
            // CopyConnectionPoint and RemoveConnectionPoint.
            EncapsulatedObject.JunctionConnectionPoints.CollectionChangedEvent += JunctionConnectionPointsOnCollectionChanged;

            TrafficObjects = new ObservableCollection<VMJunctionObject>();

            // Each mirror loop casts its elements to the concrete data type. An element of another
            // type would throw InvalidCastException here.
            foreach (JunctionObject junctionObject in EncapsulatedObject.ReadOnlyObjectList)
            {
                TrafficObjects.Add(new VMJunctionObject(junctionObject));
            }
            PositionMarkers = new ObservableCollection<VMJunctionPositionMarker>();

            foreach (JunctionPositionMarker jPositionMarker in EncapsulatedObject.ReadOnlyPositionMarkers)
            {
                PositionMarkers.Add(new VMJunctionPositionMarker(jPositionMarker));
            }
            Shapes = new ObservableCollection<VMJunctionShape>();
            foreach (JunctionShape junctionShape in EncapsulatedObject.ReadOnlyShapeList)
            {
                Shapes.Add(new VMJunctionShape(junctionShape));
            }

            (EncapsulatedObject.ReadOnlyObjectList as ReadOnlyObservableCollectionWithPublicEvents<IEnvironmentObject>).CollectionChangedEvent += EncapsulatedObject_Objects_CollectionChangedEvent;
            (EncapsulatedObject.ReadOnlyPositionMarkers as ReadOnlyObservableCollectionWithPublicEvents<IPositionMarker>).CollectionChangedEvent += EncapsulatedObject_PositionMarkers_CollectionChangedEvent;
            (EncapsulatedObject.ReadOnlyShapeList as ReadOnlyObservableCollectionWithPublicEvents<IShape>).CollectionChangedEvent += EncapsulatedObject_Shapes_CollectionChangedEvent;
            // Position changes reach listeners as "Position." plus the inner property name,
            // together with an object-changed event; see Position_PropertyChanged.
            Position.PropertyChanged += Position_PropertyChanged;

            EncapsulatedObject.ShowPropertyReferenceEvent += EncapsulatedObject_ShowPropertyReferenceEvent;

            // Runs once for the initial description. The Description setter repeats the call on
            // every change.
            UpdateOpenDriveUserDataFromDescription();

            // Must come last, because it walks JunctionConnectionPoints and their counterparts,
            // and both are only complete after the loops above.
            CreateVMLaneLinks();
        }

        #region RoadNetworkElement Members

        /// <summary>
        ///   Gets or sets move operation in progress.
        /// </summary>
        [Browsable(false)]
        public override bool IsMoveOrConnectionInProgress
        {
            // The view-model name covers moves as well, but it reads and writes only the data
            // object's IsConnectionInProgress flag.
            get { return EncapsulatedObject.IsConnectionInProgress; }
            set { EncapsulatedObject.IsConnectionInProgress = value; }
        }

        #endregion

        #region Detailed Element Members

        /// <summary>
        ///   Gets or sets the author of the road network element.
        /// </summary>
        [SortOrder(94)]
        public override string Author
        {
            get { return EncapsulatedObject.Author; }
            set { EncapsulatedObject.Author = value; }
        }

        /// <summary>
        ///   Gets the creation date.
        /// </summary>
        [SortOrder(92)]
        [TypeConverter(typeof(DateTimeConverter))]
        public override DateTime CreationDate
        {
            get { return EncapsulatedObject.CreationDate; }
        }

        /// <summary>
        ///   Gets the junction consistency.
        /// </summary>
        /// <value>The junction consistency.</value>
        [LocalizedCategory("XGrid_JunctionCategory")]
        [LocalizedDescription("XGrid_JunctionConsistencyDescription")]
        [LocalizedDisplayName("XGrid_JunctionConsistency")]
        [HelpID(528482519)]
        public VMJunctionConsistency Consistency
        {
            // A new VMJunctionConsistency is built on every read. Its state is true exactly when
            // InvalidPath is empty, and going through InvalidPath wraps every invalid vector each
            // time.
            get { return new VMJunctionConsistency(InvalidPath.Count == 0); }
        }

        /// <summary>
        ///   Gets the orientation.
        /// </summary>
        /// <value>The orientation.</value>
        [LocalizedCategory("XGrid_JunctionCategory")]
        [LocalizedDescription("XGrid_JunctionOrientationDescription")]
        [LocalizedDisplayName("XGrid_JunctionOrientation")]
        [SortOrder(30)]
        [HelpID(528482826)]
        public VMJunctionReferencePoint Orientation { get; }

        /// <summary>
        ///   Gets or sets the connections.
        /// </summary>
        /// <value>The connections.</value>
        [ExtendedActionButton("XGrid_ConnectionAdaptPropertiesButton", typeof(Properties.Resources), ActionButtonType.ApplyReset)]
        [LocalizedCategory("XGrid_JunctionCategory")]
        [LocalizedDescription("XGrid_ConnectionsAdaptPropertiesDescription")]
        [LocalizedDisplayName("XGrid_ConnectionsAdaptProperties")]
        [SortOrder(20)]
        [HelpID(528482827)]
        public bool Connections
        {
            // Works as an action rather than a value: the getter always reports false, so the grid
            // never shows it as set.
            get { return false; }
            set
            {
                // The assigned value is ignored; any set, true or false, runs the explicit
                // adaption of the junction's properties.
                EncapsulatedObject.ExplicitAdaptJunctionProperties();
            }
        }

        /// <summary>
        ///   Gets or sets the automatic adaption.
        /// </summary>
        /// <value>The automatic adaption.</value>
        [LocalizedCategory("XGrid_JunctionCategory")]
        [LocalizedDescription("XGrid_AutomaticAdaptionDescription")]
        [LocalizedDisplayName("XGrid_AutomaticAdaption")]
        [SortOrder(15)]
        [HelpID(528482828)]
        public bool AutomaticAdaption
        {
            get { return EncapsulatedObject.AutomaticAdaption; }
            set { EncapsulatedObject.AutomaticAdaption = value; }
        }

        /// <summary>
        ///   Gets or sets description of object.
        /// </summary>
        [SortOrder(95)]
        public override string Description
        {
            get { return EncapsulatedObject.Description; }
            set
            {
                EncapsulatedObject.Description = value;
                // Re-derives the description-based user data after each change, so it never lags
                // behind the stored description.
                UpdateOpenDriveUserDataFromDescription();
            }
        }

        /// <summary>
        ///   Gets or sets the width of the lane.
        /// </summary>
        /// <value>The width of the lane.</value>
        [LocalizedCategory("XGrid_V2XCategory")]
        [LocalizedDescription("XGrid_JunctionLaneWidthDescription")]
        [LocalizedDisplayName("XGrid_JunctionLaneWidth")]
        [UnitAttribute("m")]
        [SortOrder(90)]
        [HelpID(503316506)]
        public double LaneWidth
        {
            get { return EncapsulatedObject.LaneWidth; }
            set { EncapsulatedObject.LaneWidth = value; }
        }

        /// <summary>
        ///   Gets the traffic lights.
        /// </summary>
        /// <value>The traffic lights.</value>
        [LocalizedCategory("XGrid_V2XCategory")]
        [SortOrder(80)]
        [HelpID(503316507)]
        public VMJunctionTrafficLightController TrafficLightController { get; }

        /// <summary>
        ///   Gets or sets v2X enabled.
        /// </summary>
        [LocalizedCategory("XGrid_V2XCategory")]
        [LocalizedDescription("XGrid_V2XEnabledDescription")]
        [LocalizedDisplayName("XGrid_V2XEnabled")]
        [SortOrder(100)]
        [HelpID(503316508)]
        public bool V2XEnabled
        {
            get { return EncapsulatedObject.V2XEnabled; }
            set { EncapsulatedObject.V2XEnabled = value; }
        }

        #endregion
        #region Junction Members

        /// <summary>
        ///   Gets the encapsulated object.
        /// </summary>
        /// <value>The encapsulated object.</value>
        [Browsable(false)]
        public Junction EncapsulatedObject { get; }

        /// <summary>
        ///   Gets ID.
        /// </summary>
        [SortOrder(98)]
        public override int ID
        {
            // ID comes from the name, which is why a "Name" change on the data object also raises
            // "ID" in EncapsulatedObject_PropertyChanged.
            get { return EncapsulatedObject.IDFromName; }
        }

        /// <summary>
        /// Builds a new snapshot on every read: one VMSplineVector array per invalid path, in data
        /// order. Example: two invalid paths with 3 and 5 vectors give a list of two arrays of
        /// length 3 and 5. No invalid paths give an empty list, which Consistency reads as
        /// consistent.
        /// </summary>
        [Browsable(false)]
        public List<VMSplineVector[]> InvalidPath
        {
            get
            {
                List<VMSplineVector[]> result = new List<VMSplineVector[]>();

                foreach (List<ISplineVector> spiral in EncapsulatedObject.InvalidPath)
                {
                    List<VMSplineVector> vectorList = new List<VMSplineVector>();

                    foreach (ISplineVector iVector in spiral)
                    {
                        vectorList.Add(new VMSplineVector(iVector as SplineVector, true));
                    }

                    result.Add(vectorList.ToArray());
                }

                return result;
            }
        }

        /// <summary>
        /// Gets a value indicating whether this <see cref="VMJunction"/> is removed.
        /// </summary>
        public override bool IsRemoved
        {
            get { return EncapsulatedObject.IsRemoved; }
        }

        /// <summary>
        ///   Gets the junction connection points.
        /// </summary>
        /// <value>The junctions connection points.</value>
        [Browsable(false)]
        public ObservableCollection<VMJunctionConnectionPoint> JunctionConnectionPoints { get; }

        /// <summary>
        ///   Gets or sets the name of the junction.
        /// </summary>
        [SortOrder(100)]
        public override string Name
        {
            get { return EncapsulatedObject.Name; }
            set { EncapsulatedObject.Name = value; }
        }

        /// <summary>
        ///   Gets the position.
        /// </summary>
        /// <value>The position.</value>
        [SortOrder(82)]
        public override IVMRoadNetworkElementPosition Position { get; }

        /// <summary>
        ///   Gets the position markers.
        /// </summary>
        [Browsable(false)]
        public ObservableCollection<VMJunctionPositionMarker> PositionMarkers { get; }

        /// <summary>
        ///   Gets the shapes.
        /// </summary>
        /// <value>The shapes.</value>
        [Browsable(false)]
        public ObservableCollection<VMJunctionShape> Shapes { get; }

        /// <summary>
        ///   Gets the surface condition.
        /// </summary>
        /// <value>The surface condition.</value>
        [SortOrder(80)]
        public override VMSurfaceCondition SurfaceCondition { get; }

        /// <summary>
        ///   Gets the surface handler.
        /// </summary>
        [Browsable(false)]
        public VMJunctionSurfaceHandler SurfaceHandler { get; }

        /// <summary>
        ///   Gets the traffic object.
        /// </summary>
        /// <value>The traffic object.</value>
        [Browsable(false)]
        public ObservableCollection<VMJunctionObject> TrafficObjects { get; }

        /// <summary>
        ///   Gets type of object.
        /// </summary>
        public override RoadNetworkElementTypes Type
        {
            // Constant, so code that switches on element type always treats this wrapper as a
            // junction.
            get { return RoadNetworkElementTypes.Junction; }
        }

        /// <summary>
        ///   Gets or sets the check.
        /// </summary>
        [Browsable(false)]
        public bool Check
        {
            // Reads the data object's invalid-path count directly, without building wrappers as
            // Consistency does.
            get { return EncapsulatedObject.InvalidPath.Count == 0; }
            // The assigned value is ignored; setting triggers a shape check. A resulting
            // "InvalidPath" notification is turned into "Consistency" by
            // EncapsulatedObject_PropertyChanged.
            set { EncapsulatedObject.CheckJunctionShape(); }
        }
        #endregion

        /// <summary>
        ///   Creates this instance.
        /// </summary>
        /// <returns>The created junction instance</returns>
        public static VMJunction Create()
        {
            // Creates a blank data junction and wraps it. The constructor does all wiring, so the
            // result is ready for use.
            Junction junction = new Junction();
            return new VMJunction(junction);
        }

        /// <summary>
        /// Deserializes the specified item.
        /// </summary>
        public static VMRoadNetworkElement Deserialize(MemoryStream item)
        {
            // The constructor wires events and builds lane links first; only then are IDs and lane
            // links reset on the data object.
            VMJunction junction = new VMJunction(SerializeHelper.Deserialize<Junction>(item));
            // Clears the IDs and lane links the junction carried when it was serialized.
            junction.ResetIDsAndLaneLinks();
            return junction;
        }

        /// <summary>
        /// Resets the ids and lane links.
        /// </summary>
        public void ResetIDsAndLaneLinks()
        {
            EncapsulatedObject.ResetIDsAndLaneLinks();
        }

        /// <summary>
        /// Serializes the specified item.
        /// </summary>
        public static MemoryStream Serialize(VMRoadNetworkElement item)
        {
            // Expects a VMJunction. Any other element makes the cast yield null, and reading
            // EncapsulatedObject on it throws.
            return SerializeHelper.Serialize((item as VMJunction).EncapsulatedObject);
        }

        /// <summary>
        ///   Adds the junction object.
        /// </summary>
        /// <param name="trafficObjectId">The traffic object identifier.</param>
        /// <param name="x">The x.</param>
        /// <param name="y">The y.</param>
        /// <returns>Success</returns>
        public bool AddJunctionObject(Guid trafficObjectId, double x = 0, double y = 0)
        {
            // Reports only whether the data junction created the object. The matching
            // VMJunctionObject is added to TrafficObjects by the objects collection-changed
            // handler, not here.
            return EncapsulatedObject.CreateEnvironmentObject(trafficObjectId, x, y) != null;
        }

        /// <summary>
        /// Same success rule as the overload above, but hands an existing data object to the
        /// junction instead of creating one from an identifier.
        /// </summary>
        public bool AddJunctionObject(VMJunctionObject junctionObject)
        {
            return EncapsulatedObject.AddEnvironmentObject(junctionObject.EncapsulatedObject) != null;
        }

        /// <summary>
        ///   Adds the junction shape.
        /// </summary>
        /// <param name="shapeType">Type of the shape.</param>
        /// <returns>Success</returns>
        public bool AddJunctionShape(ShapeTypes shapeType)
        {
            // Each of the four ShapeTypes values maps to the ShapeObjectTypes value of the same
            // name. The shape is created on the junction first, then its type is changed. Any
            // other ShapeTypes value returns false without creating anything.
            switch (shapeType)
            {
                case ShapeTypes.Continuous:
                    IShape shapeCon = EncapsulatedObject.CreateShape();
                    shapeCon.ChangeShapeObjectType(ShapeObjectTypes.Continuous);
                    return true;
                case ShapeTypes.Line:
                    IShape shapeL = EncapsulatedObject.CreateShape();
                    shapeL.ChangeShapeObjectType(ShapeObjectTypes.Line);
                    return true;
                case ShapeTypes.Repeating:
                    IShape shapeR = EncapsulatedObject.CreateShape();
                    shapeR.ChangeShapeObjectType(ShapeObjectTypes.Repeating);
                    return true;
                case ShapeTypes.Trajectory:
                    IShape shapeT = EncapsulatedObject.CreateShape();
                    shapeT.ChangeShapeObjectType(ShapeObjectTypes.Trajectory);
                    return true;
            }

            return false;
        }

        /// <summary>
        ///   Adds the junction shape.
        /// </summary>
        /// <param name="shape">The shape.</param>
        /// <returns>Success</returns>
        public bool AddJunctionShape(VMJunctionShape shape)
        {
            return EncapsulatedObject.AddShape(shape.EncapsulatedObject) != null;
        }

        /// <summary>
        /// Accepts a road shape view model too; only its encapsulated shape is handed to the
        /// junction.
        /// </summary>
        public bool AddJunctionShape(VMRoadShape shape)
        {
            return EncapsulatedObject.AddShape(shape.EncapsulatedObject) != null;
        }

        /// <summary>
        ///   Adds the position marker.
        /// </summary>
        public override bool AddPositionMarker()
        {
            // True when the data junction created a marker; its VMJunctionPositionMarker comes
            // through the position-marker collection handler.
            return EncapsulatedObject.CreatePositionMarker() != null;
        }

        /// <summary>
        /// Adds the connection point.
        /// </summary>
        /// <returns>Success</returns>
        public VMJunctionConnectionPoint AddConnectionPoint()
        {
            // Unlike objects and shapes, connection-point wrappers are created here directly,
            // because the data collection handler does not create them. A null result from the
            // data junction returns null and leaves the list unchanged.
            IJunctionConnectionPointExtended junctionConnectionPoint = EncapsulatedObject.CreateNewConnectionPoint();
            if (junctionConnectionPoint != null)
            {
                VMJunctionConnectionPoint value = new VMJunctionConnectionPoint(junctionConnectionPoint as JunctionConnectionPoint, this);
                JunctionConnectionPoints.Add(value);
                // Keeps JunctionConnectionPoints in ascending Phi order after the new point is
                // appended at the end.
                SortJunctionConnectionPoints();
                return value;
            }

            return null;
        }

        /// <summary>
        /// Adds the connection point by polar coordinates.
        /// </summary>
        /// <returns>Success</returns>
        public VMJunctionConnectionPoint AddConnectionPoint(double phi, double radius)
        {
            // The polar variant appends the wrapper without re-sorting, so its position in the
            // list follows insertion order.
            IJunctionConnectionPointExtended junctionConnectionPoint = EncapsulatedObject.CreateNewConnectionPointByPolarCoordinates(phi, radius);
            if (junctionConnectionPoint != null)
            {
                VMJunctionConnectionPoint value = new VMJunctionConnectionPoint(junctionConnectionPoint as JunctionConnectionPoint, this);
                JunctionConnectionPoints.Add(value);
                return value;
            }

            return null;
        }
        /// <summary>
        /// Adds the connection point by absolute position.
        /// </summary>
        /// <param name="x">The x.</param>
        /// <param name="y">The y.</param>
        /// <returns></returns>
        public VMJunctionConnectionPoint AddConnectionPointByAbsolutePosition(double x, double y)
        {
            // Same pattern as the parameterless creator: wrap, append, then re-sort by Phi.
            IJunctionConnectionPointExtended junctionConnectionPoint = EncapsulatedObject.CreateNewConnectionPointByAbsoluteCoordinates(x, y);
            if (junctionConnectionPoint != null)
            {
                VMJunctionConnectionPoint value = new VMJunctionConnectionPoint(junctionConnectionPoint as JunctionConnectionPoint, this);

                JunctionConnectionPoints.Add(value);
                SortJunctionConnectionPoints();
                return value;
            }

            return null;
        }

        /// <summary>
        /// Sorts the junction connection points.
        /// </summary>
        private void SortJunctionConnectionPoints()
        {
            // Bubble sort by ascending Phi, in place. Each swap goes through the indexer, so
            // observers see replace notifications rather than a reset. Passes repeat until one
            // makes no swap. Equal angles are never swapped, so their order stays. Example: Phi
            // 90, 0, 45 becomes 0, 90, 45 and then 0, 45, 90 in the first pass; the second pass
            // swaps nothing and stops. Empty or one-element lists finish after one pass.
            bool isSorted = false;
            do
            {
                isSorted = true;
                for (int i = 0; i < JunctionConnectionPoints.Count - 1; i++)
                {
                    if (JunctionConnectionPoints[i].Phi > JunctionConnectionPoints[i + 1].Phi)
                    {
                        VMJunctionConnectionPoint temp = JunctionConnectionPoints[i];
                        JunctionConnectionPoints[i] = JunctionConnectionPoints[i + 1];
                        JunctionConnectionPoints[i + 1] = temp;
                        isSorted = false;
                    }
                }
            } while (!isSorted);
        }

        /// <summary>
        /// Copies the connection point.
        /// </summary>
        /// <param name="connectionPoint">The connection point.</param>
        /// <returns>The copied Connection Point</returns>
        public VMJunctionConnectionPoint CopyConnectionPoint(VMJunctionConnectionPoint connectionPoint)
        {
            // The data junction receives the source point's data object and returns the new point.
            // Only that new point is wrapped and appended, without a re-sort.
            var junctionConnectionPoint =
                EncapsulatedObject.AddConnectionPoint(connectionPoint.EncapsulatedObject as JunctionConnectionPoint);
            if (junctionConnectionPoint != null)
            {
                VMJunctionConnectionPoint value = new VMJunctionConnectionPoint(junctionConnectionPoint as JunctionConnectionPoint, this);
                JunctionConnectionPoints.Add(value);
                return value;
            }

            return null;
        }

        /// <summary>
        /// Disconnects this instance.
        /// </summary>
        public void Disconnect()
        {
            EncapsulatedObject.Disconnect();
        }

        /// <summary>
        /// Cleans up the instance.
        /// </summary>
        public override void Dispose()
        {
            // Tears down children first, then data-side handlers, and calls base.Dispose last.
            // Each step is guarded by a null check on its member.
            if (SurfaceCondition != null)
            {
                SurfaceCondition.Dispose();
            }

            if (SurfaceHandler != null)
            {
                SurfaceHandler.Dispose();
            }

            if (Orientation != null)
            {
                Orientation.Dispose();
            }

            if (Position != null)
            {
                // The handler is detached before Position is disposed, so disposal cannot trigger
                // a forwarded change on this object.
                Position.PropertyChanged -= Position_PropertyChanged;
                Position.Dispose();
            }

            if (JunctionConnectionPoints != null)
            {
                // Stops collection notifications before the per-point loop, so no new subscription
                // can start during teardown.
                EncapsulatedObject.JunctionConnectionPoints.CollectionChangedEvent -= JunctionConnectionPointsOnCollectionChanged;
                foreach (VMJunctionConnectionPoint junctionConnectionPoint in JunctionConnectionPoints)
                {
                    // Passes false so unsubscribing does not rebuild LaneLinks while they are
                    // being torn down.
                    UnsubscribeConnectionPointEvents(junctionConnectionPoint.EncapsulatedObject as IJunctionConnectionPointExtended, false);
                    junctionConnectionPoint.Dispose();
                }
                JunctionConnectionPoints.Clear();
                // Clearing drops any map entries the loop did not remove, such as entries for
                // points that are no longer wrapped.
                counterParts.Clear();
                counterPartsLaneSection.Clear();
            }

            if (LaneLinks != null)
            {
                foreach (VMLaneLink laneLink in LaneLinks)
                {
                    laneLink.Dispose();
                }
                LaneLinks.Clear();
            }

            if (TrafficObjects != null)
            {
                foreach (VMJunctionObject trafficObject in TrafficObjects)
                {
                    trafficObject.Dispose();
                }
                TrafficObjects.Clear();
            }

            if (PositionMarkers != null)
            {
                foreach (VMJunctionPositionMarker jPositionMarker in PositionMarkers)
                {
                    jPositionMarker.Dispose();
                }
                PositionMarkers.Clear();
            }

            if (Shapes != null)
            {
                foreach (VMJunctionShape shape in Shapes)
                {
                    shape.Dispose();
                }
                Shapes.Clear();
            }
            if (EncapsulatedObject != null)
            {
                // Detaching every data-side handler leaves no event from the data junction
                // pointing back at this wrapper.
                EncapsulatedObject.AllOperationsFinishedHandler -= EncapsulatedObject_AllOperationsFinishedHandler;
                EncapsulatedObject.PropertyChanged -= EncapsulatedObject_PropertyChanged;
                (EncapsulatedObject.ReadOnlyObjectList as ReadOnlyObservableCollectionWithPublicEvents<IEnvironmentObject>).CollectionChangedEvent -= EncapsulatedObject_Objects_CollectionChangedEvent;
                (EncapsulatedObject.ReadOnlyPositionMarkers as ReadOnlyObservableCollectionWithPublicEvents<IPositionMarker>).CollectionChangedEvent -= EncapsulatedObject_PositionMarkers_CollectionChangedEvent;
                (EncapsulatedObject.ReadOnlyShapeList as ReadOnlyObservableCollectionWithPublicEvents<IShape>).CollectionChangedEvent -= EncapsulatedObject_Shapes_CollectionChangedEvent;
                EncapsulatedObject.ShowPropertyReferenceEvent -= EncapsulatedObject_ShowPropertyReferenceEvent;
            }

            if (TrafficLightController != null)
            {
                TrafficLightController.Dispose();
            }
            // Base cleanup runs after all junction-specific members are released.
            base.Dispose();
        }

        /// <summary>
        /// Finds the valid reference point.
        /// </summary>
        public bool FindValidReferencePoint()
        {
            return EncapsulatedObject.FindValidReferencePoint();
        }

        /// <summary>
        ///   Encapsulated object operation all finished handler.
        /// </summary>
        private void EncapsulatedObject_AllOperationsFinishedHandler(object sender, EventArgs e)
        {
            // The handler is copied to a local so it cannot turn null between the check and the
            // call. The data object's sender and arguments are forwarded unchanged.
            var handler = UserInterfaceUpdate;
            if (handler != null)
            {
                handler(sender, e);
            }
        }

        /// <summary>
        ///   Handles the VM encapsulated object objects collection changed event.
        /// </summary>
        private void EncapsulatedObject_Objects_CollectionChangedEvent(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Mirrors the data object list into TrafficObjects. An add inserts a wrapper at
            // NewStartingIndex. A move repeats the same indices. A remove finds the wrapper by
            // reference to its data object, disposes it and drops it; a missing wrapper is
            // ignored. A reset disposes and clears everything. Replace actions match no case and
            // change nothing.
            switch (e.Action)
            {
                case NotifyCollectionChangedAction.Add:
                    if (e.NewItems.Count > 0)
                    {
                        foreach (JunctionObject junctionObject in e.NewItems)
                        {
                            VMJunctionObject data = new VMJunctionObject(junctionObject);
                            TrafficObjects.Insert(e.NewStartingIndex, data);
                        }
                    }

                    break;
                case NotifyCollectionChangedAction.Move:
                    TrafficObjects.Move(e.OldStartingIndex, e.NewStartingIndex);
                    break;
                case NotifyCollectionChangedAction.Remove:
                    if (e.OldItems.Count > 0)
                    {
                        foreach (JunctionObject data in e.OldItems)
                        {
                            VMJunctionObject remove = null;
                            foreach (VMJunctionObject item in TrafficObjects)
                            {
                                if (item.EncapsulatedObject == data)
                                {
                                    remove = item;
                                    break;
                                }
                            }

                            if (remove != null)
                            {
                                remove.Dispose();
                                TrafficObjects.Remove(remove);
                            }
                        }
                    }

                    break;
                case NotifyCollectionChangedAction.Reset:
                    foreach (VMJunctionObject item in TrafficObjects)
                    {
                        item.Dispose();
                    }
                    TrafficObjects.Clear();
                    break;
            }
        }

        /// <summary>
        ///   Handles the VM encapsulated object position markers collection changed event.
        /// </summary>
        private void EncapsulatedObject_PositionMarkers_CollectionChangedEvent(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Same mirroring rules as the object handler, applied to PositionMarkers.
            switch (e.Action)
            {
                case NotifyCollectionChangedAction.Add:
                    if (e.NewItems.Count > 0)
                    {
                        foreach (JunctionPositionMarker jPositionMarkers in e.NewItems)
                        {
                            VMJunctionPositionMarker data = new VMJunctionPositionMarker(jPositionMarkers);
                            PositionMarkers.Insert(e.NewStartingIndex, data);
                        }
                    }

                    break;
                case NotifyCollectionChangedAction.Move:
                    PositionMarkers.Move(e.OldStartingIndex, e.NewStartingIndex);
                    break;
                case NotifyCollectionChangedAction.Remove:
                    if (e.OldItems.Count > 0)
                    {
                        foreach (JunctionPositionMarker data in e.OldItems)
                        {
                            VMJunctionPositionMarker remove = null;
                            foreach (VMJunctionPositionMarker item in PositionMarkers)
                            {
                                if (item.EncapsulatedObject == data)
                                {
                                    remove = item;
                                    break;
                                }
                            }

                            if (remove != null)
                            {
                                remove.Dispose();
                                PositionMarkers.Remove(remove);
                            }
                        }
                    }

                    break;
                case NotifyCollectionChangedAction.Reset:
                    foreach (VMJunctionPositionMarker item in PositionMarkers)
                    {
                        item.Dispose();
                    }

                    PositionMarkers.Clear();
                    break;
            }
        }

        /// <summary>
        ///   Handles the VM encapsulated object shapes collection changed event.
        /// </summary>
        private void EncapsulatedObject_Shapes_CollectionChangedEvent(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Same mirroring rules again, applied to Shapes. Wrappers leaving through a remove or
            // a reset are disposed.
            switch (e.Action)
            {
                case NotifyCollectionChangedAction.Add:
                    if (e.NewItems.Count > 0)
                    {
                        foreach (JunctionShape jShape in e.NewItems)
                        {
                            VMJunctionShape data = new VMJunctionShape(jShape);
                            Shapes.Insert(e.NewStartingIndex, data);
                        }
                    }

                    break;
                case NotifyCollectionChangedAction.Move:
                    Shapes.Move(e.OldStartingIndex, e.NewStartingIndex);
                    break;
                case NotifyCollectionChangedAction.Remove:
                    if (e.OldItems.Count > 0)
                    {
                        foreach (JunctionShape data in e.OldItems)
                        {
                            VMJunctionShape remove = null;
                            foreach (VMJunctionShape item in Shapes)
                            {
                                if (item.EncapsulatedObject == data)
                                {
                                    remove = item;
                                    break;
                                }
                            }

                            if (remove != null)
                            {
                                remove.Dispose();
                                Shapes.Remove(remove);
                            }
                        }
                    }

                    break;
                case NotifyCollectionChangedAction.Reset:
                    foreach (VMJunctionShape item in Shapes)
                    {
                        item.Dispose();
                    }

                    Shapes.Clear();
                    break;
            }
        }

        /// <summary>
        ///   Manages the instance(class) encapsulated object property changed.
        /// </summary>
        private void EncapsulatedObject_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Forwards every data property name as is. A "Name" change also raises "ID", because
            // ID is derived from the name. An "InvalidPath" change also raises "Consistency" and
            // an object-changed event, so views re-read both.
            FirePropertyChangedEvent(e.PropertyName);
            if (e.PropertyName.Equals("Name"))
            {
                FirePropertyChangedEvent("ID");
            }

            if (e.PropertyName.Equals("InvalidPath"))
            {
                FirePropertyChangedEvent("Consistency");
                FireObjectChangedEvent();
            }
        }

        /// <summary>
        /// Encapsulateds the object_ show property reference event.
        /// </summary>
        private void EncapsulatedObject_ShowPropertyReferenceEvent(IPropertyReference sender, ref List<IPropertyReferenceContainer> callerList)
        {
            // Only references of type RoadDataPropertyReference are handled; others are ignored.
            // When no specific view model is found, the junction itself becomes both the sender
            // and the shown element.
            var roadDPR = sender as RoadDataPropertyReference;
            if (roadDPR != null)
            {
                VMBase vm = ShowPropertyReferenceForRoad(roadDPR.Owner, ref callerList) ?? this;
                ShowPropertyReference?.Invoke(vm, new RoadNetworkShowPropertyReferenceEventArgs(vm, this));
            }
        }

        /// <summary>
        /// Shows the reference event for road.
        /// </summary>
        /// <param name="owner">The owner.</param>
        /// <param name="callerList">The caller list.</param>
        /// <returns>The vm to show the reference</returns>
        private VMBase ShowPropertyReferenceForRoad(PropertyReferenceContainer owner, ref List<IPropertyReferenceContainer> callerList)
        {
            // Maps the reference owner to the view model to show. The type checks are separate
            // ifs, not else-ifs; a later block that sets a value overrides an earlier one, while a
            // block whose search finds nothing leaves the earlier value. Null owner or caller list
            // yields null.
            if (owner == null || callerList == null)
            {
                return null;
            }

            VMBase vmToShowReference = null;

            if (owner is Junction)
            {
                vmToShowReference = this;
            }

            if (owner is PositionMarker)
            {
                foreach (VMJunctionPositionMarker vmMarker in PositionMarkers)
                {
                    if (vmMarker.EncapsulatedObject == owner)
                    {
                        vmToShowReference = vmMarker;
                        break;
                    }
                }
            }

            if (owner is JunctionObject)
            {
                foreach (VMJunctionObject vmEnvObject in TrafficObjects)
                {
                    if (vmEnvObject.EncapsulatedObject == owner)
                    {
                        vmToShowReference = vmEnvObject;
                        break;
                    }
                }
            }

            if (owner is Shape)
            {
                foreach (VMJunctionShape vmShape in Shapes)
                {
                    if (vmShape.EncapsulatedObject == owner)
                    {
                        vmToShowReference = vmShape;
                        break;
                    }
                }
            }

            // A node resolves to the shape that contains it, not to a node view model. The inner
            // break only leaves the node loop, so the check after it ends the shape loop.
            if (owner is Node)
            {
                foreach (VMJunctionShape vmShape in Shapes)
                {
                    foreach (VMJunctionNode vmNode in vmShape.Nodes)
                    {
                        if (vmNode.EncapsulatedObject == owner)
                        {
                            vmToShowReference = vmShape;
                            break;
                        }
                    }

                    if (vmToShowReference != null)
                    {
                        break;
                    }
                }
            }

            if (owner is LaneSection || owner is BasicLane || owner is JunctionPosition)
            {
                JunctionConnectionPoint jcp = null;
                // Lane-level owners are resolved through the first JunctionConnectionPoint found
                // in the caller chain, not through the owner itself.
                foreach (IPropertyReferenceContainer prc in callerList)
                {
                    if (prc is JunctionConnectionPoint)
                    {
                        jcp = prc as JunctionConnectionPoint;
                        break;
                    }
                }
                if (jcp != null)
                {
                    foreach (VMJunctionConnectionPoint vmJCP in JunctionConnectionPoints)
                    {
                        if (vmJCP.EncapsulatedObject == jcp)
                        {
                            vmToShowReference = vmJCP;
                            break;
                        }
                    }
                }
            }

            // Line and environment owners resolve to the matching connection point's Border rather
            // than to the connection point wrapper.
            if (owner is LineProperty || owner is BasicLine || owner is JunctionConnectionPoint || owner is EnvironmentSection)
            {
                JunctionConnectionPoint jcp = null;
                foreach (IPropertyReferenceContainer prc in callerList)
                {
                    if (prc is JunctionConnectionPoint)
                    {
                        jcp = prc as JunctionConnectionPoint;
                        break;
                    }
                }
                if (jcp != null)
                {
                    foreach (VMJunctionConnectionPoint vmJCP in JunctionConnectionPoints)
                    {
                        if (vmJCP.EncapsulatedObject == jcp)
                        {
                            vmToShowReference = vmJCP.Border;
                            break;
                        }
                    }
                }
            }

            if (owner is Surface)
            {
                vmToShowReference = this;
            }

            if (owner is Map<JunctionMapPoint>)
            {
                vmToShowReference = SurfaceHandler.GetViewModelForDataObject(owner as Map<JunctionMapPoint>);
            }

            // If nothing matched, retries with the first caller as owner and the rest as callers.
            // A copy is used, so the caller's list is untouched. Each level drops one entry, so it
            // ends. Example: callers A, B with no match try A with B, then B with an empty list;
            // that returns null, and the event handler falls back to this.
            if (vmToShowReference == null && callerList.Count >= 1)
            {
                PropertyReferenceContainer newOwner = callerList.First() as PropertyReferenceContainer;
                List<IPropertyReferenceContainer> newCallerList = new List<IPropertyReferenceContainer>(callerList);
                newCallerList.RemoveAt(0);
                vmToShowReference = ShowPropertyReferenceForRoad(newOwner, ref newCallerList);
            }

            return vmToShowReference;
        }

        /// <summary>
        /// Automatics the adapt junction if necessary.
        /// </summary>
        public void AutomaticallyAdaptJunctionIfNecessary()
        {
            EncapsulatedObject.AutomaticallyAdaptJunctionIfNecessary();
        }

        /// <summary>
        /// Moves the reference point.
        /// </summary>
        /// <param name="x">The x.</param>
        /// <param name="y">The y.</param>
        public void MoveReferencePoint(double x, double y)
        {
            EncapsulatedObject.MoveReferencePoint(x, y);
        }

        /// <summary>
        ///   Position properties changed.
        /// </summary>
        private void Position_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // The "Position." prefix keeps nested names apart from the junction's own properties.
            FirePropertyChangedEvent("Position." + e.PropertyName);
            FireObjectChangedEvent();
        }

        /// <summary>
        /// Removes the connection point.
        /// </summary>
        /// <param name="connectionPoint">The connection point.</param>
        public void RemoveConnectionPoint(VMJunctionConnectionPoint connectionPoint)
        {
            // The wrapper is removed from JunctionConnectionPoints only when the data junction
            // confirms the deletion.
            var isDeleted = EncapsulatedObject.DeleteConnectionPoint(connectionPoint.EncapsulatedObject as JunctionConnectionPoint);
            if (isDeleted)
            {
                JunctionConnectionPoints.Remove(connectionPoint);
            }
        }

        /// <summary>
        ///   Removes the junction object.
        /// </summary>
        /// <param name="value">The item.</param>
        public void RemoveJunctionObject(VMJunctionObject value)
        {
            // Removal goes through the data junction only. The wrapper is disposed and dropped by
            // the objects collection handler's remove branch, as with markers and shapes below.
            EncapsulatedObject.DeleteEnvironmentObject(value.EncapsulatedObject);
        }

        /// <summary>
        ///   Removes the position marker.
        /// </summary>
        public override void RemovePositionMarker(VMPositionMarker value)
        {
            EncapsulatedObject.DeletePositionMarker(value.EncapsulatedObject);
        }

        /// <summary>
        ///   Removes the junction shape.
        /// </summary>
        /// <param name="value">The item.</param>
        public void RemoveShape(VMJunctionShape value)
        {
            EncapsulatedObject.DeleteShape(value.EncapsulatedObject);
        }

        /// <summary>
        /// Removes the lane link.
        /// </summary>
        /// <param name="value">The laneLink</param>
        public void RemoveLaneLink(VMLaneLink value)
        {
            // The lane link removes itself from the data model, and the list entry goes only on
            // success. Lane-link collection events may also trigger a full rebuild of LaneLinks.
            if (value.RemoveLaneLink())
            {
                LaneLinks.Remove(value);
            }
        }

        /// <summary>
        /// Method calculates the relative position of the transferred position related to the boundary element.
        /// If a shape is located in a junction, the reference position is the reference point of the junction.
        /// </summary>
        /// <returns>The calculated relative position.</returns>
        public IPositionExtended CalculateRelativePosition(IPositionExtended absolutePosition)
        {
            // The result is relative to the junction's reference point.
            return torneTec.ScenarioManagement.ScenarioAccess.Data.Road.Position.CalculateRelativePosition(EncapsulatedObject.ReferencePoint, absolutePosition);
        }

        /// <summary>
        /// Modifies the context menu items.
        /// </summary>
        /// <param name="items">The items.</param>
        /// <param name="propertyName">Name of the property.</param>
        protected override void ModifyContextMenuItems(CustomContextMenuItems items, string propertyName)
        {
            // The two action-like properties skip the base context-menu changes. A null name falls
            // through to the base.
            if (propertyName?.Equals("AutomaticAdaption") == true || propertyName?.Equals("Connections") == true)
            {
                return;
            }

            base.ModifyContextMenuItems(items, propertyName);
        }

        /// <summary>
        /// Only manages subscriptions, passing true so each change rebuilds lane links. Added
        /// points get the property and counterpart listeners, removed points lose them.
        /// </summary>
        private void JunctionConnectionPointsOnCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (e.NewItems != null)
            {
                foreach (IJunctionConnectionPointExtended junctionConnectionPoint in e.NewItems)
                {
                    SubscribeConnectionPointEvents(junctionConnectionPoint, true);
                }
            }

            if (e.OldItems != null)
            {
                foreach (IJunctionConnectionPointExtended junctionConnectionPoint in e.OldItems)
                {
                    UnsubscribeConnectionPointEvents(junctionConnectionPoint, true);
                }
            }
        }

        /// <summary>
        /// Two layers per point: its own property changes, watched for a new CounterPart, and the
        /// counterpart's lane section.
        /// </summary>
        private void SubscribeConnectionPointEvents(IJunctionConnectionPointExtended junctionConnectionPoint, bool updateLaneLinks = true)
        {
            (junctionConnectionPoint as INotifyPropertyChanged).PropertyChanged += ConnectionPointOnPropertyChanged;
            SubscribeCounterPartEvents(junctionConnectionPoint, updateLaneLinks);
        }

        private void UnsubscribeConnectionPointEvents(IJunctionConnectionPointExtended junctionConnectionPoint, bool updateLaneLinks = true)
        {
            (junctionConnectionPoint as INotifyPropertyChanged).PropertyChanged -= ConnectionPointOnPropertyChanged;
            UnsubscribeCounterPartEvents(junctionConnectionPoint, updateLaneLinks);
        }

        private void ConnectionPointOnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // A CounterPart change first detaches from the stored old counterpart, then attaches
            // to the current one. Each step rebuilds the lane links.
            if (e.PropertyName.Equals("CounterPart"))
            {
                IJunctionConnectionPointExtended connectionPoint = sender as IJunctionConnectionPointExtended;
                if (connectionPoint != null)
                {
                    UnsubscribeCounterPartEvents(connectionPoint, true);
                    SubscribeCounterPartEvents(connectionPoint, true);
                }
            }
        }

        private void SubscribeCounterPartEvents(IJunctionConnectionPointExtended junctionConnectionPoint, bool updateLaneLinks = true)
        {
            // Only counterparts that are IRoadConnectionPoint are tracked; null or other kinds are
            // skipped. The ContainsKey guard prevents a second subscription for a point that is
            // already tracked.
            IRoadConnectionPoint counterPart = junctionConnectionPoint.CounterPart as IRoadConnectionPoint;
            if (counterPart != null)
            {
                if (!counterParts.ContainsKey(junctionConnectionPoint))
                {
                    counterParts.Add(junctionConnectionPoint, counterPart);
                    (counterPart as INotifyPropertyChanged).PropertyChanged += CounterPartOnPropertyChanged;
                    SubscribeCounterLaneSectionEvents(counterPart, updateLaneLinks);
                }
            }
        }

        private void UnsubscribeCounterPartEvents(IJunctionConnectionPointExtended junctionConnectionPoint, bool updateLaneLinks = true)
        {
            // Works from the stored counterpart, not the current CounterPart, so it detaches from
            // the object it actually subscribed to. An untracked point returns early.
            counterParts.TryGetValue(junctionConnectionPoint, out IRoadConnectionPoint counterPart);
            if (counterPart == null)
            {
                return;
            }

            if (counterParts.ContainsKey(junctionConnectionPoint))
            {
                counterParts.Remove(junctionConnectionPoint);
            }

            (counterPart as INotifyPropertyChanged).PropertyChanged -= CounterPartOnPropertyChanged;
            UnsubscribeCounterLaneSectionEvents(counterPart, updateLaneLinks);
        }

        private void CounterPartOnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // When the road point moves to another lane section, its lane subscriptions are
            // rebuilt against the new section.
            if (e.PropertyName.Equals("CurrentLaneSection"))
            {
                IRoadConnectionPoint connectionPoint = sender as IRoadConnectionPoint;
                if (connectionPoint != null)
                {
                    UnsubscribeCounterLaneSectionEvents(connectionPoint, true);
                    SubscribeCounterLaneSectionEvents(connectionPoint, true);
                }
            }
        }

        private void SubscribeCounterLaneSectionEvents(IRoadConnectionPoint roadConnectionPoint, bool updateLaneLinks = true)
        {
            ILaneSection laneSection = roadConnectionPoint.LaneSection;
            // Dictionary.Add throws if this road point is already tracked. Each call must
            // therefore be a first subscription or follow an unsubscribe, as in
            // CounterPartOnPropertyChanged.
            counterPartsLaneSection.Add(roadConnectionPoint, laneSection);
            laneSection.Lanes.CollectionChanged += CounterLaneSectionLanesOnCollectionChanged;

            // Every lane is watched for width changes and for changes to its predecessor and
            // successor lane links, since both alter the rebuilt links.
            foreach (IBasicLane basicLane in laneSection.GetLaneList())
            {
                (basicLane as INotifyPropertyChanged).PropertyChanged += LaneOnPropertyChanged;
                (basicLane.ReadOnlyPredecessorLaneLinks as ReadOnlyObservableCollectionWithPublicEvents<ILaneLink>).CollectionChangedEvent += LaneLinksOnCollectionChangedEvent;
                (basicLane.ReadOnlySuccessorLaneLinks as ReadOnlyObservableCollectionWithPublicEvents<ILaneLink>).CollectionChangedEvent += LaneLinksOnCollectionChangedEvent;

            }

            // False only during the constructor and Dispose, where a single rebuild or none is
            // wanted.
            if (updateLaneLinks)
            {
                CreateVMLaneLinks();
            }
        }

        private void UnsubscribeCounterLaneSectionEvents(IRoadConnectionPoint roadConnectionPoint, bool updateLaneLinks = true)
        {
            // An untracked road point returns early. Otherwise it leaves the map before its lanes
            // are detached.
            counterPartsLaneSection.TryGetValue(roadConnectionPoint, out ILaneSection laneSection);
            if (laneSection == null)
            {
                return;
            }

            counterPartsLaneSection.Remove(roadConnectionPoint);
            laneSection.Lanes.CollectionChanged -= CounterLaneSectionLanesOnCollectionChanged;

            foreach (IBasicLane basicLane in laneSection.GetLaneList())
            {
                ((INotifyPropertyChanged)basicLane).PropertyChanged -= LaneOnPropertyChanged;
                ((ReadOnlyObservableCollectionWithPublicEvents<ILaneLink>)basicLane.ReadOnlyPredecessorLaneLinks).CollectionChangedEvent -= LaneLinksOnCollectionChangedEvent;
                ((ReadOnlyObservableCollectionWithPublicEvents<ILaneLink>)basicLane.ReadOnlySuccessorLaneLinks).CollectionChangedEvent -= LaneLinksOnCollectionChangedEvent;
            }

            if (updateLaneLinks)
            {
                CreateVMLaneLinks();
            }
        }

        /// <summary>
        /// Newly added lanes get the same three subscriptions as in
        /// SubscribeCounterLaneSectionEvents, and removed lanes lose them. The rebuild runs for
        /// every change action.
        /// </summary>
        private void CounterLaneSectionLanesOnCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (e.NewItems != null)
            {
                foreach (BasicLane basicLane in e.NewItems)
                {
                    ((BasicLane)basicLane).PropertyChanged += LaneOnPropertyChanged;
                    ((ReadOnlyObservableCollectionWithPublicEvents<ILaneLink>)basicLane.ReadOnlyPredecessorLaneLinks).CollectionChangedEvent += LaneLinksOnCollectionChangedEvent;
                    ((ReadOnlyObservableCollectionWithPublicEvents<ILaneLink>)basicLane.ReadOnlySuccessorLaneLinks).CollectionChangedEvent += LaneLinksOnCollectionChangedEvent;
                }
            }

            if (e.OldItems != null)
            {
                foreach (BasicLane basicLane in e.OldItems)
                {
                    ((BasicLane)basicLane).PropertyChanged -= LaneOnPropertyChanged;
                    ((ReadOnlyObservableCollectionWithPublicEvents<ILaneLink>)basicLane.ReadOnlyPredecessorLaneLinks).CollectionChangedEvent -= LaneLinksOnCollectionChangedEvent;
                    ((ReadOnlyObservableCollectionWithPublicEvents<ILaneLink>)basicLane.ReadOnlySuccessorLaneLinks).CollectionChangedEvent -= LaneLinksOnCollectionChangedEvent;
                }
            }

            CreateVMLaneLinks();
        }

        private void LaneOnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only width changes matter here, because GetLaneLinkCoordinate places link endpoints
            // from lane widths.
            if (e.PropertyName.Equals("Width"))
            {
                CreateVMLaneLinks();
            }
        }

        private void LaneLinksOnCollectionChangedEvent(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Any change to a lane's links triggers a full rebuild rather than an incremental
            // update.
            CreateVMLaneLinks();
        }

        private void CreateVMLaneLinks()
        {
            // Rebuilds from scratch. For each wrapped connection point whose counterpart is a
            // VMRoadConnectionPoint, every lane is visited right to left. A road that starts at
            // the junction contributes its predecessor links; otherwise it contributes its
            // successor links.
            LaneLinks.Clear();

            foreach (VMJunctionConnectionPoint vmJunctionConnectionPoint in JunctionConnectionPoints)
            {
                VMRoadConnectionPoint counterPart = vmJunctionConnectionPoint.CounterPart as VMRoadConnectionPoint;
                if (counterPart != null)
                {
                    VMRoadLaneSection laneSection = counterPart.LaneSection;

                    foreach (VMBasicLane lane in laneSection.AllLanesRightToLeft)
                    {
                        if (counterPart.IsRoadStart)
                        {
                            foreach (ILaneLink externalLaneLink in lane.ReadOnlyPredecessorLaneLinks)
                            {
                                CreateVMLaneLink(externalLaneLink, false);
                            }
                        }
                        else
                        {
                            foreach (ILaneLink externalLaneLink in lane.ReadOnlySuccessorLaneLinks)
                            {
                                CreateVMLaneLink(externalLaneLink, true);
                            }
                        }
                    }
                }
            }
        }

        private void CreateVMLaneLink(ILaneLink laneLink, bool isSuccessor)
        {
            // Each lane is mapped to the road connection point that holds it and then to the
            // junction point facing it. A link with either end outside this junction is skipped.
            VMJunctionConnectionPoint connectionPointStart = GetVmJunctionConnectionPointFromRoadConnectionPoint(GetConnectionPointFromLane(laneLink.StartLane));
            int startLaneIndex = laneLink.StartLane.LaneIndex;

            VMJunctionConnectionPoint connectionPointEnd = GetVmJunctionConnectionPointFromRoadConnectionPoint(GetConnectionPointFromLane(laneLink.TargetLane));
            int targetLaneIndex = laneLink.TargetLane.LaneIndex;

            if (connectionPointStart == null || connectionPointEnd == null)
            {
                return;
            }

            // The shape is created on this junction and starts at the centre of the start lane.
            JunctionShape jShape = new JunctionShape(EncapsulatedObject);
            jShape.Name = "LaneLink";
            Point jShapeMoveTo = GetLaneLinkCoordinate(connectionPointStart, startLaneIndex);
            jShape.MoveJunctionShapeTo(jShapeMoveTo.X, jShapeMoveTo.Y);
            (jShape.Nodes[0] as JunctionNodeSpline).StartAngle =
                torneTec.ScenarioManagement.ScenarioAccess.Data.Road.Position.FlipAngle(connectionPointStart.Position.AngleZ) - Position.AngleZ;
            (jShape.Nodes[0] as JunctionNodeSpline).Tangent = connectionPointEnd.Position.AngleZ - Position.AngleZ;

            //check if start/end connection points are on one vertical line
            Point endPosition = GetLaneLinkCoordinate(connectionPointEnd, targetLaneIndex);
            // Both branches set the same X and Y of the second node. When start and end X differ
            // by less than 0.01, Y is assigned before X; otherwise X comes first.
            if (Math.Abs(endPosition.X - jShape.Nodes[0].AbsolutePosition.X) < 0.01)
            {
                ((JunctionPosition)jShape.Nodes[1].AbsolutePosition).Y = endPosition.Y;
                ((JunctionPosition)jShape.Nodes[1].AbsolutePosition).X = endPosition.X;

            }
            else
            {
                ((JunctionPosition)jShape.Nodes[1].AbsolutePosition).X = endPosition.X;
                ((JunctionPosition)jShape.Nodes[1].AbsolutePosition).Y = endPosition.Y;
            }

            // A link found through predecessor lists is typed as a predecessor link, one found
            // through successor lists as a successor link.
            LaneLinkType type = isSuccessor
                ? LaneLinkType.SuccessorLaneLink
                : LaneLinkType.PredecessorLaneLink;
            VMLaneLink vmLaneLink = new VMLaneLink(laneLink, jShape, type);

            LaneLinks.Add(vmLaneLink);
        }

        private Point RotatePositionAroundConnectionPoint(VMJunctionConnectionPoint connectionPoint, IPoint point, double rotationAngle)
        {
            // Rotates the point about the connection point's position by the negated angle and
            // returns it as a new Point.
            var rotatedPoint = Point.RotatePoint(new Point(connectionPoint.Position.X, connectionPoint.Position.Y), new Point(point.X, point.Y), -rotationAngle);
            return new Point(rotatedPoint.X, rotatedPoint.Y);
        }

        private VMJunctionConnectionPoint GetVmJunctionConnectionPointFromRoadConnectionPoint(IConnectionPoint roadConnectionPoint)
        {
            // Finds the wrapper whose data object is the road point's counterpart. A null input or
            // no match returns null.
            if (roadConnectionPoint == null)
                return null;

            foreach (VMJunctionConnectionPoint vmJunctionConnectionPoint in JunctionConnectionPoints)
            {
                if (vmJunctionConnectionPoint.EncapsulatedObject == roadConnectionPoint.CounterPart)
                {
                    return vmJunctionConnectionPoint;
                }
            }

            return null;
        }

        private Point GetLaneLinkCoordinate(VMJunctionConnectionPoint connectionPoint, int targetLaneIndex)
        {
            VMPosition pos = connectionPoint.Position;
            // Offsets are built along +Y from the connection position and then rotated into place.
            // When the road starts at the junction, 180 is subtracted from DrawAngleZ before
            // rotating.
            double rotationAngle = connectionPoint.CounterPart.IsRoadStart ? 180 : 0;

            //calculate rotation angle to match orientation of connection point (road contact)
            double differenceAngle = pos.DrawAngleZ - rotationAngle;

            VMRoadConnectionPoint roadConnectionPoint = connectionPoint.CounterPart as VMRoadConnectionPoint;
            if (roadConnectionPoint != null)
            {
                VMRoadLaneSection laneSection = roadConnectionPoint.LaneSection;
                // Starts at the reference line's distance to the left border, minus the border
                // width, and walks inward. Example with no ISO line widths: 7.5 minus 0.5 gives
                // 7.0; outer left lanes of 3.5 m each reduce it to 3.5; a 3.5 m target lane then
                // gets its centre at offset 3.5 minus 1.75 = 1.75.
                double distance = laneSection.DistanceRefLineToLeftBorder - laneSection.LeftBorderWidth;
                bool laneMarkingLCRR = laneSection.LineInterpretationType == VMLineInterpretationTypes.ISO;

                foreach (VMLane lane in laneSection.LeftLanesFromOutside)
                {
                    // Under ISO line interpretation, each lane's outer line width is also
                    // subtracted before that lane's own width.
                    if (laneMarkingLCRR) //Lane Marking: LineCenter - ReferenceLine - RightLine:
                    {
                        distance -= lane.OuterLine.WidthOfLine;
                    }

                    if (targetLaneIndex != lane.LaneIndex)
                    {
                        distance -= lane.Width;
                    }
                    else
                    {
                        return RotatePositionAroundConnectionPoint(connectionPoint, new Point(pos.X, pos.Y + distance - (lane.Width / 2)), differenceAngle);
                    }
                }

                if (laneMarkingLCRR)
                {
                    distance -= laneSection.CenterLane.LeftLine.WidthOfLine;
                }

                // Index 0 is the centre lane, placed at half its width past the left lanes and
                // lines already subtracted.
                if (targetLaneIndex == 0)
                {
                    return RotatePositionAroundConnectionPoint(connectionPoint, new Point(pos.X, pos.Y + distance - (laneSection.CenterLane.Width / 2)), differenceAngle);
                }

                distance -= laneSection.CenterLane.Width;

                if (laneMarkingLCRR) //Lane Marking: LineCenter - ReferenceLine - RightLine:
                {
                    distance -= laneSection.CenterLane.RightLine.WidthOfLine;
                }

                // Right lanes are walked from the inside out, continuing the same running
                // distance.
                foreach (VMLane lane in laneSection.RightLanesFromInside)
                {
                    if (targetLaneIndex != lane.LaneIndex)
                    {
                        distance -= lane.Width;
                    }
                    else
                    {
                        return RotatePositionAroundConnectionPoint(connectionPoint, new Point(pos.X, pos.Y + distance - (lane.Width / 2)), differenceAngle);
                    }
                }
            }
            // Reached when the counterpart is not a VMRoadConnectionPoint or no lane has the
            // index. The unrotated connection position is returned.
            return new Point(connectionPoint.Position.X, connectionPoint.Position.Y);

        }

        public IRoadConnectionPoint GetConnectionPointFromLane(IBasicLane targetLane)
        {
            // Goes from the lane to its owner's owner, expecting a road, and returns null
            // otherwise. Only road connection points whose counterpart belongs to this junction
            // are considered. The lane must be in that point's lane section by reference.
            IRoad road = targetLane.Owner.Owner as IRoad;

            if (road == null)
                return null;

            foreach (IConnectionPoint roadConnectionPoint in road.ConnectionPointsExtended)
            {
                if (roadConnectionPoint.CounterPart?.Owner == EncapsulatedObject)
                {
                    if (roadConnectionPoint.LaneSection.GetLaneList().Any(lane => lane == targetLane))
                    {
                        return roadConnectionPoint as IRoadConnectionPoint;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Gets the error.
        /// </summary>
        /// <param name="info">The information.</param>
        public void GetError(ErrorInfo info)
        {
            // Marks the junction critical with the localized inconsistency text while Consistency
            // is false. Otherwise info is left as passed in.
            if (!Consistency.State)
            {
                info.ErrorText = Properties.Resources.Label_Junction_Inconsistent;
                info.ErrorType = ErrorType.Critical;
            }
        }

        /// <summary>
        /// Gets the property error.
        /// </summary>
        /// <param name="propertyName">Name of the property.</param>
        /// <param name="info">The information.</param>
        public void GetPropertyError(string propertyName, ErrorInfo info)
        {
        }
    }
}

/*
 * Keeps track of which parts of one road are selected in the road editor and keeps a property grid
 * in step with that selection. Eleven observable collections hold the selection, one for each
 * element kind. Every change to one of them goes through ChangeSelection, which clears the other
 * kinds, sends the chosen items (or the road itself when nothing is chosen) to the grid, records
 * the new selection type and raises SelectionChanged. The handlers are detached while this runs so
 * that its own clears don't call it again, and are then reattached. While IsLongRunOperationActive
 * is set, forwarded road updates, surface-filter notifications and SelectionChanged are held back;
 * the two insert methods set it around a network call and then send one update.
 */
using DevExpress.Xpf.Core;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using torneTec.QuaraRia.RoadGenerator.GUI.Junction;
using torneTec.QuaraRia.RoadGenerator.GUI.RoadNetwork;
using torneTec.QuaraRia.RoadGenerator.Messages;
using torneTec.Common.MessageHandler;
using torneTec.Visualization.PropertyGrid;

namespace torneTec.QuaraRia.RoadGenerator.GUI.Road
{
    /// <summary>
    /// The events further down are marked [field: NonSerialized], so their subscribers are not
    /// serialized with the manager.
    /// </summary>
    [Serializable]
    public class RoadViewManager : BaseViewManager
    {
        #region Fields

        /// <summary>
        /// Backing field for HighlightSelection. The constructor sets it directly, so no
        /// HighlightSelectionChanged event is raised at construction.
        /// </summary>
        private bool highlightSelection;
        /// <summary>
        /// Lane section transitions are never set in the constructor, so they start off (false)
        /// until the property is set.
        /// </summary>
        private bool showLaneSectionTransitions;
        /// <summary>
        /// Scenery transitions also start off; only segment transitions get a starting value that
        /// depends on road size.
        /// </summary>
        private bool showSceneryTransitions;
        private bool showSegmentTransitions;
        /// <summary>
        /// The selection kind whose collection currently holds the selection. RefreshProperties and
        /// ShowProperties read it, and ChangeSelection reports it as the old selection before it is
        /// overwritten.
        /// </summary>
        private RoadSelectionTypes selectedType;

        #endregion Fields
        #region Constructors

        /// <summary>
        /// Attaches to the road's interface updates and its filtered-surface collection, then
        /// creates each selection collection and subscribes its handler. All eleven collections
        /// must be subscribed here, because RegisterForCollectionEvents and
        /// UnsubscribeFromCollectionEvents expect exactly this set.
        /// </summary>
        public RoadViewManager(VMRoad road, VMRoadNetwork roadNetwork)
        {
            Road = road;
            RoadNetwork = roadNetwork;
            Road.UserInterfaceUpdate += VmRoad_UserInterfaceUpdate;

            Road.SurfaceHandler.FilteredSurfaces.CollectionChanged += FilteredSurfaces_CollectionChanged;

            AllowEditing = true;
            ContextMenuEntriesVisible = true;
            SelectedHeightPoints = new ObservableCollectionCore<VMHeightPoint>();
            SelectedHeightPoints.CollectionChanged += SelectedHeightPoints_CollectionChanged;

            SelectedLanes = new ObservableCollectionCore<VMBasicLane>();
            SelectedLanes.CollectionChanged += SelectedLanes_CollectionChanged;

            SelectedLaneSections = new ObservableCollectionCore<VMRoadLaneSection>();
            SelectedLaneSections.CollectionChanged += SelectedLaneSections_CollectionChanged;
            SelectedLateralSlopePoints = new ObservableCollectionCore<VMLateralSlopePoint>();
            SelectedLateralSlopePoints.CollectionChanged += SelectedLateralSlopePoints_CollectionChanged;
            SelectedNodes = new ObservableCollectionCore<VMNode>();
            SelectedNodes.CollectionChanged += SelectedNodes_CollectionChanged;
            SelectedPositionMarkers = new ObservableCollectionCore<VMRoadPositionMarker>();
            SelectedPositionMarkers.CollectionChanged += SelectedPositionMarkers_CollectionChanged;
            SelectedSceneries = new ObservableCollectionCore<VMScenery>();
            SelectedSceneries.CollectionChanged += SelectedSceneries_CollectionChanged;
            SelectedSegments = new ObservableCollectionCore<VMSegment>();
            SelectedSegments.CollectionChanged += SelectedSegments_CollectionChanged;
            SelectedShapes = new ObservableCollectionCore<VMRoadShape>();
            SelectedShapes.CollectionChanged += SelectedShapes_CollectionChanged;
            SelectedSurfaces = new ObservableCollectionCore<VMRoadSurface>();
            SelectedSurfaces.CollectionChanged += SelectedSurfaces_CollectionChanged;
            SelectedTrafficObjects = new ObservableCollectionCore<VMRoadObject>();
            SelectedTrafficObjects.CollectionChanged += SelectedTrafficObjects_CollectionChanged;

            // For a large road (more than 200 segments, e.g. 201) selection highlighting and
            // segment transitions start off and a message is submitted. With 200 or fewer, both
            // start on. The fields are written directly, so this choice raises no change events.
            if (Road.SegmentHandler.Segments.Count > 200)
            {
                highlightSelection = false;
                showSegmentTransitions = false;
                RoadGeneratorMessageManagerAdapter.Instance.Submit(
                    new GUI_ROAD_HIGHLIGHT_SELECTION(),
                    default(DialogResultCode));
            }
            else
            {
                highlightSelection = true;
                showSegmentTransitions = true;
            }

            // Until something is selected, the property grid shows the whole road.
            if (ServiceProviderAdapter.XGrid != null)
            {
                ServiceProviderAdapter.XGrid.SelectedObjects = new object[] { Road };
            }
        }

        #endregion Constructors
        #region Events

        [field: NonSerialized]
        public event PropertyChangedEventHandler FilteredSurfacesChanged;

        [field: NonSerialized]
        public event PropertyChangedEventHandler HighlightSelectionChanged;

        [field: NonSerialized]
        public event EventHandler<RoadSelectionChangedEventArgs> SelectionChanged;

        [field: NonSerialized]
        public event PropertyChangedEventHandler ShowTransitionsChanged;

        [field: NonSerialized]
        public event EventHandler<Synchronize1DChartZoomEventArgs> Synchronize1DChartZoom;

        #endregion Events
        #region Properties

        public bool AllowEditing { get; set; }

        public bool ContextMenuEntriesVisible { get; set; }

        /// <summary>
        /// The setter raises HighlightSelectionChanged on every assignment, even when the value
        /// does not change.
        /// </summary>
        public bool HighlightSelection
        {
            get => highlightSelection;
            set
            {
                highlightSelection = value;
                HighlightSelectionChanged?.Invoke(this,
                    new PropertyChangedEventArgs(nameof(HighlightSelection)));
            }
        }

        public VMRoad Road { get; private set; }

        public VMRoadNetwork RoadNetwork { get; }

        public ObservableCollectionCore<VMHeightPoint> SelectedHeightPoints { get; }

        public ObservableCollectionCore<VMBasicLane> SelectedLanes { get; }

        public ObservableCollectionCore<VMRoadLaneSection> SelectedLaneSections { get; }

        public ObservableCollectionCore<VMLateralSlopePoint> SelectedLateralSlopePoints { get; }

        public ObservableCollectionCore<VMNode> SelectedNodes { get; }

        public ObservableCollectionCore<VMRoadPositionMarker> SelectedPositionMarkers { get; }

        public ObservableCollectionCore<VMScenery> SelectedSceneries { get; }

        public ObservableCollectionCore<VMSegment> SelectedSegments { get; }

        public ObservableCollectionCore<VMRoadShape> SelectedShapes { get; }

        public ObservableCollectionCore<VMRoadSurface> SelectedSurfaces { get; }

        public ObservableCollectionCore<VMRoadObject> SelectedTrafficObjects { get; }

        /// <summary>
        /// Gets the previous selected range type
        /// </summary>
        public RoadSelectionTypes PreviousSelectedRangeType { get; private set; }

        /// <summary>
        /// Writing this property is the only way PreviousSelectedRangeType gets updated.
        /// </summary>
        public RoadSelectionTypes SelectedType
        {
            get => selectedType;
            set
            {
                // Only values at or before Surface in the RoadSelectionTypes enum, plus
                // ScenerySection, are recorded as the previous range type. Any other kind changes
                // selectedType but leaves the previous value as it was.
                if (value <= RoadSelectionTypes.Surface ||
                    value == RoadSelectionTypes.ScenerySection)
                {
                    PreviousSelectedRangeType = value;
                }
                selectedType = value;
            }
        }
        /// <summary>
        /// The three transition flags share one ShowTransitionsChanged event, and listeners tell
        /// them apart by the property name in the arguments. Each setter raises the event even when
        /// the value does not change.
        /// </summary>
        public bool ShowLaneSectionTransitions
        {
            get => showLaneSectionTransitions;
            set
            {
                showLaneSectionTransitions = value;
                ShowTransitionsChanged?.Invoke(this,
                    new PropertyChangedEventArgs(nameof(ShowLaneSectionTransitions)));
            }
        }

        public bool ShowSceneryTransitions
        {
            get => showSceneryTransitions;
            set
            {
                showSceneryTransitions = value;
                ShowTransitionsChanged?.Invoke(this,
                    new PropertyChangedEventArgs(nameof(ShowSceneryTransitions)));
            }
        }

        public bool ShowSegmentTransitions
        {
            get => showSegmentTransitions;
            set
            {
                showSegmentTransitions = value;
                ShowTransitionsChanged?.Invoke(this,
                    new PropertyChangedEventArgs(nameof(ShowSegmentTransitions)));
            }
        }

        #endregion Properties
        #region Methods

        /// <summary>
        /// Runs after any selection collection changes. sender is that collection and selectionType
        /// is its kind. Handlers are detached first, so the Clear calls below don't re-enter this
        /// method; they are reattached at the end. Example: a lane is added while segments are
        /// selected. The segment collection is cleared, the grid shows the lane, and
        /// SelectionChanged reports Old = Segment, New = Lane.
        /// </summary>
        private void ChangeSelection(object sender, RoadSelectionTypes selectionType)
        {
            UnsubscribeFromCollectionEvents();

            var selection = new List<object>();

            // Each block follows the same rule: a kind other than the changed one is cleared. For
            // the changed kind, its items are copied into the grid selection, but only when sender
            // really is a collection of that element type.
            if (RoadSelectionTypes.HeightPoint != selectionType)
            {
                SelectedHeightPoints.Clear();
            }
            else if (sender is Collection<VMHeightPoint> tempSelectedHeightPoints)
            {
                foreach (var vmHeightPoint in tempSelectedHeightPoints)
                {
                    selection.Add(vmHeightPoint);
                }
            }

            if (RoadSelectionTypes.Lane != selectionType)
            {
                SelectedLanes.Clear();
            }
            else if (sender is Collection<VMBasicLane> tempSelectedLanes)
            {
                foreach (var vmBasicLane in tempSelectedLanes)
                {
                    selection.Add(vmBasicLane);
                }
            }

            if (RoadSelectionTypes.LaneSection != selectionType)
            {
                SelectedLaneSections.Clear();
            }
            else if (sender is Collection<VMRoadLaneSection> tempSelectedLaneSections)
            {
                foreach (var laneSection in tempSelectedLaneSections)
                {
                    selection.Add(laneSection);
                }
            }

            if (RoadSelectionTypes.LateralSlopePoint != selectionType)
            {
                SelectedLateralSlopePoints.Clear();
            }
            else if (sender is Collection<VMLateralSlopePoint> tempSelectedLateralSlopePoints)
            {
                foreach (var vmLateralSlopePoint in tempSelectedLateralSlopePoints)
                {
                    selection.Add(vmLateralSlopePoint);
                }
            }

            if (RoadSelectionTypes.Node != selectionType)
            {
                SelectedNodes.Clear();
            }
            else if (sender is Collection<VMNode> tempSelectedNodes)
            {
                // When the node selection has just become empty but shapes are still selected, the
                // shapes go to the grid and the kind switches to Shape. All blocks after this one
                // then compare against Shape, not Node.
                if (tempSelectedNodes.Count > 0)
                {
                    foreach (var node in tempSelectedNodes)
                    {
                        selection.Add(node);
                    }
                }
                else if (SelectedShapes.Count > 0)
                {
                    foreach (var shape in SelectedShapes)
                        selection.Add(shape);
                    //It has been attempted to connect one shape to another
                    selectionType = RoadSelectionTypes.Shape;
                }
            }

            if (RoadSelectionTypes.PositionMarker != selectionType)
            {
                SelectedPositionMarkers.Clear();
            }
            else if (sender is Collection<VMRoadPositionMarker> tempSelectedPositionMarkers)
            {
                foreach (var vmRoadMarker in tempSelectedPositionMarkers)
                {
                    selection.Add(vmRoadMarker);
                }
            }

            if (RoadSelectionTypes.ScenerySection != selectionType)
            {
                SelectedSceneries.Clear();
            }
            else if (sender is Collection<VMScenery> tempSelectedSceneries)
            {
                foreach (var vmRoadScenery in tempSelectedSceneries)
                {
                    selection.Add(vmRoadScenery);
                }
            }

            if (RoadSelectionTypes.Segment != selectionType)
            {
                SelectedSegments.Clear();
            }
            else if (sender is Collection<VMSegment> tempSelectedSegments)
            {
                foreach (var vmRoadSegment in tempSelectedSegments)
                {
                    selection.Add(vmRoadSegment);
                }
            }

            // Shapes survive a Node change, so nodes and shapes can be selected together. When the
            // kind is Node, sender is the node collection, so the shapes are kept but not added a
            // second time.
            if (RoadSelectionTypes.Shape != selectionType && RoadSelectionTypes.Node != selectionType)
            {
                SelectedShapes.Clear();
            }
            else if (sender is Collection<VMRoadShape> tempSelectedShapes)
            {
                foreach (var vmRoadShape in tempSelectedShapes)
                {
                    selection.Add(vmRoadShape);
                }
            }

            if (RoadSelectionTypes.Surface != selectionType)
            {
                SelectedSurfaces.Clear();
            }
            else if (sender is Collection<VMRoadSurface> tempSelectedSurfaces)
            {
                foreach (var vmRoadSurface in tempSelectedSurfaces)
                {
                    selection.Add(vmRoadSurface);
                }
            }

            if (RoadSelectionTypes.Object != selectionType)
            {
                SelectedTrafficObjects.Clear();
            }
            else if (sender is Collection<VMRoadObject> tempSelectedTrafficObjects)
            {
                foreach (var selectedTrafficObject in tempSelectedTrafficObjects)
                {
                    selection.Add(selectedTrafficObject);
                }
            }

            if (ServiceProviderAdapter.XGrid != null)
            {
                // The grid falls back to the road when the selection is empty, for example after a
                // Clear or a sender of an unexpected type. It also falls back when the grid
                // currently has no selected objects.
                if (ServiceProviderAdapter.XGrid.SelectedObjects == null ||
                    selection.Count == 0)
                {
                    ServiceProviderAdapter.XGrid.SelectedObjects = new object[] { Road };
                }
                else
                {
                    ServiceProviderAdapter.XGrid.SelectedObjects = selection.ToArray();
                }
            }
            // OldSelection must be read from selectedType before the assignment below overwrites
            // it, or old and new would always be equal.
            var eventArgs = new RoadSelectionChangedEventArgs
            {
                OldSelection = selectedType,
                NewSelection = selectionType
            };

            SelectedType = selectionType;

            // During a long-running operation the collections and the grid are still updated, but
            // listeners are not told.
            if (!IsLongRunOperationActive)
            {
                SelectionChanged?.Invoke(this, eventArgs);
            }
            RegisterForCollectionEvents();
        }

        /// <summary>
        /// Collection handlers are detached first, so the Clear inside ShowProperties does not run
        /// ChangeSelection on a manager that is being disposed. After that, the road's event is
        /// detached and the road reference is dropped.
        /// </summary>
        public override void Dispose()
        {
            UnsubscribeFromCollectionEvents();
            Road.SurfaceHandler.FilteredSurfaces.CollectionChanged -= FilteredSurfaces_CollectionChanged;

            ShowProperties();

            if (Road != null)
            {
                Road.UserInterfaceUpdate -= VmRoad_UserInterfaceUpdate;
                Road = null;
            }
        }

        /// <summary>
        /// Forwards any change in the road's filtered surfaces as FilteredSurfacesChanged, with a
        /// fixed description as the property name. Nothing is forwarded while a long-running
        /// operation is active.
        /// </summary>
        private void FilteredSurfaces_CollectionChanged(object sender,
            NotifyCollectionChangedEventArgs e)
        {
            if (!IsLongRunOperationActive)
            {
                FilteredSurfacesChanged?.Invoke(this,
                    new PropertyChangedEventArgs("Filtered surfaces changed"));
            }
        }

        /// <summary>
        /// Passes the manager itself as sender, with empty arguments, to the two-argument overload.
        /// The insert methods use this to send their single update once they finish.
        /// </summary>
        public void FireUserInterfaceUpdate()
        {
            FireUserInterfaceUpdate(this, EventArgs.Empty);
        }

        /// <summary>
        /// Rebuilds the grid contents from the collection of the current selectedType without
        /// changing any collection or raising SelectionChanged. Unlike ChangeSelection, an empty
        /// selection always shows the road, whatever the grid held before.
        /// </summary>
        public void RefreshProperties()
        {
            var selection = new List<object>();
            switch (selectedType)
            {
                case RoadSelectionTypes.HeightPoint:
                    foreach (var heightPoint in SelectedHeightPoints)
                    {
                        selection.Add(heightPoint);
                    }
                    break;

                case RoadSelectionTypes.Lane:
                    foreach (var lane in SelectedLanes)
                    {
                        selection.Add(lane);
                    }
                    break;

                case RoadSelectionTypes.LaneSection:
                    foreach (var laneSection in SelectedLaneSections)
                    {
                        selection.Add(laneSection);
                    }
                    break;

                case RoadSelectionTypes.LateralSlopePoint:
                    foreach (var lateralSlopePoint in SelectedLateralSlopePoints)
                    {
                        selection.Add(lateralSlopePoint);
                    }
                    break;

                case RoadSelectionTypes.Node:
                    // The explicit VMRoadNode loop variable casts each element, so this branch
                    // expects every selected node to be a VMRoadNode.
                    foreach (VMRoadNode node in SelectedNodes)
                    {
                        selection.Add(node);
                    }
                    break;

                case RoadSelectionTypes.Object:
                    foreach (var trafficObject in SelectedTrafficObjects)
                    {
                        selection.Add(trafficObject);
                    }
                    break;

                case RoadSelectionTypes.PositionMarker:
                    foreach (var marker in SelectedPositionMarkers)
                    {
                        selection.Add(marker);
                    }
                    break;

                case RoadSelectionTypes.ScenerySection:
                    foreach (var scenery in SelectedSceneries)
                    {
                        selection.Add(scenery);
                    }
                    break;

                case RoadSelectionTypes.Segment:
                    foreach (var segment in SelectedSegments)
                    {
                        selection.Add(segment);
                    }
                    break;

                case RoadSelectionTypes.Shape:
                    foreach (var shape in SelectedShapes)
                    {
                        selection.Add(shape);
                    }
                    break;

                case RoadSelectionTypes.Surface:
                    foreach (var surface in SelectedSurfaces)
                    {
                        selection.Add(surface);
                    }
                    break;

            }

            // The grid is optional: when it is absent, no grid is updated.
            if (ServiceProviderAdapter.XGrid != null)
            {
                if (selection.Count > 0)
                {
                    ServiceProviderAdapter.XGrid.SelectedObjects = selection.ToArray();
                }
                else
                {
                    ServiceProviderAdapter.XGrid.SelectedObjects = new object[] { Road };
                }
            }
        }

        /// <summary>
        /// Must mirror UnsubscribeFromCollectionEvents exactly. ChangeSelection calls both, and a
        /// mismatch would leave a handler detached or attached twice, so ChangeSelection would run
        /// zero or two times per change.
        /// </summary>
        private void RegisterForCollectionEvents()
        {
            SelectedHeightPoints.CollectionChanged += SelectedHeightPoints_CollectionChanged;
            SelectedLanes.CollectionChanged += SelectedLanes_CollectionChanged;
            SelectedLaneSections.CollectionChanged += SelectedLaneSections_CollectionChanged;
            SelectedLateralSlopePoints.CollectionChanged += SelectedLateralSlopePoints_CollectionChanged;
            SelectedNodes.CollectionChanged += SelectedNodes_CollectionChanged;
            SelectedPositionMarkers.CollectionChanged += SelectedPositionMarkers_CollectionChanged;
            SelectedSceneries.CollectionChanged += SelectedSceneries_CollectionChanged;
            SelectedSegments.CollectionChanged += SelectedSegments_CollectionChanged;
            SelectedShapes.CollectionChanged += SelectedShapes_CollectionChanged;
            SelectedSurfaces.CollectionChanged += SelectedSurfaces_CollectionChanged;
            SelectedTrafficObjects.CollectionChanged += SelectedTrafficObjects_CollectionChanged;
        }

        /// <summary>
        /// Each handler only tags its collection with its selection kind. Handlers that share this
        /// body differ only in the kind they pass, so a new kind needs its own handler here and an
        /// entry in both subscription methods.
        /// </summary>
        private void SelectedHeightPoints_CollectionChanged(object sender,
            NotifyCollectionChangedEventArgs e)
        {
            ChangeSelection(sender, RoadSelectionTypes.HeightPoint);
        }

        private void SelectedLanes_CollectionChanged(object sender,
            NotifyCollectionChangedEventArgs e)
        {
            ChangeSelection(sender, RoadSelectionTypes.Lane);
        }

        private void SelectedLaneSections_CollectionChanged(object sender,
            NotifyCollectionChangedEventArgs e)
        {
            ChangeSelection(sender, RoadSelectionTypes.LaneSection);
        }

        private void SelectedLateralSlopePoints_CollectionChanged(object sender,
            NotifyCollectionChangedEventArgs e)
        {
            ChangeSelection(sender, RoadSelectionTypes.LateralSlopePoint);
        }

        private void SelectedNodes_CollectionChanged(object sender,
            NotifyCollectionChangedEventArgs e)
        {
            ChangeSelection(sender, RoadSelectionTypes.Node);
        }

        private void SelectedPositionMarkers_CollectionChanged(object sender,
            NotifyCollectionChangedEventArgs e)
        {
            ChangeSelection(sender, RoadSelectionTypes.PositionMarker);
        }

        /// <summary>
        /// Scenery changes are reported as ScenerySection, the one kind SelectedType records as a
        /// previous range type whatever its enum position.
        /// </summary>
        private void SelectedSceneries_CollectionChanged(object sender,
            NotifyCollectionChangedEventArgs e)
        {
            ChangeSelection(sender, RoadSelectionTypes.ScenerySection);
        }

        private void SelectedSegments_CollectionChanged(object sender,
            NotifyCollectionChangedEventArgs e)
        {
            ChangeSelection(sender, RoadSelectionTypes.Segment);
        }

        private void SelectedShapes_CollectionChanged(object sender,
            NotifyCollectionChangedEventArgs e)
        {
            ChangeSelection(sender, RoadSelectionTypes.Shape);
        }

        private void SelectedSurfaces_CollectionChanged(object sender,
            NotifyCollectionChangedEventArgs e)
        {
            ChangeSelection(sender, RoadSelectionTypes.Surface);
        }

        private void SelectedTrafficObjects_CollectionChanged(object sender,
            NotifyCollectionChangedEventArgs e)
        {
            ChangeSelection(sender, RoadSelectionTypes.Object);
        }

        /// <summary>
        /// Brings the property grid forward and clears the collection of the current kind. While
        /// handlers are attached, that Clear runs ChangeSelection with an empty sender, so the grid
        /// falls back to the road. If nodes were active and shapes are still selected, the shapes
        /// become the selection and the kind becomes Shape.
        /// </summary>
        public void ShowProperties()
        {
            if (ServiceProviderAdapter.XGrid != null)
            {
                ((IXGrid)ServiceProviderAdapter.XGrid).BringToFront();
            }
            // Only the active kind's collection is cleared here; ChangeSelection has already
            // emptied the others.
            switch (selectedType)
            {
                case RoadSelectionTypes.HeightPoint:
                    SelectedHeightPoints.Clear();
                    break;

                case RoadSelectionTypes.Lane:
                    SelectedLanes.Clear();
                    break;

                case RoadSelectionTypes.LaneSection:
                    SelectedLaneSections.Clear();
                    break;

                case RoadSelectionTypes.LateralSlopePoint:
                    SelectedLateralSlopePoints.Clear();
                    break;

                case RoadSelectionTypes.Node:
                    SelectedNodes.Clear();
                    break;

                case RoadSelectionTypes.Object:
                    SelectedTrafficObjects.Clear();
                    break;

                case RoadSelectionTypes.PositionMarker:
                    SelectedPositionMarkers.Clear();
                    break;

                case RoadSelectionTypes.ScenerySection:
                    SelectedSceneries.Clear();
                    break;

                case RoadSelectionTypes.Segment:
                    SelectedSegments.Clear();
                    break;

                case RoadSelectionTypes.Shape:
                    SelectedShapes.Clear();
                    break;

                case RoadSelectionTypes.Surface:
                    SelectedSurfaces.Clear();
                    break;
            }
        }

        /// <summary>
        /// Relays a chart zoom range to subscribers: start becomes MinValue and end becomes
        /// MaxValue, with no check that start is below end. The object that started the zoom is
        /// passed along as OriginalSource.
        /// </summary>
        public void Synchronize1DZoom(object originalSource, double start, double end)
        {
            Synchronize1DChartZoom?.Invoke(this,
                new Synchronize1DChartZoomEventArgs
                {
                    OriginalSource = originalSource,
                    MaxValue = end,
                    MinValue = start
                });
        }

        /// <summary>
        /// The counterpart of RegisterForCollectionEvents. Each collection must be listed in both
        /// methods.
        /// </summary>
        private void UnsubscribeFromCollectionEvents()
        {
            SelectedHeightPoints.CollectionChanged -= SelectedHeightPoints_CollectionChanged;
            SelectedLanes.CollectionChanged -= SelectedLanes_CollectionChanged;
            SelectedLaneSections.CollectionChanged -= SelectedLaneSections_CollectionChanged;
            SelectedLateralSlopePoints.CollectionChanged -= SelectedLateralSlopePoints_CollectionChanged;
            SelectedNodes.CollectionChanged -= SelectedNodes_CollectionChanged;
            SelectedPositionMarkers.CollectionChanged -= SelectedPositionMarkers_CollectionChanged;
            SelectedSceneries.CollectionChanged -= SelectedSceneries_CollectionChanged;
            SelectedSegments.CollectionChanged -= SelectedSegments_CollectionChanged;
            SelectedShapes.CollectionChanged -= SelectedShapes_CollectionChanged;
            SelectedSurfaces.CollectionChanged -= SelectedSurfaces_CollectionChanged;
            SelectedTrafficObjects.CollectionChanged -= SelectedTrafficObjects_CollectionChanged;
        }

        /// <summary>
        /// Forwards the road's interface updates to this manager's listeners. Nothing is forwarded
        /// during a long-running operation, when the arguments are null, or when a property-changed
        /// notice is for the road's Name.
        /// </summary>
        private void VmRoad_UserInterfaceUpdate(object sender, EventArgs e)
        {
            if (!IsLongRunOperationActive)
            {
                if (e == null)
                {
                    return;
                }
                if(e is PropertyChangedEventArgs eventArgs)
                {
                    // Name changes are the one property change that stops here; every other
                    // property change, and any other argument type, goes on to
                    // FireUserInterfaceUpdate.
                    if (eventArgs.PropertyName.Equals("Name"))
                    {
                        return;
                    }
                }
                FireUserInterfaceUpdate(sender, e);
            }
        }

        /// <summary>
        /// The flag is set around the network insert so that road and surface events raised during
        /// the insert are not forwarded. One update is then sent after the flag is cleared. With no
        /// position given, the default Point (0,0) is passed on.
        /// </summary>
        public VMRoad InsertRoad(Point position = default)
        {
            IsLongRunOperationActive = true;
            var newVMRoad = RoadNetwork.InsertRoad(position);
            IsLongRunOperationActive = false;
            FireUserInterfaceUpdate();
            return newVMRoad;
        }

        /// <summary>
        /// Works like InsertRoad: parameter is passed straight to the network. Events raised while
        /// the junction is inserted are held back, and one update follows.
        /// </summary>
        public VMJunction InsertJunction(object parameter, Point position = default)
        {
            IsLongRunOperationActive = true;
            var newVMJunction = RoadNetwork.InsertJunction(parameter, position);
            IsLongRunOperationActive = false;
            FireUserInterfaceUpdate();
            return newVMJunction;
        }

        #endregion Methods
    }
}

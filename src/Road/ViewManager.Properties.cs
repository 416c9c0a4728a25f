/*
 * Keeps the editor's selection state for a road visualization model. It wraps a DATA.Road in a
 * VMRoad and holds one observable selection collection per selectable item kind, keeping those
 * collections mutually exclusive. Any change to a collection goes through its handler into
 * ChangeSelection. That method detaches all handlers, clears the other kinds, pushes the changed
 * items (or the road when nothing is left) into the XGrid property grid, records the selection
 * type and raises SelectionChanged before reattaching. IsLongRunOperationActive suppresses
 * selection, filtered-surface and model-update notifications, while focused items are held as
 * dependency properties.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using torneTec.Visualization.PropertyGrid;

using System.Windows;
using WPF = System.Windows;
using WPF3D = System.Windows.Media.Media3D;
using WPFMedia = System.Windows.Media;

///////////////////////////////////////////////////////////////////////////////
// namespace(s)
///////////////////////////////////////////////////////////////////////////////
namespace torneTec.QuaraRia.RoadGenerator.GUI.Road {
    #region using

    using Errors;
    using Helpers;
    using Services;
    using Messages;
    using Renderer;
    using Renderer.Overlay;
    using Renderer.CoordinateSystem;
    using ViewItems.RoadItems;
    using ViewItems.RoadItems.Surface;
    using ViewItems.RoadItems.Scenery;
    //
    using DATA = torneTec.QuaraRia.RoadGenerator.Data;
    using ViewItems;
    //
    using WPF = System.Windows;
    using WIN3D = System.Windows.Media.Media3D;
    using WINMEDIA = System.Windows.Media;
    using Mathematics;
    using ViewItems.RoadItems.Lane;

    #endregion using

    ///////////////////////////////////////////////////////////////////////////
    // class ViewManager
    ///////////////////////////////////////////////////////////////////////////
    [Serializable()]
    public class ViewManager : DependencyObject {

        #region members

        // this dependency property holds the focused lane section
        public static DependencyProperty FocusedLaneSection = DependencyProperty.Register("Focused lane section",
            typeof(VMLaneSection), typeof(ViewManager));

        // this dependency property holds the focused scenery section
        public static DependencyProperty FocusedScenerySection = DependencyProperty.Register("Focused scenery section",
            typeof(VMScenery), typeof(ViewManager));

        // this dependency property is used to show that a segment ist the
        // focused one
        public static DependencyProperty FocusedSegment = DependencyProperty.Register("Focused segment",
            typeof(VMSegment), typeof(ViewManager));

        // this dependency property holds the focused surface
        public static DependencyProperty FocusedSurface = DependencyProperty.Register("Focused surface",
            typeof(VMSurface), typeof(ViewManager));

        // if false editing within the road editor is not allowed
        private bool m_allowEditing;

        /// <summary>
        /// Whether context menu entries are shown; the constructor sets it to true and the property
        /// stores and returns it without notification.
        /// </summary>
        private bool m_contextMenuEntriesVisible;

        // if false the segment selection is not highlighted
        private bool m_highlightSelection;

        // if active no selection changes are fired.
        private bool m_isLongRunOperationActive;

        // show all the figurative lane section transitions
        private bool m_showLaneSectionTransitions;

        // show all the figurative scenery transitions
        private bool m_showSceneryTransitions;

        // show all the figurative segment transitions
        private bool m_showSegmentTransitions;

        /// <summary>
        /// Selected height points; after each ChangeSelection at most one of the seven selection
        /// collections still holds items.
        /// </summary>
        private ObservableCollection<VMHeightPoint> m_selectedHeightPoints;

        /// <summary>
        /// Selected lanes; changes are routed to ChangeSelection with SelectionTypes.Lane.
        /// </summary>
        private ObservableCollection<VMBasicLane> m_selectedLanes;

        /// <summary>
        /// Selected lane sections; a change here also makes LaneSection the previous range type.
        /// </summary>
        private ObservableCollection<VMLaneSection> m_selectedLaneSections;

        /// <summary>
        /// Selected lateral slope points; changes are routed with SelectionTypes.LateralSlopePoint.
        /// </summary>
        private ObservableCollection<VMLateralSlopePoint> m_selectedLateralSlopePoints;

        /// <summary>
        /// Selected sceneries; changes are routed with SelectionTypes.ScenerySection.
        /// </summary>
        private ObservableCollection<VMScenery> m_selectedSceneries;

        /// <summary>
        /// Selected segments; a change here also makes Segment the previous range type.
        /// </summary>
        private ObservableCollection<VMSegment> m_selectedSegments;

        /// <summary>
        /// Selected surfaces; changes are routed with SelectionTypes.Surface.
        /// </summary>
        private ObservableCollection<VMSurface> m_selectedSurfaces;

        // root element of the visualisation model
        private VMRoad m_vmRoad;

        /// <summary>
        /// Last selected range-like kind (Segment, LaneSection or ScenerySection); it starts as
        /// Segment and is updated only by the SelectedType setter.
        /// </summary>
        private SelectionTypes m_previousSelectedRangeType;

        /// <summary>
        /// Kind of the current selection; ChangeSelection assigns it only after the event args have
        /// captured the old value.
        /// </summary>
        private SelectionTypes m_selectedType;

        #endregion members

        #region events

        /// <summary>
        /// Raised when the road's filtered surfaces change, unless a long-running operation is
        /// active; the field attribute keeps subscribers out of serialization.
        /// </summary>
        [field: NonSerialized()]
        public event PropertyChangedEventHandler FilteredSurfacesChanged;

        //
        // Summary : event to notify that highlight selection changed.
        //
        [field: NonSerialized()]
        public event PropertyChangedEventHandler HighlightSelectionChanged;

        /// <summary>
        /// Raised by ChangeSelection with the old and new selection kind, except while
        /// IsLongRunOperationActive is true.
        /// </summary>
        [field: NonSerialized()]
        public event EventHandler<SelectionChangedEventArgs> SelectionChanged;

        /// <summary>
        /// Shared by all three transition flags; the PropertyName in the args tells which flag
        /// changed.
        /// </summary>
        [field: NonSerialized()]
        public event PropertyChangedEventHandler ShowTransitionsChanged;

        /// <summary>
        /// Carries the start/end range from Synchronize1DZoom so listening one-dimensional charts
        /// can adopt the same bounds.
        /// </summary>
        [field: NonSerialized()]
        public event EventHandler<Synchronize1DChartZoomEventArgs> Synchronize1DChartZoom;

        //
        // Summary : event to notify if the vizualization must be updated
        //
        [field: NonSerialized()]
        public event EventHandler UserInterfaceUpdate;
        #endregion events

        #region ctor/dtor

        /// <summary>
        /// Builds the visualization model first, then wires model events and the selection
        /// collections, and finally points the property grid at the road.
        /// </summary>
        public ViewManager(DATA.Road road) {

            // The model must exist before the subscriptions and the segment count below, which all
            // read from it.
            m_vmRoad = new VMRoad(road);
            m_vmRoad.UserInterfaceUpdate += new EventHandler(VmRoad_UserInterfaceUpdate);

            // Changes of the filtered surfaces are relayed as FilteredSurfacesChanged by
            // FilteredSurfaces_CollectionChanged.
            m_vmRoad.SurfaceHandler.FilteredSurfaces.CollectionChanged += new System.Collections.Specialized.NotifyCollectionChangedEventHandler(FilteredSurfaces_CollectionChanged);

            // Editing is allowed by default; the property stores the flag without raising any
            // event.
            m_allowEditing = true;

            m_contextMenuEntriesVisible = true;

            // Each collection is created and subscribed at once; ChangeSelection later detaches
            // and reattaches these same handlers around every selection change.
            m_selectedHeightPoints = new ObservableCollection<VMHeightPoint>();
            m_selectedHeightPoints.CollectionChanged += new System.Collections.Specialized.NotifyCollectionChangedEventHandler(
                SelectedHeightPoints_CollectionChanged);

            m_selectedLanes = new ObservableCollection<VMBasicLane>();
            m_selectedLanes.CollectionChanged += new System.Collections.Specialized.NotifyCollectionChangedEventHandler(
                SelectedLanes_CollectionChanged);

            m_selectedLaneSections = new ObservableCollection<VMLaneSection>();
            m_selectedLaneSections.CollectionChanged += new System.Collections.Specialized.NotifyCollectionChangedEventHandler(
                SelectedLaneSections_CollectionChanged);

            m_selectedLateralSlopePoints = new ObservableCollection<VMLateralSlopePoint>();
            m_selectedLateralSlopePoints.CollectionChanged += new System.Collections.Specialized.NotifyCollectionChangedEventHandler(
                SelectedLateralSlopePoints_CollectionChanged);

            m_selectedSceneries = new ObservableCollection<VMScenery>();
            m_selectedSceneries.CollectionChanged += new System.Collections.Specialized.NotifyCollectionChangedEventHandler(
                SelectedSceneries_CollectionChanged);

            m_selectedSegments = new ObservableCollection<VMSegment>();
            m_selectedSegments.CollectionChanged += new System.Collections.Specialized.NotifyCollectionChangedEventHandler(
                SelectedSegments_CollectionChanged);

            m_selectedSurfaces = new ObservableCollection<VMSurface>();
            m_selectedSurfaces.CollectionChanged += new System.Collections.Specialized.NotifyCollectionChangedEventHandler(
                SelectedSurfaces_CollectionChanged);

            // Highlighting starts off for large roads: with 201 segments it is false and a
            // GUI_ROAD_HIGHLIGHT_SELECTION message is submitted, while exactly 200 keeps it true.
            // The field is set directly, so HighlightSelectionChanged is not raised here.
            if (m_vmRoad.SegmentHandler.Segments.Count > 200) {
                m_highlightSelection = false;
                MessageManager.Instance.Submit(new GUI_ROAD_HIGHLIGHT_SELECTION());
            } else {
                m_highlightSelection = true;
            }

            // Only segment transitions start visible; the lane section and scenery flags keep
            // their default false.
            m_showSegmentTransitions = true;
            // Segment is the starting previous range type, although no selection has been made
            // yet.
            m_previousSelectedRangeType = SelectionTypes.Segment;

            // With nothing selected yet, the grid shows the road itself, matching the fallback at
            // the end of ChangeSelection.
            ServiceProviderAdapter.XGrid.SelectedObjects = new VMRoad[] { m_vmRoad };
        }

        #endregion ctor/dtor

        #region properties

        /// <summary>
        /// Plain flag with no change notification; the constructor sets it to true.
        /// </summary>
        public bool AllowEditing {
            get { return m_allowEditing; }
            set { m_allowEditing = value; }
        }

        public bool ContextMenuEntriesVisible {
            get { return m_contextMenuEntriesVisible; }
            set { m_contextMenuEntriesVisible = value; }
        }

        // sets highlight selection on or off
        public bool HighlightSelection {
            get { return m_highlightSelection; }
            // Raises HighlightSelectionChanged on every assignment, even when the value does not
            // change.
            set {
                m_highlightSelection = value;
                // inform other subscribers of the change
                HighlightSelectionChanged(this, new PropertyChangedEventArgs("HighlightSelection"));
            }
        }

        /// <summary>
        /// While true, ChangeSelection still clears collections and updates the grid but skips
        /// SelectionChanged, and filtered-surface and model-update notifications are dropped;
        /// resetting it to false does not replay them.
        /// </summary>
        public bool IsLongRunOperationActive {
            get { return m_isLongRunOperationActive; }
            set { m_isLongRunOperationActive = value; }
        }

        // retrieve the Road that is associated with the visualization model
        public VMRoad Road {
            // The same VMRoad instance for the life of this manager; it is created in the
            // constructor and not replaced in this class.
            get { return m_vmRoad; }
        }

        /// <summary>
        /// Returns the live collection: adding or removing items runs ChangeSelection, which
        /// empties every other selection kind.
        /// </summary>
        public ObservableCollection<VMHeightPoint> SelectedHeightPoints {
            get { return m_selectedHeightPoints; }
        }

        /// <summary>
        /// Live collection; changing it runs ChangeSelection with SelectionTypes.Lane.
        /// </summary>
        public ObservableCollection<VMBasicLane> SelectedLanes {
            get { return m_selectedLanes; }
        }

        /// <summary>
        /// Live collection; changing it runs ChangeSelection with SelectionTypes.LaneSection.
        /// </summary>
        public ObservableCollection<VMLaneSection> SelectedLaneSections {
            get { return m_selectedLaneSections; }
        }

        /// <summary>
        /// Live collection; changing it runs ChangeSelection with SelectionTypes.LateralSlopePoint.
        /// </summary>
        public ObservableCollection<VMLateralSlopePoint> SelectedLateralSlopePoints {
            get { return m_selectedLateralSlopePoints; }
        }

        /// <summary>
        /// Live collection; changing it runs ChangeSelection with SelectionTypes.ScenerySection.
        /// </summary>
        public ObservableCollection<VMScenery> SelectedSceneries {
            get { return m_selectedSceneries; }
        }

        /// <summary>
        /// Clearing this collection while segments are selected makes the grid fall back to showing
        /// the road.
        /// </summary>
        public ObservableCollection<VMSegment> SelectedSegments {
            get { return m_selectedSegments; }
        }

        /// <summary>
        /// Live collection; changing it runs ChangeSelection with SelectionTypes.Surface.
        /// </summary>
        public ObservableCollection<VMSurface> SelectedSurfaces {
            get { return m_selectedSurfaces; }
        }

        /// <summary>
        /// Read-only; it changes only when SelectedType is assigned one of the three range kinds.
        /// </summary>
        public SelectionTypes PreviousSelectedRangeType {
            get { return m_previousSelectedRangeType; }
        }

        public SelectionTypes SelectedType {
            get { return m_selectedType; }
            // Only Segment, LaneSection and ScenerySection update the previous range type. For
            // example, selecting lane sections and then a lane leaves PreviousSelectedRangeType at
            // LaneSection while SelectedType becomes Lane. Assigning this property does not touch
            // the collections or raise events.
            set {
                switch (value) {
                    case SelectionTypes.Segment:
                    case SelectionTypes.LaneSection:
                    case SelectionTypes.ScenerySection:
                        m_previousSelectedRangeType = value;
                        break;
                }
                m_selectedType = value;
            }
        }

        // sets transitions visibility for lane sections on or off
        public bool ShowLaneSectionTransitions {
            get { return m_showLaneSectionTransitions; }
            // Raises ShowTransitionsChanged on every assignment, naming this property so listeners
            // can tell the three flags apart.
            set {
                m_showLaneSectionTransitions = value;
                // inform other subscribers of the change
                ShowTransitionsChanged(this, new PropertyChangedEventArgs("ShowLaneSectionTransitions"));
            }
        }

        // sets transitions visibility for scenery objects on or off
        public bool ShowSceneryTransitions {
            get { return m_showSceneryTransitions; }
            // Same pattern as the lane section flag, with ShowSceneryTransitions as the property
            // name.
            set {
                m_showSceneryTransitions = value;
                // inform other subscribers of the change
                ShowTransitionsChanged(this, new PropertyChangedEventArgs("ShowSceneryTransitions"));
            }
        }

        // sets transitions visibility for segments on or off
        public bool ShowSegmentTransitions {
            get { return m_showSegmentTransitions; }
            // Same pattern again; this is the only transition flag the constructor turns on.
            set {
                m_showSegmentTransitions = value;
                // inform other subscribers of the change
                ShowTransitionsChanged(this, new PropertyChangedEventArgs("ShowSegmentTransitions"));
            }
        }
        #endregion properties

        #region methods

        //
        // Summary : Function updates the selection after one of the
        //           selection collections changed
        private void ChangeSelection(object sender, SelectionTypes selectionType) {
            // Handlers are detached first so clearing the other collections below does not
            // re-enter ChangeSelection; removal with a new delegate works because delegates with
            // the same target and method compare equal.
            UnregisterFromCollectionEvents();

            // check if sceneries are affected
            if (SelectionTypes.ScenerySection != selectionType) {
                // Every kind other than the changed one is emptied, so only one selection kind
                // stays populated.
                SelectedSceneries.Clear();
            } else {
                // The sender is cast back to its element type; when the cast yields null the grid
                // keeps whatever it showed before.
                ObservableCollection<VMScenery> collection = sender as ObservableCollection<VMScenery>;
                if (null != collection) {
                    List<  VMScenery> vmSceneryList = new List<VMScenery>();
                    foreach (VMScenery vmScenery in collection) {
                        vmSceneryList.Add(vmScenery);
                    }
                    // Items are copied into a new array, so the grid gets a snapshot; an empty
                    // collection gives an empty array, which the fallback below replaces with the
                    // road.
                    ServiceProviderAdapter.XGrid.SelectedObjects = vmSceneryList.ToArray();
                }
            }

            // check LateralSlopePoints
            if (SelectionTypes.LateralSlopePoint != selectionType) {
                SelectedLateralSlopePoints.Clear();
            } else {
                ObservableCollection<VMLateralSlopePoint> collection = sender as ObservableCollection<VMLateralSlopePoint>;
                if (null != collection) {
                    List< VMLateralSlopePoint> vmSlopePointList = new List<VMLateralSlopePoint>();
                    foreach (VMLateralSlopePoint vmSlopePoint in collection) {
                        vmSlopePointList.Add(vmSlopePoint);
                    }
                    ServiceProviderAdapter.XGrid.SelectedObjects = vmSlopePointList.ToArray();
                }
            }

            // check HeightPoints
            if (SelectionTypes.HeightPoint != selectionType) {
                SelectedHeightPoints.Clear();
            } else {
                ObservableCollection<VMHeightPoint> collection = sender as ObservableCollection<VMHeightPoint>;
                if (null != collection) {
                    List<  VMHeightPoint> vmHeightPointList = new List<VMHeightPoint>();
                    foreach (VMHeightPoint vmHeightPoint in collection) {
                        vmHeightPointList.Add(vmHeightPoint);
                    }
                    ServiceProviderAdapter.XGrid.SelectedObjects = vmHeightPointList.ToArray();
                }
            }

            // check for lanes
            if (SelectionTypes.Lane != selectionType) {
                SelectedLanes.Clear();
            } else {
                ObservableCollection<VMBasicLane> collection = sender as ObservableCollection<VMBasicLane>;
                if (null != collection) {
                    List<VMBasicLane> vmLaneList = new List<VMBasicLane>();
                    foreach (VMBasicLane vmLane in collection) {
                        vmLaneList.Add(vmLane);
                    }
                    ServiceProviderAdapter.XGrid.SelectedObjects = vmLaneList.ToArray();
                }
            }

            // check for lane sections
            if (SelectionTypes.LaneSection != selectionType) {
                SelectedLaneSections.Clear();
            } else {
                ObservableCollection<VMLaneSection> collection = sender as ObservableCollection<VMLaneSection>;
                if (null != collection) {
                    List<VMLaneSection> vmLaneSectionList = new List<VMLaneSection>();
                    foreach (VMLaneSection vmLaneSection in collection) {
                        vmLaneSectionList.Add(vmLaneSection);
                    }
                    ServiceProviderAdapter.XGrid.SelectedObjects = vmLaneSectionList.ToArray();
                }
            }

            // check for surfaces
            if (SelectionTypes.Surface != selectionType) {
                SelectedSurfaces.Clear();
            } else {
                ObservableCollection<VMSurface> collection = sender as ObservableCollection<VMSurface>;
                if (null != collection) {
                    List<VMSurface> vmSurfaceList = new List<VMSurface>();
                    foreach (VMSurface vmSurface in collection) {
                        vmSurfaceList.Add(vmSurface);
                    }
                    ServiceProviderAdapter.XGrid.SelectedObjects = vmSurfaceList.ToArray();
                }
            }

            // check for segments
            if (SelectionTypes.Segment != selectionType) {
                SelectedSegments.Clear();
            } else {
                ObservableCollection<VMSegment> collection = sender as ObservableCollection<VMSegment>;
                if (null != collection) {
                    List<VMSegment> vmSegmentList = new List<VMSegment>();
                    foreach (VMSegment vmSegment in collection) {
                        vmSegmentList.Add(vmSegment);
                    }
                    // Only the branch matching selectionType can assign the grid, so the order of
                    // these checks does not decide what the grid shows.
                    ServiceProviderAdapter.XGrid.SelectedObjects = vmSegmentList.ToArray();
                }
            }
            // if nothing is selected, show the road in the property grid
            if (((object[])ServiceProviderAdapter.XGrid.SelectedObjects).Length == 0) {
                // For example, deselecting the last segment leaves an empty VMSegment array in the
                // grid, its length is 0, and the road is shown instead.
                ServiceProviderAdapter.XGrid.SelectedObjects = new object[] { this.Road };
            }

            // fire selection changed event
            SelectionChangedEventArgs eventArgs = new SelectionChangedEventArgs();
            // The old kind is read from the field before SelectedType is assigned below; doing it
            // the other way round would make OldSelection equal NewSelection.
            eventArgs.OldSelection = m_selectedType;
            eventArgs.NewSelection = selectionType;

            // remember selected type
            SelectedType = selectionType;

            // SelectedType has already been updated at this point even during long-running
            // operations; only the notification is skipped.
            if (!m_isLongRunOperationActive) {
                SelectionChanged(this, eventArgs);
            }

            // Handlers are reattached only after SelectionChanged, so collection changes made by
            // its subscribers are not routed back into ChangeSelection.
            RegisterForCollectionEvents();
        }

        // event handler of the filtered surfaces collection changed event
        // that informs all subscribers about changes of the filtered surfaces
        private void FilteredSurfaces_CollectionChanged(object sender,
                           System.Collections.Specialized.NotifyCollectionChangedEventArgs e) {

            // The return comes before the null check, so nothing is raised while a long-running
            // operation is active.
            if (IsLongRunOperationActive) {
                return;
            }

            if (null != FilteredSurfacesChanged) {
                FilteredSurfacesChanged(this, new PropertyChangedEventArgs("Filtered surfaces changed"));
            }
        }

        //
        // Summary : this functions allows other classes to fire
        //           the UserInterfaceUpdate event
        public void FireUserInterfaceUpdate() {
            // Raises the event with this manager as sender, whereas VmRoad_UserInterfaceUpdate
            // forwards the model's sender; this method does not check IsLongRunOperationActive.
            if (UserInterfaceUpdate != null)
                UserInterfaceUpdate(this, new EventArgs());
        }

        //
        // Summary : Registers for collection changed events.
        private void RegisterForCollectionEvents() {
            // Mirror of UnregisterFromCollectionEvents. Each call adds one subscription per
            // collection, so calling it without a matching unregister would run ChangeSelection
            // twice per change.
            SelectedHeightPoints.CollectionChanged += new System.Collections.Specialized.NotifyCollectionChangedEventHandler(
                SelectedHeightPoints_CollectionChanged);
            SelectedLanes.CollectionChanged += new System.Collections.Specialized.NotifyCollectionChangedEventHandler(
                SelectedLanes_CollectionChanged);
            SelectedLaneSections.CollectionChanged += new System.Collections.Specialized.NotifyCollectionChangedEventHandler(
                SelectedLaneSections_CollectionChanged);
            SelectedLateralSlopePoints.CollectionChanged += new System.Collections.Specialized.NotifyCollectionChangedEventHandler(
                SelectedLateralSlopePoints_CollectionChanged);
            SelectedSceneries.CollectionChanged += new System.Collections.Specialized.NotifyCollectionChangedEventHandler(
                SelectedSceneries_CollectionChanged);
            SelectedSegments.CollectionChanged += new System.Collections.Specialized.NotifyCollectionChangedEventHandler(
                SelectedSegments_CollectionChanged);
            SelectedSurfaces.CollectionChanged += new System.Collections.Specialized.NotifyCollectionChangedEventHandler(
                SelectedSurfaces_CollectionChanged);
        }

        //
        // Summary : Callback that is fired when the height point
        //           selection changed
        private void SelectedHeightPoints_CollectionChanged(object sender,
            System.Collections.Specialized.NotifyCollectionChangedEventArgs e) {

            // Each handler passes the raising collection as sender together with its kind;
            // ChangeSelection uses both to pick the branch that feeds the grid.
            ChangeSelection(sender, SelectionTypes.HeightPoint);
        }

        //
        // Summary : Callback that is fired when the lane selection changed
        private void SelectedLanes_CollectionChanged(object sender,
            System.Collections.Specialized.NotifyCollectionChangedEventArgs e) {

            // Lane changes have no focus property and do not affect PreviousSelectedRangeType.
            ChangeSelection(sender, SelectionTypes.Lane);
        }

        //
        // Summary : Callback that is fired when the lane section
        //           selection changed
        private void SelectedLaneSections_CollectionChanged(object sender,
            System.Collections.Specialized.NotifyCollectionChangedEventArgs e) {

            // Lane section changes also set PreviousSelectedRangeType to LaneSection through
            // SelectedType.
            ChangeSelection(sender, SelectionTypes.LaneSection);
        }

        //
        // Summary : Callback that is fired when the lateral slope point
        //           selection changed
        private void SelectedLateralSlopePoints_CollectionChanged(object sender,
            System.Collections.Specialized.NotifyCollectionChangedEventArgs e) {

            // Lateral slope point changes are a non-range kind, so the previous range type is left
            // as it was.
            ChangeSelection(sender, SelectionTypes.LateralSlopePoint);
        }

        //
        // Summary : Callback that is fired when the scenery selection changed
        private void SelectedSceneries_CollectionChanged(object sender,
            System.Collections.Specialized.NotifyCollectionChangedEventArgs e) {

            // Scenery changes map to ScenerySection, which also updates PreviousSelectedRangeType
            // through SelectedType.
            ChangeSelection(sender, SelectionTypes.ScenerySection);
        }

        //
        // Summary : Callback that is fired when the segment selection changed
        private void SelectedSegments_CollectionChanged(object sender,
            System.Collections.Specialized.NotifyCollectionChangedEventArgs e) {

            // Segment changes also set PreviousSelectedRangeType to Segment.
            ChangeSelection(sender, SelectionTypes.Segment);
        }

        //
        // Summary : Callback that is fired when the surface selection changed
        private void SelectedSurfaces_CollectionChanged(object sender,
            System.Collections.Specialized.NotifyCollectionChangedEventArgs e) {

            // Surface changes are a non-range kind, although surfaces do have a focus property in
            // SetValue.
            ChangeSelection(sender, SelectionTypes.Surface);
        }

        /// <summary>
        /// Stores a focused item in the dependency property for the given kind; HeightPoint, Lane
        /// and LateralSlopePoint have no such property and are ignored. The inner calls resolve to
        /// DependencyObject.SetValue because their first argument is a DependencyProperty.
        /// </summary>
        public void SetValue(SelectionTypes selectionType, object value) {
            switch (selectionType) {
                case SelectionTypes.Segment:
                    // WPF checks the value against the registered VMSegment type, so a value of
                    // another type throws, while null is accepted.
                    SetValue(FocusedSegment, value);
                    break;

                case SelectionTypes.Surface:
                    SetValue(FocusedSurface, value);
                    break;

                case SelectionTypes.LaneSection:
                    SetValue(FocusedLaneSection, value);
                    break;

                case SelectionTypes.ScenerySection:
                    SetValue(FocusedScenerySection, value);
                    break;
            }

        }

        //
        // Summary : Function shows road root properties in XGrid.
        //
        public void ShowRoadProperties() {
            ((IXGrid)ServiceProviderAdapter.XGrid).BringToFront();

            // Clearing the collection of the current kind fires its handler, so ChangeSelection
            // runs for that kind and, if it held items, ends with the road in the grid. The other
            // kinds are already empty from the last ChangeSelection.
            switch (m_selectedType) {
                case SelectionTypes.ScenerySection:
                    SelectedSceneries.Clear();
                    break;
                case SelectionTypes.HeightPoint:
                    SelectedHeightPoints.Clear();
                    break;
                case SelectionTypes.Lane:
                    SelectedLanes.Clear();
                    break;
                case SelectionTypes.LaneSection:
                    SelectedLaneSections.Clear();
                    break;
                case SelectionTypes.LateralSlopePoint:
                    SelectedLateralSlopePoints.Clear();
                    break;
                case SelectionTypes.Surface:
                    SelectedSurfaces.Clear();
                    break;
                case SelectionTypes.Segment:
                    SelectedSegments.Clear();
                    break;
            }
        }

        //
        // Summary : Function synchronize the minimum and maximum values of all 1d-charts.
        //
        public void Synchronize1DZoom(double start, double end) {
            // start becomes MinValue and end becomes MaxValue; for example, Synchronize1DZoom(100,
            // 250) sends the range 100 to 250 with no ordering or range check.
            Synchronize1DChartZoom(this, new Synchronize1DChartZoomEventArgs() { MaxValue = end, MinValue = start });
        }

        //
        // Summary : Unregisters from collection changed events.
        private void UnregisterFromCollectionEvents() {
            // Each removal builds a new delegate that matches the attached one by target and
            // method; removing a handler that is not attached does nothing.
            SelectedHeightPoints.CollectionChanged -= new System.Collections.Specialized.NotifyCollectionChangedEventHandler(
                SelectedHeightPoints_CollectionChanged);
            SelectedLanes.CollectionChanged -= new System.Collections.Specialized.NotifyCollectionChangedEventHandler(
                SelectedLanes_CollectionChanged);
            SelectedLaneSections.CollectionChanged -= new System.Collections.Specialized.NotifyCollectionChangedEventHandler(
                SelectedLaneSections_CollectionChanged);
            SelectedLateralSlopePoints.CollectionChanged -= new System.Collections.Specialized.NotifyCollectionChangedEventHandler(
                SelectedLateralSlopePoints_CollectionChanged);
            SelectedSceneries.CollectionChanged -= new System.Collections.Specialized.NotifyCollectionChangedEventHandler(
                SelectedSceneries_CollectionChanged);
            SelectedSegments.CollectionChanged -= new System.Collections.Specialized.NotifyCollectionChangedEventHandler(
                SelectedSegments_CollectionChanged);
            SelectedSurfaces.CollectionChanged -= new System.Collections.Specialized.NotifyCollectionChangedEventHandler(
                SelectedSurfaces_CollectionChanged);
        }

        //
        // Summary : The event handler is fired when something in the vm road
        //           hierarchy changed
        private void VmRoad_UserInterfaceUpdate(object sender, EventArgs e) {
            // Model updates are dropped during long-running operations, as are calls with null
            // event args.
            if (!IsLongRunOperationActive) {
                if (null == e) {
                    return;
                }
                // changes of the Name property are ignored
                if ((e is PropertyChangedEventArgs) && (((PropertyChangedEventArgs)e).PropertyName.Equals("Name"))) {
                    // Only a PropertyChangedEventArgs whose PropertyName is exactly Name, compared
                    // case-sensitively, is filtered out; any other args are forwarded with the
                    // model's original sender.
                    return;
                }

                // inform the subscribers that something in the visualization
                // data model has changed. This is because for example the
                // renderer only handle's one way connections
                UserInterfaceUpdate(sender, e);
            }
        }

        #endregion methods
    }

    ///////////////////////////////////////////////////////////////////////////
    // class SelectionChangedEventArgs
    //-------------------------------------------------------------------------
    // This one is used for communication between view and tool
    ///////////////////////////////////////////////////////////////////////////
    [Serializable()]
    public class SelectionChangedEventArgs : EventArgs {

        // selection type before and after the change
        public SelectionTypes OldSelection { get; set; }
        /// <summary>
        /// Set by ChangeSelection to the kind whose collection triggered the change.
        /// </summary>
        public SelectionTypes NewSelection { get; set; }
        #region ctor/dtor

        /// <summary>
        /// Parameterless; ChangeSelection fills both kinds through the property setters after
        /// construction.
        /// </summary>
        public SelectionChangedEventArgs() {
        }

        #endregion ctor/dtor
    }
}

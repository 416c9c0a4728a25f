/*
 * Wraps a road network model in a view model for the GUI's property grid and editors. It mirrors
 * the model's roads, junctions, position markers, signal groups, routes and environment objects as
 * wrapper collections, and keeps those collections in step through the model's collection-changed
 * events. The constructor builds wrappers for the items already present and then subscribes. Each
 * collection handler creates wrappers on Add, finds them by reference on Remove and disposes them
 * on Reset. Editing calls such as InsertRoad, InsertJunction or RemoveRoute change only the model
 * and rely on those handlers to update the wrapper lists, while per-item UI-update and
 * property-reference events are relayed through this object's own events and Dispose detaches
 * every subscription.
 */
namespace torneTec.QuaraRia.RoadGenerator.GUI.RoadNetwork
{
    using torneTec.Common;
    using torneTec.ScenarioManagement.ScenarioAccess.Data.AliasSupport.Interfaces;
    using torneTec.ScenarioManagement.ScenarioAccess.Data.Core.Utils.Interfaces;
    using torneTec.Visualization;
    using torneTec.Visualization.PropertyGrid;
    using torneTec.Visualization.PropertyGrid.ContextMenu;
    using torneTec.ScenarioManagement.ScenarioAccess.Data.Road;
    using torneTec.ScenarioManagement.ScenarioAccess.Data.Road.Interfaces;
    using torneTec.QuaraRia.RoadGenerator.GUI.Junction;
    using torneTec.QuaraRia.RoadGenerator.GUI.Properties;
    using torneTec.QuaraRia.RoadGenerator.GUI.Road;
    using torneTec.QuaraRia.RoadGenerator.GUI.XGrid;
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Collections.Specialized;
    using System.ComponentModel;
    using System.Linq;
    using System.Windows;
    using System.Windows.Forms;
   
    /// <summary>
    /// Represents VMRoadNetwork
    /// </summary>
    [Serializable]
    public class VMRoadNetwork : VMPropertyReferenceContainer
    {
        /// <summary>
        /// Holds the RoadNetwork
        /// </summary>
        private RoadNetwork encapsulatedObject;

        /// <summary>
        /// The line interpretation
        /// </summary>
        private VMLineInterpretationTypes lineInterpretation;

        /// <summary>
        /// Holds the UserSignalList
        /// </summary>
        private VMUserSignalList userSignalList;

        /// <summary>
        /// Initializes a new instance of the <see cref="VMRoadNetwork"/> class.
        /// </summary>
        /// <param name="roadNetwork">The road network.</param>
        public VMRoadNetwork(RoadNetwork roadNetwork)
            : base(roadNetwork)
        {
            // The model is stored here as well as in the base class; every property below reads
            // and writes through it, so the only model value this wrapper keeps a copy of is the
            // line interpretation.
            this.encapsulatedObject = roadNetwork;
            // Subscribed before the wrappers are built, so model property changes are forwarded to
            // the grid from the start; Dispose removes this handler again.
            this.encapsulatedObject.PropertyChanged += this.EncapsulatedObject_PropertyChanged;

            // Add Roads
            foreach (Road road in this.encapsulatedObject.Roads)
            {
                // Each road gets a wrapper whose UI-update and property-reference events are
                // relayed through this network's events. The same wrapper instance goes into both
                // RoadHandler and RoadNetworkItems, which is why the removal paths take it out of
                // both lists.
                VMRoad r = new VMRoad(road);
                r.UserInterfaceUpdate += this.Road_UserInterfaceUpdate;
                r.ShowPropertyReference += this.Road_ShowPropertyReference;
                this.RoadHandler.Add(r);
                this.RoadNetworkItems.Add(r);
            }

            // Add Junctions
            foreach (Junction junction in this.encapsulatedObject.Junctions)
            {
                // Junctions follow the same pattern as roads: one wrapper shared between
                // JunctionHandler and the mixed RoadNetworkItems list, with both of its events
                // relayed.
                VMJunction r = new VMJunction(junction);
                r.UserInterfaceUpdate += this.Junction_UserInterfaceUpdate;
                r.ShowPropertyReference += this.Junction_ShowPropertyReference;
                this.JunctionHandler.Add(r);
                this.RoadNetworkItems.Add(r);
            }

            // Add PositionMarkers
            foreach (PositionMarker positionMarker in this.encapsulatedObject.ReadOnlyPositionMarkerList)
            {
                // GetPositionMarkerWrapper returns null for markers whose Type is neither Road nor
                // Junction, and such markers are left out of PositionMarkers.
                VMPositionMarker w = this.GetPositionMarkerWrapper(positionMarker);
                if (w != null)
                {
                    this.PositionMarkers.Add(w);
                }
            }

            // Add V2XSignalGroups
            foreach (V2XSignalGroup v2XSignalGroup in this.encapsulatedObject.ReadOnlySignalGroupList)
            {
                // Signal group wrappers get no subscriptions from this class, so disposing them is
                // all that is needed when they go away.
                VMJunctionSignalGroup w = new(v2XSignalGroup);
                this.SignalGroups.Add(w);
            }
           
            // Add Routes
            foreach (Route route in this.encapsulatedObject.Routes)
            {
                // Only the route's section collection is watched, and any change to it is relayed
                // as RouteChanged.
                VMRoute r = new VMRoute(route);
                r.RouteSections.CollectionChanged += this.RouteSections_CollectionChanged;
                this.Routes.Add(r);
            }

            // Add Traffic Objects
            foreach (EnvironmentObject environmentObject in encapsulatedObject.ReadOnlyEnvironmentObjectList)
            {
                // Environment objects whose Type is neither Road nor Junction get no wrapper and
                // never appear in TrafficObjects.
                VMRoadNetworkObject w = this.GetRoadNetworkObjectWrapper(environmentObject);
                if (w != null)
                {
                    this.TrafficObjects.Add(w);
                }
            }

            // Initialize Line Interpretation
            switch (this.encapsulatedObject.LineInterpretation)
            {
                // The model value is mapped once into the cached field. Because torneTec shares
                // its branch with default, every model value other than ISO ends up as torneTec.
                case LineInterpretationTypes.torneTec:
                default:
                    this.lineInterpretation = VMLineInterpretationTypes.torneTec;
                    break;
                case LineInterpretationTypes.ISO:
                    this.lineInterpretation = VMLineInterpretationTypes.ISO;
                    break;

            }

            // Add Userdefined Signals
            this.userSignalList = new VMUserSignalList(this.encapsulatedObject.UserSignals);

            // Add event handlers
            this.encapsulatedObject.Junctions.CollectionChanged += this.Junctions_CollectionChanged;
            // From here on, additions and removals in the model are mirrored by the handlers below
            // instead of by the loops above. Dispose has to undo each of these subscriptions.
            this.encapsulatedObject.ReadOnlyEnvironmentObjectList.CollectionChangedEvent += this.EnvironmentObjectList_CollectionChangedEvent;
            this.encapsulatedObject.ReadOnlyPositionMarkerList.CollectionChangedEvent += this.PositionMarkerList_CollectionChangedEvent;
            this.encapsulatedObject.ReadOnlySignalGroupList.CollectionChangedEvent += this.ReadOnlySignalGroupListOnCollectionChangedEvent;

            // Roads and routes use the standard CollectionChanged event, while the read-only lists
            // above use their own CollectionChangedEvent; both deliver
            // NotifyCollectionChangedEventArgs to their handlers.
            this.encapsulatedObject.Roads.CollectionChanged += this.Roads_CollectionChanged;
            this.encapsulatedObject.Routes.CollectionChanged += this.Routes_CollectionChanged;
            // Property-reference requests raised on the model are resolved to the matching wrapper
            // in EncapsulatedObject_ShowPropertyReferenceEvent.
            this.encapsulatedObject.ShowPropertyReferenceEvent += this.EncapsulatedObject_ShowPropertyReferenceEvent;
        }

        /// <summary>
        /// Occurs when route changed.
        /// </summary>
        [field: NonSerialized]
        public event EventHandler RouteChanged;

        /// <summary>
        /// Occurs when UI should to be updated.
        /// </summary>
        [field: NonSerialized]
        public event EventHandler UserInterfaceUpdate;

        /// <summary>
        /// Occurs when someone wants to display the property reference
        /// </summary>
        [field: NonSerialized]
        public event EventHandler<RoadNetworkShowPropertyReferenceEventArgs> ShowPropertyReference;

        #region Properites

        #region Collection Properites

        /// <summary>
        /// Gets the junction handler list.
        /// </summary>
        [Browsable(false)]
        public ObservableCollection<VMJunction> JunctionHandler { get; } = new();

        /// <summary>
        /// Gets the position markers.
        /// </summary>
        [Browsable(false)]
        public ObservableCollection<VMPositionMarker> PositionMarkers { get; } = new();

        /// <summary>
        /// Gets the signal groups.
        /// </summary>
        /// <value>
        /// The signal groups.
        /// </value>
        [Browsable(false)]
        public ObservableCollection<VMJunctionSignalGroup> SignalGroups { get; } = new();

        /// <summary>
        /// Gets the road handler list.
        /// </summary>
        [Browsable(false)]
        public ObservableCollection<VMRoad> RoadHandler { get; } = new();

        /// <summary>
        /// Gets the road network items.
        /// </summary>
        [Browsable(false)]
        public ObservableCollection<VMRoadNetworkElement> RoadNetworkItems { get; } = new();

        /// <summary>
        /// Gets the routes.
        /// </summary>
        [Browsable(false)]
        public ObservableCollection<VMRoute> Routes { get; } = new();

        /// <summary>
        /// Gets the traffic objects.
        /// </summary>
        [Browsable(false)]
        public ObservableCollection<VMRoadNetworkObject> TrafficObjects { get; } = new();

        #endregion

        #region General

        /// <summary>
        /// Gets or sets the author.
        /// </summary>
        [LocalizedCategory("XGrid_RoadNetworkCategory")]
        [LocalizedDescription("XGrid_RoadNetworkAuthorDescription")]
        [LocalizedDisplayName("XGrid_RoadNetworkAuthor")]
        [SortOrder(88)]
        [HelpID(528482440)]
        public string Author
        {
            // This property writes straight to the model and raises no change here. If the model
            // raises PropertyChanged for it, EncapsulatedObject_PropertyChanged forwards that name
            // to the grid.
            get { return this.encapsulatedObject.Author; }
            set { this.encapsulatedObject.Author = value; }
        }

        /// <summary>
        /// Gets the creation date.
        /// </summary>
        [LocalizedCategory("XGrid_RoadNetworkCategory")]
        [LocalizedDescription("XGrid_RoadNetworkCreationDateDescription")]
        [LocalizedDisplayName("XGrid_RoadNetworkCreationDate")]
        [SortOrder(86)]
        [TypeConverter(typeof(DateTimeConverter))]
        [HelpID(528482441)]
        public DateTime CreationDate
        {
            // There is no setter, so the value cannot be edited. The DateTimeConverter attribute
            // controls how the date is converted to text for display.
            get { return this.encapsulatedObject.CreationDate; }
        }

        /// <summary>
        /// Gets or sets the description.
        /// </summary>
        [LocalizedCategory("XGrid_RoadNetworkCategory")]
        [LocalizedDescription("XGrid_RoadNetworkDescriptionDescription")]
        [LocalizedDisplayName("XGrid_RoadNetworkDescription")]
        [SortOrder(90)]
        [HelpID(528482442)]
        public string Description
        {
            get { return this.encapsulatedObject.Description; }
            set
            {
                this.encapsulatedObject.Description = value;
                // Raised explicitly after the model write, under the same name the grid binds to.
                this.FirePropertyChangedEvent("Description");
            }
        }

        /// <summary>
        /// Gets or sets the height interpolation.
        /// </summary>
        [LocalizedCategory("XGrid_RoadNetworkCategory")]
        [LocalizedDescription("XGrid_RoadNetworkHeightInterpolationDescription")]
        [LocalizedDisplayName("XGrid_RoadNetworkHeightInterpolation")]
        [SortOrder(80)]
        [HelpID(528482443)]
        public VMInterpolationTypes HeightInterpolation
        {
            get
            {
                VMInterpolationTypes result;
                // Maps the model enum to the view enum: Cubic and Linear map one to one, and every
                // other model value is shown as Smooth.
                switch (this.encapsulatedObject.HeightInterpolation)
                {
                    case InterpolationTypes.Cubic:
                        result = VMInterpolationTypes.Cubic;
                        break;

                    case InterpolationTypes.Linear:
                        result = VMInterpolationTypes.Linear;
                        break;

                    default:
                        result = VMInterpolationTypes.Smooth;
                        break;
                }

                return result;
            }
            set
            {
                InterpolationTypes type;
                // This is the reverse mapping. Any view value other than Cubic or Linear is stored
                // as Smooth, so reading back a stored Smooth still gives Smooth.
                switch (value)
                {
                    case VMInterpolationTypes.Cubic:
                        type = InterpolationTypes.Cubic;
                        break;

                    case VMInterpolationTypes.Linear:
                        type = InterpolationTypes.Linear;
                        break;

                    default:
                        type = InterpolationTypes.Smooth;
                        break;
                }

                // Raised after the model is updated, so bound views read the mapped value back
                // through the getter.
                this.encapsulatedObject.HeightInterpolation = type;
                this.FirePropertyChangedEvent("HeightInterpolation");
            }
        }

        /// <summary>
        /// Gets or sets whether the line curvature should be calculated using an implicit link to the following point 
        /// or presentation will be shortened (StartOffsetFix [m]) to a last point of a road and then next road will be linked continuously with a offset (StartOffset=StartOffsetFix+LengthOfAlignmentCircleArc) 
        /// handling the offset of the lane center curve to a road lane center curve)              
        /// </summary>
        [LocalizedCategory("XGrid_RoadNetworkCategory")]
        [LocalizedDescription("XGrid_RoadNetworkLineCurvatureLinkDescription")]
        [LocalizedDisplayName("XGrid_RoadNetworkLineCurvatureLink")]
        [SortOrder(85)]
        [HelpID(528482728)]
        public VMLineCurvatureLinkTypes LineCurvatureLink
        {
            get
            {
                VMLineCurvatureLinkTypes result;
                // Only Exact reads as Exact; Normal and any other model value read as Normal.
                switch (this.encapsulatedObject.LineCurvatureLink)
                {
                    case LineCurvatureLinkTypes.Normal:
                        result = VMLineCurvatureLinkTypes.Normal;
                        break;

                    case LineCurvatureLinkTypes.Exact:
                        result = VMLineCurvatureLinkTypes.Exact;
                        break;

                    default:
                        result = VMLineCurvatureLinkTypes.Normal;
                        break;
                }

                return result;
            }
            set
            {
                LineCurvatureLinkTypes type;
                // The setter mirrors the getter: only Exact is stored as Exact, and everything
                // else is stored as Normal.
                switch (value)
                {
                    case VMLineCurvatureLinkTypes.Normal:
                        type = LineCurvatureLinkTypes.Normal;
                        break;

                    case VMLineCurvatureLinkTypes.Exact:
                        type = LineCurvatureLinkTypes.Exact;
                        break;

                    default:
                        type = LineCurvatureLinkTypes.Normal;
                        break;
                }

                this.encapsulatedObject.LineCurvatureLink = type;
            }
        }

        /// <summary>
        /// Gets or sets the type of the traffic.
        /// </summary>
        [LocalizedCategory("XGrid_RoadNetworkCategory")]
        [LocalizedDescription("XGrid_RoadNetworkTrafficTypeDescription")]
        [LocalizedDisplayName("XGrid_RoadNetworkTrafficType")]
        [SortOrder(60)]
        [HelpID(528482444)]
        public TrafficTypes TrafficType
        {
            get { return this.encapsulatedObject.TrafficType; }
            set { this.encapsulatedObject.TrafficType = value; }
        }

        /// <summary>
        /// Gets or sets if you want to import userDefined signals from an existing road network.
        /// </summary>
        [ExtendedActionButton("XGrid_UserSignalEditButton", typeof(Resources), ActionButtonType.Default)]
        [LocalizedCategory("XGrid_RoadNetworkCategory")]
        [LocalizedDescription("XGrid_RoadNetworkImportUserSignalsDescription")]
        [LocalizedDisplayName("XGrid_RoadNetworkImportUserSignals")]
        [SortOrder(45)]
        [HelpID(528482445)]
        public bool ImportUserSignals
        {
            // Always reads false because the property acts as an action button in the grid. The
            // assigned value is ignored, since any assignment runs the import dialog.
            get { return false; }
            set
            {
                // Opens a file dialog whose filter allows .rd files. The import runs only when the
                // user confirms with OK and at least one file was chosen, and only the first
                // selected file is used.
                DSCFileDialogWrapper dialog = new();
                dialog.CreateFileDialog(true, "Road network file (.rd)|*.rd", false, Resources.ImportUserSignalDialog);
                DialogResult result = dialog.ShowDialog();
                string path = dialog.SelectedFiles.FirstOrDefault();
                if (result == DialogResult.OK && !string.IsNullOrEmpty(path))
                {
                    this.encapsulatedObject.ImportUserSignalsFromRoadNetwork(path);
                    // Raised only after a successful import so the grid refreshes this row;
                    // nothing is raised when the dialog is cancelled.
                    this.FirePropertyChangedEvent("ImportUserSignals");
                }
            }
        }

        /// <summary>
        /// Gets or sets the type of the line interpretation.
        /// </summary>
        [LocalizedCategory("XGrid_RoadNetworkCategory")]
        [LocalizedDescription("XGrid_RoadNetworkLineInterpretationDescription")]
        [LocalizedDisplayName("XGrid_RoadNetworkLineInterpretation")]
        [SortOrder(70)]
        [HelpID(528482446)]
        public VMLineInterpretationTypes LineInterpretation
        {
            // Returns the cached field rather than reading the model. The constructor sets the
            // field, and both the setter and EncapsulatedObject_PropertyChanged keep it in step.
            get { return this.lineInterpretation; }
            set
            {
                // The cache, the model and then every road wrapper are updated in that order, so
                // the network and all current roads end up with the same interpretation.
                this.lineInterpretation = value;

                // Any view value other than ISO is written to the model as torneTec.
                switch (value)
                {
                    case VMLineInterpretationTypes.torneTec:
                    default:
                        this.encapsulatedObject.LineInterpretation = LineInterpretationTypes.torneTec;
                        break;

                    case VMLineInterpretationTypes.ISO:
                        this.encapsulatedObject.LineInterpretation = LineInterpretationTypes.ISO;
                        break;
                }

                foreach (VMRoad road in this.RoadHandler)
                {
                    road.LineInterpretation = value;
                }

                this.FirePropertyChangedEvent("LineInterpretation");
            }
        }

        /// <summary>
        /// Gets or sets the name.
        /// </summary>
        [LocalizedCategory("XGrid_RoadNetworkCategory")]
        [LocalizedDescription("XGrid_RoadNetworkNameDescription")]
        [LocalizedDisplayName("XGrid_RoadNetworkName")]
        [ReadOnly(true)]
        [SortOrder(100)]
        [HelpID(528482447)]
        public string Name
        {
            // The ReadOnly attribute only stops editing in the grid; code can still set the name
            // through this setter.
            get { return this.encapsulatedObject.Name; }
            set { this.encapsulatedObject.Name = value; }
        }

        /// <summary>
        /// Gets or sets the open drive export configuration path.
        /// </summary>
        [LocalizedCategory("XGrid_RoadNetworkCategory")]
        [LocalizedDescription("XGrid_OpenDriveExportConfigurationPathDescription")]
        [LocalizedDisplayName("XGrid_OpenDriveExportConfigurationPath")]
        [SortOrder(55)]
        [AllowAliasSupport(false)]
        [HelpID(528482822)]
        public string OpenDriveExportConfigurationPath
        {
            get { return this.encapsulatedObject.OpenDriveExportConfigurationPath; }
            set { this.encapsulatedObject.OpenDriveExportConfigurationPath = value; }
        }

        #endregion

        #region V2X Parameters

        /// <summary>
        /// Gets or sets the country identifier/validity code. The ISO/TS 14823 defines a code to validate the V2X message 
        /// for a specific country. The validity code is added to the ITS station ID, 
        /// which is mandatory to be set by the station provider.
        /// </summary>
        [LocalizedCategory("XGrid_V2XCategory")]
        [LocalizedDescription("XGrid_V2XCountryCodeDescription")]
        [LocalizedDisplayName("XGrid_V2XCountryCode")]
        [SortOrder(100)]
        [HelpID(503316497)]
        public string CountryCode
        {
            // Passed straight through to the model, with no change event raised here.
            get { return this.encapsulatedObject.CountryCode; }
            set { this.encapsulatedObject.CountryCode = value; }
        }

        /// <summary>
        /// Gets or sets the ID which is identifying the region for that the traffic signal info was valid (ETSI ITS-G5 Regional Extension, TS 103 724).
        /// </summary>
        [LocalizedCategory("XGrid_V2XCategory")]
        [LocalizedDescription("XGrid_V2XRegionIDDescription")]
        [LocalizedDisplayName("XGrid_V2XRegionID")]
        [SortOrder(90)]
        [HelpID(503316498)]
        public int RegionID
        {
            get { return this.encapsulatedObject.RegionID; }
            set { this.encapsulatedObject.RegionID = value; }
        }

        #endregion



        /// <summary>
        /// Gets the user defined signals.
        /// </summary>
        [LocalizedCategory("XGrid_RoadNetworkCategory")]
        [LocalizedDescription("XGrid_RoadNetworkUserSignalsDescription")]
        [LocalizedDisplayName("XGrid_RoadNetworkUserSignals")]
        [SortOrder(50)]
        [HelpID(528482448)]
        public VMUserSignalList UserSignals
        {
            // The list wrapper is created once in the constructor from the model's user signals,
            // and this getter returns null after Dispose.
            get { return this.userSignalList; }
        }

        /// <summary>
        /// Gets or sets the version.
        /// </summary>
        [Browsable(false)]
        public int Version
        {
            get { return this.encapsulatedObject.Version; }
            // Hidden from the grid, but it still raises a change so that bound views see the new
            // version.
            set { this.encapsulatedObject.Version = value; this.FirePropertyChangedEvent("Version"); }
        }

        #endregion Properites

        /// <summary>
        /// Modifies the context menu items, except for the import user signals property.
        /// </summary>
        /// <param name="items">The context menu.</param>
        /// <param name="propertyName">Name of the property</param>
        protected override void ModifyContextMenuItems(CustomContextMenuItems items, string? propertyName)
        {
            // A null property name falls through to the base behaviour, because the
            // null-conditional call yields null and null == true is false. For the import button
            // row the base step is skipped, so its context menu items stay as they were passed in.
            if (propertyName?.Equals("ImportUserSignals") == true)
            {
                return;
            }

            base.ModifyContextMenuItems(items, propertyName);
        }

        /// <summary>
        /// Called when road network elment property changed.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="PropertyChangedEventArgs"/> instance containing the event data.</param>
        private void EncapsulatedObject_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only changes raised by a RoadNetwork get the line-interpretation resync; changes
            // from other senders are just forwarded.
            if (sender is RoadNetwork)
            {
                if (e.PropertyName == "LineInterpretation")
                {
                    // Detached while the view value is updated, so the setter's write back to the
                    // model cannot call this handler again and recurse. It is reattached right
                    // after.
                    this.encapsulatedObject.PropertyChanged -= this.EncapsulatedObject_PropertyChanged;

                    // Model values other than the two listed leave the cached value unchanged.
                    // Assigning through the property rather than the field also pushes the value
                    // to every road wrapper and raises the change.
                    switch (this.encapsulatedObject.LineInterpretation)
                    {
                        case LineInterpretationTypes.torneTec:
                            this.LineInterpretation = VMLineInterpretationTypes.torneTec;
                            break;

                        case LineInterpretationTypes.ISO:
                            this.LineInterpretation = VMLineInterpretationTypes.ISO;
                            break;
                    }

                    this.encapsulatedObject.PropertyChanged += this.EncapsulatedObject_PropertyChanged;
                }
            }

            // Every model property change, including LineInterpretation, is re-raised under the
            // same name so the grid refreshes that row.
            this.FirePropertyChangedEvent(e.PropertyName);
        }

        /// <summary>
        /// Show the property reference by using the help from the road network
        /// </summary>
        /// <param name="sender">The property reference</param>
        /// <param name="callerList">Caller List</param>
        private void EncapsulatedObject_ShowPropertyReferenceEvent(IPropertyReference sender, ref List<IPropertyReferenceContainer> callerList)
        {
            // Only RoadDataPropertyReference requests are handled, and other reference types are
            // ignored. The reference's owner is compared by reference with the wrapped object of
            // each wrapper kind, and the first match wins.
            if (sender is RoadDataPropertyReference propertyReference)
            {
                VMBase callWrapper = null;
                object owner = propertyReference.Owner;

                // The road network iteself
                if (owner is RoadNetwork && this.encapsulatedObject == owner)
                {
                    // The network answers for itself only when the owner is the very instance it
                    // wraps, not just any RoadNetwork.
                    callWrapper = this;
                }

                // A road
                if (owner is Road)
                {
                    // A linear search. If the owner has no wrapper, callWrapper stays null and no
                    // event is raised.
                    foreach (VMRoad item in this.RoadHandler)
                    {
                        if (item.EncapsulatedObject == owner)
                        {
                            callWrapper = item;
                            break;
                        }
                    }
                }

                // A Junction
                if (owner is Junction)
                {
                    foreach (VMJunction item in this.JunctionHandler)
                    {
                        if (item.EncapsulatedObject == owner)
                        {
                            callWrapper = item;
                            break;
                        }
                    }
                }

                // A Route
                if (owner is Route)
                {
                    foreach (VMRoute item in this.Routes)
                    {
                        if (item.EncapsulatedObject == owner)
                        {
                            callWrapper = item;
                            break;
                        }
                    }
                }

                // A RouteSection
                if (owner is RouteSection)
                {
                    // Route sections live inside route wrappers, so both levels are searched. The
                    // inner break only leaves the section loop, and the null check below then
                    // stops the outer loop once a match is found.
                    foreach (VMRoute item in this.Routes)
                    {
                        foreach (VMRouteSection section in item.RouteSections)
                        {
                            if (section.EncapsulatedObject == owner)
                            {
                                callWrapper = section;
                                break;
                            }
                        }

                        if (callWrapper != null)
                        {
                            break;
                        }
                    }
                }

                // A PostionMarker
                if (owner is PositionMarker)
                {
                    foreach (VMPositionMarker item in this.PositionMarkers)
                    {
                        if (item.EncapsulatedObject == owner)
                        {
                            callWrapper = item;
                            break;
                        }
                    }
                }

                // A RoadNetworkObject
                if (owner is EnvironmentObject)
                {
                    // Environment objects are looked up only among TrafficObjects, so an object
                    // that got no wrapper cannot be resolved.
                    foreach (VMRoadNetworkObject item in this.TrafficObjects)
                    {
                        if (item.EncapsulatedObject == owner)
                        {
                            callWrapper = item;
                            break;
                        }
                    }
                }

                if (callWrapper != null)
                {
                    // The resolved wrapper is both the sender and the payload of the event, and
                    // the second event argument is passed as null.
                    this.ShowPropertyReference?.Invoke(callWrapper, new RoadNetworkShowPropertyReferenceEventArgs(callWrapper, null));
                }
            }
        }

        /// <summary>
        /// Called when environment object list has changed.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="NotifyCollectionChangedEventArgs"/> instance containing the event data.</param>
        private void EnvironmentObjectList_CollectionChangedEvent(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Mirrors changes in the model's environment object list into TrafficObjects.
            switch (e.Action)
            {
                case NotifyCollectionChangedAction.Add:
                    if (e.NewItems.Count > 0)
                    {
                        foreach (EnvironmentObject item in e.NewItems)
                        {
                            VMRoadNetworkObject wrapperObject = this.GetRoadNetworkObjectWrapper(item);
                            if (wrapperObject != null)
                            {
                                // The wrapper is inserted at the starting index reported by the
                                // model; objects for which no wrapper is created are skipped.
                                this.TrafficObjects.Insert(e.NewStartingIndex, wrapperObject);
                            }
                        }
                    }

                    break;
                case NotifyCollectionChangedAction.Move:
                    // A move shifts the wrapper from the old index to the new one without creating
                    // or disposing anything.
                    this.TrafficObjects.Move(e.OldStartingIndex, e.NewStartingIndex);
                    break;
                case NotifyCollectionChangedAction.Remove:
                    if (e.OldItems.Count > 0)
                    {
                        foreach (EnvironmentObject item in e.OldItems)
                        {
                            // The wrapper is found by comparing its wrapped object by reference;
                            // if none matches, that removal is ignored.
                            VMRoadNetworkObject removeObject = null;
                            foreach (VMRoadNetworkObject roadNetworkObject in this.TrafficObjects)
                            {
                                if (roadNetworkObject.EncapsulatedObject == item)
                                {
                                    removeObject = roadNetworkObject;
                                    break;
                                }
                            }

                            if (removeObject != null)
                            {
                                // This class attached no handlers to traffic object wrappers, so
                                // disposing the wrapper and removing it from the list is all that
                                // is needed.
                                removeObject.Dispose();
                                this.TrafficObjects.Remove(removeObject);
                            }
                        }
                    }

                    break;
                case NotifyCollectionChangedAction.Replace:
                    // Replace makes no change to TrafficObjects.
                    break;
                case NotifyCollectionChangedAction.Reset:
                    // Reset disposes every wrapper and then clears the list, because a Reset event
                    // carries no old items to match against.
                    foreach (VMRoadNetworkObject item in this.TrafficObjects)
                    {
                        item.Dispose();
                    }

                    this.TrafficObjects.Clear();
                    break;
            }
        }

        /// <summary>
        /// Gets the position marker wrapper.
        /// </summary>
        /// <param name="p">The PositionMarker.</param>
        /// <returns>VMPositionMarker.</returns>
        private VMPositionMarker GetPositionMarkerWrapper(PositionMarker p)
        {
            // Chooses the wrapper class from the marker's Type: Road gives a road marker wrapper
            // and Junction gives a junction marker wrapper. Any other Type returns null, which
            // callers treat as not shown. The as cast yields null if the object's class does not
            // match its Type.
            VMPositionMarker result = null;
            switch (p.Type)
            {
                case RoadNetworkTypes.Road:
                    result = new VMRoadPositionMarker(p as RoadPositionMarker);
                    break;
                case RoadNetworkTypes.Junction:
                    result = new VMJunctionPositionMarker(p as JunctionPositionMarker);
                    break;
            }

            return result;
        }

        /// <summary>
        /// Gets the road network object wrapper.
        /// </summary>
        /// <param name="o">The EnvironmentObject.</param>
        /// <returns>VMRoadNetworkObject.</returns>
        private VMRoadNetworkObject GetRoadNetworkObjectWrapper(EnvironmentObject o)
        {
            // Same selection as for position markers, but for environment objects: Road and
            // Junction types get their own wrapper class, and any other Type returns null.
            VMRoadNetworkObject result = null;
            switch (o.Type)
            {
                case RoadNetworkTypes.Road:
                    result = new VMRoadObject(o as RoadObject);
                    break;
                case RoadNetworkTypes.Junction:
                    result = new VMJunctionObject(o as JunctionObject);
                    break;
            }

            return result;
        }

        /// <summary>
        /// Called when junction has changed.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="EventArgs"/> instance containing the event data.</param>
        private void Junction_UserInterfaceUpdate(object sender, EventArgs e)
        {
            // Re-raised with the original sender, so listeners on this network can tell which
            // junction asked for the update.
            this.UserInterfaceUpdate?.Invoke(sender, e);
        }

        /// <summary>
        /// Called when junctions collection has changed.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="NotifyCollectionChangedEventArgs"/> instance containing the event data.</param>
        private void Junctions_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Keeps JunctionHandler and RoadNetworkItems in step with the model's junctions.
            switch (e.Action)
            {
                case NotifyCollectionChangedAction.Add:
                    if (e.NewItems.Count > 0)
                    {
                        foreach (Junction item in e.NewItems)
                        {
                            // Wired the same way as in the constructor. The wrapper goes into
                            // JunctionHandler at the model's index but is appended to
                            // RoadNetworkItems, which mixes roads and junctions and so does not
                            // follow model order.
                            VMJunction wrapperObject = new VMJunction(item);
                            wrapperObject.UserInterfaceUpdate += this.Junction_UserInterfaceUpdate;
                            wrapperObject.ShowPropertyReference += this.Junction_ShowPropertyReference;
                            this.JunctionHandler.Insert(e.NewStartingIndex, wrapperObject);
                            this.RoadNetworkItems.Add(wrapperObject);
                        }
                    }

                    break;
                case NotifyCollectionChangedAction.Move:
                    // Only JunctionHandler is reordered; RoadNetworkItems keeps its existing
                    // order.
                    this.JunctionHandler.Move(e.OldStartingIndex, e.NewStartingIndex);
                    break;
                case NotifyCollectionChangedAction.Remove:
                    if (e.OldItems.Count > 0)
                    {
                        foreach (Junction item in e.OldItems)
                        {
                            VMJunction removeObject = null;
                            foreach (VMJunction junction in this.JunctionHandler)
                            {
                                if (junction.EncapsulatedObject == item)
                                {
                                    removeObject = junction;
                                    break;
                                }
                            }

                            if (removeObject != null)
                            {
                                // Both relayed handlers are detached before Dispose so the
                                // disposed wrapper no longer reaches this network, and then the
                                // wrapper leaves both lists.
                                removeObject.UserInterfaceUpdate -= this.Junction_UserInterfaceUpdate;
                                removeObject.ShowPropertyReference -= this.Junction_ShowPropertyReference;
                                removeObject.Dispose();
                                this.JunctionHandler.Remove(removeObject);
                                this.RoadNetworkItems.Remove(removeObject);
                            }
                        }
                    }

                    break;
                case NotifyCollectionChangedAction.Reset:
                    // Each junction wrapper is detached, disposed and taken out of
                    // RoadNetworkItems one at a time, because RoadNetworkItems also holds roads
                    // and cannot simply be cleared.
                    foreach (VMJunction item in this.JunctionHandler)
                    {
                        item.ShowPropertyReference -= this.Junction_ShowPropertyReference;
                        item.UserInterfaceUpdate -= this.Junction_UserInterfaceUpdate;
                        item.Dispose();
                        this.RoadNetworkItems.Remove(item);
                    }

                    this.JunctionHandler.Clear();
                    break;
            }

            // Raised after every junction collection change, whatever the action, with this
            // network as sender so the UI redraws.
            this.UserInterfaceUpdate?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Called when junction has changed.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="EventArgs"/> instance containing the event data.</param>
        private void Junction_ShowPropertyReference(object sender, RoadNetworkShowPropertyReferenceEventArgs e)
        {
            this.ShowPropertyReference?.Invoke(sender, e);
        }

        /// <summary>
        /// Called when position marker list has changed.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="NotifyCollectionChangedEventArgs"/> instance containing the event data.</param>
        private void PositionMarkerList_CollectionChangedEvent(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Applies the same add, move, remove and reset pattern as the environment object
            // handler, this time to PositionMarkers.
            switch (e.Action)
            {
                case NotifyCollectionChangedAction.Add:
                    if (e.NewItems.Count > 0)
                    {
                        foreach (PositionMarker item in e.NewItems)
                        {
                            VMPositionMarker wrapperObject = this.GetPositionMarkerWrapper(item);
                            if (wrapperObject != null)
                            {
                                this.PositionMarkers.Insert(e.NewStartingIndex, wrapperObject);
                            }
                        }
                    }

                    break;
                case NotifyCollectionChangedAction.Move:
                    this.PositionMarkers.Move(e.OldStartingIndex, e.NewStartingIndex);
                    break;
                case NotifyCollectionChangedAction.Remove:
                    if (e.OldItems.Count > 0)
                    {
                        foreach (PositionMarker item in e.OldItems)
                        {
                            VMPositionMarker removeObject = null;
                            foreach (VMPositionMarker positionMarker in this.PositionMarkers)
                            {
                                if (positionMarker.EncapsulatedObject == item)
                                {
                                    removeObject = positionMarker;
                                    break;
                                }
                            }

                            if (removeObject != null)
                            {
                                // This class attached no handlers to marker wrappers, so disposing
                                // the wrapper and removing it is all that is needed.
                                removeObject.Dispose();
                                this.PositionMarkers.Remove(removeObject);
                            }
                        }
                    }

                    break;
                case NotifyCollectionChangedAction.Replace:
                    break;
                case NotifyCollectionChangedAction.Reset:
                    foreach (VMPositionMarker item in this.PositionMarkers)
                    {
                        item.Dispose();
                    }

                    // Reset disposes all marker wrappers before clearing, since the event supplies
                    // no old items.
                    this.PositionMarkers.Clear();
                    break;
            }
        }

        /// <summary>
        /// Removes the road network element.
        /// </summary>
        /// <param name="item">The VMRoadNetworkElement.</param>
        public void RemoveRoadNetworkElement(VMRoadNetworkElement item)
        {
            // This only changes the model. The road or junction collection handler then detaches,
            // disposes and removes the matching wrapper. Element types other than Road and
            // Junction are ignored.
            switch (item.Type)
            {
                case RoadNetworkElementTypes.Road:
                    this.encapsulatedObject.Roads.Remove((item as VMRoad).EncapsulatedObject);
                    break;
                case RoadNetworkElementTypes.Junction:
                    this.encapsulatedObject.Junctions.Remove((item as VMJunction).EncapsulatedObject);
                    break;
            }
        }

        /// <summary>
        /// Removes the route.
        /// </summary>
        /// <param name="route">The VM Route.</param>
        public void RemoveRoute(VMRoute route)
        {
            // As with elements, Routes_CollectionChanged removes and disposes the wrapper once the
            // model's route list reports the removal.
            this.encapsulatedObject.Routes.Remove(route.EncapsulatedObject);
        }

        /// <summary>
        /// Called when road has changed.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="EventArgs"/> instance containing the event data.</param>
        private void Road_UserInterfaceUpdate(object sender, EventArgs e)
        {
            this.UserInterfaceUpdate?.Invoke(sender, e);
        }

        /// <summary>
        /// Occurs when roads collection was changed.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="NotifyCollectionChangedEventArgs"/> instance containing the event data.</param>
        private void Roads_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Follows the same pattern as the junction handler, this time for roads in RoadHandler
            // and RoadNetworkItems.
            switch (e.Action)
            {
                case NotifyCollectionChangedAction.Add:
                    if (e.NewItems.Count > 0)
                    {
                        foreach (Road item in e.NewItems)
                        {
                            // Relaying both events of the new wrapper lets this network pass on UI
                            // updates and property-reference requests from any road, including
                            // roads added after construction.
                            var wrapperObject = new VMRoad(item);
                            wrapperObject.ShowPropertyReference += this.Road_ShowPropertyReference;
                            wrapperObject.UserInterfaceUpdate += this.Road_UserInterfaceUpdate;

                            this.RoadHandler.Insert(e.NewStartingIndex, wrapperObject);
                            this.RoadNetworkItems.Add(wrapperObject);
                        }
                    }

                    break;
                case NotifyCollectionChangedAction.Move:
                    // As with junctions, a move reorders only RoadHandler.
                    this.RoadHandler.Move(e.OldStartingIndex, e.NewStartingIndex);
                    break;
                case NotifyCollectionChangedAction.Remove:
                    if (e.OldItems.Count > 0)
                    {
                        foreach (Road item in e.OldItems)
                        {
                            VMRoad removeObject = null;
                            // A linear scan that compares the wrapped road by reference; a road
                            // without a wrapper is skipped.
                            foreach (VMRoad road in this.RoadHandler)
                            {
                                if (road.EncapsulatedObject == item)
                                {
                                    removeObject = road;
                                    break;
                                }
                            }

                            if (removeObject != null)
                            {
                                // Handlers are detached before Dispose so the disposed wrapper
                                // cannot raise events into this network, and then it leaves both
                                // lists.
                                removeObject.ShowPropertyReference -= this.Road_ShowPropertyReference;
                                removeObject.UserInterfaceUpdate -= this.Road_UserInterfaceUpdate;
                                removeObject.Dispose();
                                this.RoadHandler.Remove(removeObject);
                                this.RoadNetworkItems.Remove(removeObject);
                            }
                        }
                    }

                    break;
                case NotifyCollectionChangedAction.Reset:
                    // Road wrappers are removed individually from RoadNetworkItems, because that
                    // list still holds junction wrappers that must stay.
                    foreach (VMRoad item in this.RoadHandler)
                    {
                        item.ShowPropertyReference -= this.Road_ShowPropertyReference;
                        item.UserInterfaceUpdate -= this.Road_UserInterfaceUpdate;
                        item.Dispose();
                        this.RoadNetworkItems.Remove(item);
                    }

                    this.RoadHandler.Clear();
                    break;
            }

            // Raised after any road collection change, with this network as sender.
            this.UserInterfaceUpdate?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Called when road has changed.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="EventArgs"/> instance containing the event data.</param>
        private void Road_ShowPropertyReference(object sender, RoadNetworkShowPropertyReferenceEventArgs e)
        {
            this.ShowPropertyReference?.Invoke(sender, e);
        }

        /// <summary>
        /// Called when [route section collection changed].
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="EventArgs"/> instance containing the event data.</param>
        private void RouteSections_CollectionChanged(object sender, EventArgs e)
        {
            // A change in any route's section list is reported as RouteChanged, with that section
            // collection as the sender.
            this.RouteChanged?.Invoke(sender, e);
        }

        /// <summary>
        /// Called when routes collection changed.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="NotifyCollectionChangedEventArgs"/> instance containing the event data.</param>
        private void Routes_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Route wrappers are kept only in Routes. Unlike roads and junctions, they are not
            // added to RoadNetworkItems, and no UserInterfaceUpdate is raised here.
            switch (e.Action)
            {
                case NotifyCollectionChangedAction.Add:
                    if (e.NewItems.Count > 0)
                    {
                        foreach (Route item in e.NewItems)
                        {
                            var wrapperObject = new VMRoute(item);
                            // Subscribing to the section list is what feeds RouteChanged; the
                            // matching unsubscription happens on Remove, on Reset and in Dispose.
                            wrapperObject.RouteSections.CollectionChanged += this.RouteSections_CollectionChanged;
                            this.Routes.Insert(e.NewStartingIndex, wrapperObject);
                        }
                    }

                    break;
                case NotifyCollectionChangedAction.Move:
                    this.Routes.Move(e.OldStartingIndex, e.NewStartingIndex);
                    break;
                case NotifyCollectionChangedAction.Remove:
                    if (e.OldItems.Count > 0)
                    {
                        foreach (Route item in e.OldItems)
                        {
                            VMRoute removeObject = null;
                            foreach (VMRoute route in this.Routes)
                            {
                                if (route.EncapsulatedObject == item)
                                {
                                    removeObject = route;
                                    break;
                                }
                            }

                            if (removeObject != null)
                            {
                                // Unsubscribed before Dispose, so the removed route no longer
                                // raises RouteChanged.
                                removeObject.RouteSections.CollectionChanged -= this.RouteSections_CollectionChanged;
                                removeObject.Dispose();
                                this.Routes.Remove(removeObject);
                            }
                        }
                    }

                    break;
                case NotifyCollectionChangedAction.Replace:
                    // Replace makes no change to Routes.
                    break;
                case NotifyCollectionChangedAction.Reset:
                    foreach (VMRoute item in this.Routes)
                    {
                        // Each route wrapper loses its section subscription before disposal, and
                        // the list is cleared afterwards because Reset supplies no old items.
                        item.RouteSections.CollectionChanged -= this.RouteSections_CollectionChanged;
                        item.Dispose();
                    }

                    this.Routes.Clear();
                    break;
            }
        }

        /// <summary>
        /// Seperates the road at the location with the specified offset.
        /// </summary>
        /// <param name="road">The road.</param>
        /// <param name="location">The location.</param>
        /// <param name="zoomLevel">The zoom level.</param>
        /// <param name="offset">The offset.</param>
        public void SeperateRoadAt(VMRoad road, VMSplineVector location, int zoomLevel, double offset = 0)
        {
            // Splitting is delegated to the model using the wrapped road and location. Any change
            // the model makes to its road list reaches the wrappers through
            // Roads_CollectionChanged.
            this.encapsulatedObject.SeperateRoadAt(road.EncapsulatedObject, location.EncapsulatedObject, zoomLevel, offset);
        }

        /// <summary>
        /// Inserts the junction.
        /// </summary>
        /// <param name="parameter">The parameter.</param>
        /// <param name="position">The position.</param>
        /// <returns>VMJunction</returns>
        public VMJunction InsertJunction(object parameter, System.Windows.Point position = default)
        {
            // The current junction count gives both the number in the default name and the index
            // where the new wrapper is expected. For example, with 2 junctions the index is 2, the
            // name ends in 3 and JunctionHandler[2] is returned.
            int index = this.JunctionHandler.Count;
            // The wrapper from Create is used only to set up the junction. The method returns the
            // wrapper that Junctions_CollectionChanged creates for its model object, not this one.
            VMJunction junction = VMJunction.Create();
            junction.Name = Resources.DefaultName_Junction + " " + (index + 1);
            junction.Position.X = position.X;
            junction.Position.Y = position.Y;
            // parameter must not be null. "2" or "Junction2" removes the first connection point,
            // "4" or "Junction4" adds one, and any other value keeps the points Create produced. A
            // parameter that is not a string matches none of these.
            if (parameter.Equals("2") || parameter.Equals("Junction2"))
            {
                junction.RemoveConnectionPoint(junction.JunctionConnectionPoints[0]);
            }

            if (parameter.Equals("4") || parameter.Equals("Junction4"))
            {
                junction.AddConnectionPoint();
            }

            // Adding to the model raises the junction collection event, and the next line expects
            // that event to have already inserted the new wrapper at index.
            this.AddRoadNetworkElement(junction.EncapsulatedObject);
            return this.JunctionHandler[index];
        }

        /// <summary>
        /// Adds the road network element.
        /// </summary>
        /// <param name="item">The RoadNetworkElement.</param>
        public void AddRoadNetworkElement(RoadNetworkElement item)
        {
            // is item Junction?
            // is item Road?
            if (item is Junction junction)
            {
                // The junction is added to the model before connecting, so the connection step
                // works on a junction that is already part of the network.
                this.encapsulatedObject.Junctions.Add(junction);
                this.encapsulatedObject.ConnectJunctionToNearPoints(junction);
            }
            else if (item is Road road)
            {
                // The same order applies to roads: add first, then connect the road to nearby
                // points.
                this.encapsulatedObject.Roads.Add(road);
                this.encapsulatedObject.ConnectRoadToNearPoints(road);
            }
        }

        /// <summary>
        /// Inserts the road.
        /// </summary>
        /// <param name="position">The position.</param>
        /// <returns>VMRoad</returns>
        public VMRoad InsertRoad(System.Windows.Point position)
        {
            // Follows the same scheme as InsertJunction. For example, with 5 roads the new road's
            // name ends in 6, and RoadHandler[5] is returned after Roads_CollectionChanged has
            // inserted its wrapper.
            int index = this.RoadHandler.Count;
            Road road = new()
            {
                Name = Resources.DefaultName_Road + " " + (index + 1),
            };

            // Only the start point's X and Y come from the given position; all other road values
            // keep the defaults of a new Road.
            road.StartParameter.X = position.X;
            road.StartParameter.Y = position.Y;
            this.AddRoadNetworkElement(road);
            return this.RoadHandler[index];
        }

        /// <summary>
        /// Adds the route.
        /// </summary>
        /// <param name="route">The VM Route.</param>
        public void AddRoute(VMRoute route)
        {
            // The route wrapper passed in is not stored; Routes_CollectionChanged creates its own
            // VMRoute for the same model route. The validity check runs after the route is in the
            // network.
            this.encapsulatedObject.Routes.Add(route.EncapsulatedObject);
            route.EncapsulatedObject.CheckValidity();
        }

        /// <summary>
        /// Connects the junction to near points.
        /// </summary>
        /// <param name="junction">The junction.</param>
        /// <param name="range">The range.</param>
        /// <param name="checkTangentAngle">if set to <c>true</c> [check tangent angle].</param>
        public void ConnectJunctionToNearPoints(VMJunction junction, double range = 0.01, bool checkTangentAngle = true)
        {
            // By default the range is 0.01 and the tangent check is on. AddRoadNetworkElement
            // calls the model overload without these arguments.
            this.encapsulatedObject.ConnectJunctionToNearPoints(junction.EncapsulatedObject, range, checkTangentAngle);
        }

        /// <summary>
        /// Connects the road to near points.
        /// </summary>
        /// <param name="road">The road.</param>
        /// <param name="range">The range.</param>
        /// <param name="checkTangentAngle">if set to <c>true</c> [check tangent angle].</param>
        public void ConnectRoadToNearPoints(VMRoad road, double range = 0.01, bool checkTangentAngle = true)
        {
            // Same defaults as for junctions; the call is passed to the model with the wrapped
            // road.
            this.encapsulatedObject.ConnectRoadToNearPoints(road.EncapsulatedObject, range, checkTangentAngle);
        }

        /// <summary>
        /// Called when [read only signal group list on collection changed event].
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="NotifyCollectionChangedEventArgs"/> instance containing the event data.</param>
        /// <exception cref="ArgumentOutOfRangeException">e.Action - null</exception>
        private void ReadOnlySignalGroupListOnCollectionChangedEvent(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Unlike the other handlers, this one handles only Add and Remove. Any other action,
            // including Move and Reset, reaches the default branch and throws
            // ArgumentOutOfRangeException. Only items that are IV2XSignalGroup are handled, and
            // new wrappers are appended rather than inserted at the model index.
            switch (e.Action)
            {
                case NotifyCollectionChangedAction.Add:
                    foreach (object newItem in e.NewItems)
                    {
                        if (newItem is IV2XSignalGroup newSignalGroup)
                        {
                            var wrapper = new VMJunctionSignalGroup(newSignalGroup);
                            this.SignalGroups.Add(wrapper);
                        }
                    }

                    break;
                case NotifyCollectionChangedAction.Remove:
                    foreach (object oldItem in e.OldItems)
                    {
                        if (oldItem is IV2XSignalGroup oldSignalGroup)
                        {
                            VMJunctionSignalGroup removeObject = null;
                            foreach (VMJunctionSignalGroup vmV2XSignalGroup in this.SignalGroups)
                            {
                                // Matched by reference against the wrapped group; a group that has
                                // no wrapper is ignored.
                                if (vmV2XSignalGroup.EncapsulatedObject == oldSignalGroup)
                                {
                                    removeObject = vmV2XSignalGroup;
                                    break;
                                }
                            }

                            if (removeObject != null)
                            {
                                removeObject.Dispose();
                                this.SignalGroups.Remove(removeObject);
                            }
                        }
                    }

                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }

        /// <summary>
        /// Clean up
        /// </summary>
        public override void Dispose()
        {
            // Children are torn down first: each wrapper is detached from this network's handlers
            // and disposed, then the model subscriptions are removed, and the base class is
            // disposed last.
            if (this.Routes != null)
            {
                foreach (VMRoute item in this.Routes)
                {
                    item.RouteSections.CollectionChanged -= this.RouteSections_CollectionChanged;
                    item.Dispose();
                }

                this.Routes.Clear();
            }

            if (this.JunctionHandler != null)
            {
                foreach (VMJunction item in this.JunctionHandler)
                {
                    // Junction and road wrappers are detached from both relayed events before
                    // disposal, matching the subscriptions made in the constructor and in the Add
                    // handlers.
                    item.ShowPropertyReference -= this.Junction_ShowPropertyReference;
                    item.UserInterfaceUpdate -= this.Junction_UserInterfaceUpdate;
                    item.Dispose();
                }

                this.JunctionHandler.Clear();
            }

            if (this.PositionMarkers != null)
            {
                foreach (VMPositionMarker item in this.PositionMarkers)
                {
                    // Markers, signal groups and traffic objects had no handlers attached by this
                    // class, so they are only disposed and then cleared.
                    item.Dispose();
                }

                this.PositionMarkers.Clear();
            }

            if (this.SignalGroups != null)
            {
                foreach (VMJunctionSignalGroup item in this.SignalGroups)
                {
                    item.Dispose();
                }

                this.SignalGroups.Clear();
            }

            if (this.RoadHandler != null)
            {
                foreach (VMRoad item in this.RoadHandler)
                {
                    item.ShowPropertyReference -= this.Road_ShowPropertyReference;
                    item.UserInterfaceUpdate -= this.Road_UserInterfaceUpdate;
                    item.Dispose();
                }

                this.RoadHandler.Clear();
            }

            if (this.TrafficObjects != null)
            {
                foreach (VMRoadNetworkObject item in this.TrafficObjects)
                {
                    item.Dispose();
                }

                this.TrafficObjects.Clear();
            }

            // RoadNetworkItems holds the same road and junction wrappers that were already
            // disposed above, so it is only cleared and not disposed again.
            this.RoadNetworkItems?.Clear();

            // Set to null after disposal, so UserSignals returns null from then on.
            this.userSignalList?.Dispose();
            this.userSignalList = null;

            if (this.encapsulatedObject != null)
            {
                // Every model subscription made in the constructor is removed here, so the model
                // no longer calls into this disposed wrapper.
                this.encapsulatedObject.Junctions.CollectionChanged -= this.Junctions_CollectionChanged;
                this.encapsulatedObject.ReadOnlyEnvironmentObjectList.CollectionChangedEvent -= this.EnvironmentObjectList_CollectionChangedEvent;
                this.encapsulatedObject.ReadOnlyPositionMarkerList.CollectionChangedEvent -= this.PositionMarkerList_CollectionChangedEvent;
                this.encapsulatedObject.ReadOnlySignalGroupList.CollectionChangedEvent -= this.ReadOnlySignalGroupListOnCollectionChangedEvent;
                this.encapsulatedObject.Roads.CollectionChanged -= this.Roads_CollectionChanged;
                this.encapsulatedObject.Routes.CollectionChanged -= this.Routes_CollectionChanged;
                this.encapsulatedObject.PropertyChanged -= this.EncapsulatedObject_PropertyChanged;
                this.encapsulatedObject.ShowPropertyReferenceEvent -= this.EncapsulatedObject_ShowPropertyReferenceEvent;
            }

            // Base disposal runs last, after this class has released its own children and
            // subscriptions.
            base.Dispose();
        }
    }
}

using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows;
using torneTec.QuaraRia.RoadGenerator.GUI.Properties;
using torneTec.QuaraRia.RoadGenerator.GUI.Road;
using torneTec.QuaraRia.RoadGenerator.GUI.XGrid;
using torneTec.ScenarioManagement.ScenarioAccess.Data.Core.FactoryManager;
using torneTec.ScenarioManagement.ScenarioAccess.Data.Core.Utils.Interfaces;
using torneTec.ScenarioManagement.ScenarioAccess.Data.Road;
using torneTec.ScenarioManagement.ScenarioAccess.Data.Road.Interfaces;
using torneTec.Visualization;
using torneTec.Visualization.PropertyGrid;
using DevExpress.XtraEditors.DXErrorProvider;

namespace torneTec.QuaraRia.RoadGenerator.GUI.RoadNetwork
{
    /// <summary>
    /// A wrapper instance of a <see cref="Route"/>.
    /// Offers special methods and listener. Be sure to dispose the wrapper instance and all underlying 
    /// wrapper instances before the model data of the scenario is closed!
    /// </summary>
    [Serializable]
    public class VMRoute : VMPropertyReferenceContainer, IDXDataErrorInfo
    {
        /// <summary>
        /// The serialization helper. Don't use this property as a dependency property!
        /// </summary>
        private static IXmlDataContractSerializer SerializeHelper
        {
            get
            {
                // The factory is asked for a new serializer on each access. No instance is kept
                // between Serialize and Deserialize calls.
                return FactoryManager.Instance.GetFactory<IXmlDataContractSerializerFactory>().Create();
            }
        }

        #region Member variables

        /// <summary>
        /// The route sections.
        /// </summary>
        [Browsable(false)]
        public ObservableCollection<VMRouteSection> RouteSections { get; } = new ObservableCollection<VMRouteSection>();
        /// <summary>
        /// The succeeding roads.
        /// </summary>
        private ObservableCollection<VMConnectionPoint> followers = new ObservableCollection<VMConnectionPoint>();
        /// <summary>
        /// Indicates if the route is in edit mode.
        /// </summary>
        private bool isEdit = false;

        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new wrapper instance of a <see cref="Route"/>.
        /// </summary>
        /// <param name="route"> The data object. </param>
        public VMRoute(Route route) : base(route)
        {
            EncapsulatedObject = route;
            // create wrapper for all contained route sections
            foreach (RouteSection routeSection in EncapsulatedObject.SectionsReadOnlyList)
            {
                VMRouteSection wrapperRouteSection = new VMRouteSection(routeSection, this);
                RouteSections.Add(wrapperRouteSection);
            }

            // These handlers keep this wrapper reachable from the route. Dispose removes them, and
            // it must run before the model data is closed.
            EncapsulatedObject.SectionsReadOnlyList.CollectionChangedEvent += EncapsulatedObject_CollectionChangedEvent;
            EncapsulatedObject.PropertyChanged += EncapsulatedObject_PropertyChanged;

            // Routes do not take an alias in the property grid.
            IsAliasSupported = false;
        }

        #endregion

        #region Properties

        /// <summary>
        /// The consistency wrapper of the route.
        /// </summary>
        [LocalizedCategory("XGrid_Category_Route")]
        [LocalizedDescription("XGrid_Route_ConsistencyDescription")]
        [LocalizedDisplayName("XGrid_Route_Consistency")]
        [SortOrder(40)]
        [HelpID(528482310)]
        public VMRouteConsistency Consistency
        {
            get
            {
                // A new consistency wrapper is built from the current Violation on every read, so
                // it is a snapshot that does not track later changes.
                return new VMRouteConsistency(EncapsulatedObject.Violation);
            }
        }

        /// <summary>
        /// The description of the road.
        /// </summary>
        [LocalizedCategory("XGrid_Category_Route")]
        [LocalizedDescription("XGrid_Route_DescriptionDescription")]
        [LocalizedDisplayName("XGrid_Route_Description")]
        [SortOrder(89)]
        [HelpID(528482311)]
        public string Description
        {
            get
            {
                return this.EncapsulatedObject.Description;
            }
            set
            {
                this.EncapsulatedObject.Description = value;
            }
        }

        /// <summary>
        /// The direction of the route.
        /// </summary>
        [LocalizedCategory("XGrid_Category_Route")]
        [LocalizedDescription("XGrid_Route_DirectionDescription")]
        [LocalizedDisplayName("XGrid_Route_Direction")]
        [SortOrder(80)]
        [HelpID(528482312)]
        public DrivingDirectionTypes Direction
        {
            get
            {
                return EncapsulatedObject.DrivingDirectionOfRoute;
            }
        }

        /// <summary>
        /// The route violations, if any.
        /// </summary>
        [Browsable(false)]
        public RouteViolationTypes DataViolation
        {
            get
            {
                return EncapsulatedObject.Violation;
            }
        }

        /// <summary>
        /// The index of the error.
        /// </summary>
        [Browsable(false)]
        public int IndexOfError
        {
            get
            {
                return EncapsulatedObject.IndexOfFirstViolationConnectionPoint;
            }
        }

        /// <summary>
        /// Should the road validation be checked?
        /// </summary>
        [Browsable(false)]
        public bool CheckValidity
        {
            get
            {
                return EncapsulatedObject.IsValid;
            }
            set
            {
                // The assigned value is ignored. Any assignment, true or false, only runs the
                // route check, and the getter then reports the resulting IsValid.
                EncapsulatedObject.CheckValidity();
            }
        }

        /// <summary>
        /// The <see cref="Route"/>.
        /// </summary>
        internal Route EncapsulatedObject { get; }

        /// <summary>
        /// The succeeding roads.
        /// </summary>
        [Browsable(false)]
        public ObservableCollection<VMConnectionPoint> Followers
        {
            get
            {
                // The same collection instance is cleared and refilled on every read, so anyone
                // bound to it sees a Reset followed by one Add per follower. Null entries and
                // points without a VMRoadConnectionPoint wrapper are skipped.
                this.followers.Clear();
                foreach (RoadConnectionPoint element in EncapsulatedObject.PossibleNextRoads)
                {
                    var roadWrapper = element?.Wrapper as VMRoadConnectionPoint;

                    if (roadWrapper != null)
                    {
                        followers.Add(roadWrapper);
                    }
                }
                return followers;
            }
        }

        /// <summary>
        /// The index of the route.
        /// </summary>
        [LocalizedCategory("XGrid_Category_Route")]
        [LocalizedDescription("XGrid_Route_IndexDescription")]
        [LocalizedDisplayName("XGrid_Route_Index")]
        [SortOrder(110)]
        [HelpID(528482313)]
        public Int32 Index
        {
            get
            {
                return EncapsulatedObject.ID;
            }
            set
            {
                EncapsulatedObject.ID = value;
            }
        }

        /// <summary>
        /// Is closable road.
        /// </summary>
        [Browsable(false)]
        public bool IsCloseable
        {
            get
            {
                // A closed route always reports closeable, even when the model alone says it is
                // not.
                return EncapsulatedObject.IsCloseable || IsClosed;
            }
        }

        /// <summary>
        /// Is it a closed road?
        /// </summary>
        [Browsable(false)]
        public bool IsClosed
        {
            get
            {
                return EncapsulatedObject.IsClosed;
            }
            set
            {
                this.EncapsulatedObject.IsClosed = value;
            }
        }

        /// <summary>
        /// Is it a closed road? This property is only used by the <see cref="XGridProvider"/>.
        /// </summary>
        [LocalizedCategory("XGrid_Category_Route")]
        [LocalizedDescription("XGrid_Route_IsClosedDescription")]
        [LocalizedDisplayName("XGrid_Route_IsClosed")]
        [SortOrder(50)]
        [HelpID(528482314)]
        public bool IsClosedForXGrid
        {
            get
            {
                // This is read-only for the grid. Its change notification is raised when the model
                // reports IsClosed.
                return EncapsulatedObject.IsClosed;
            }
        }

        /// <summary>
        /// Indicates if the route is in edit mode.
        /// </summary>
        [Browsable(false)]
        public bool IsEdit
        {
            get
            {
                return isEdit;
            }
            set
            {
                isEdit = value;
                // The notification is raised even when the value does not change.
                FirePropertyChangedEvent("IsEdit");
            }
        }

        /// <summary>
        /// Is it a valid road?
        /// </summary>
        [Browsable(false)]
        public bool IsValid
        {
            get
            {
                return EncapsulatedObject.IsValid;
            }
        }

        /// <summary>
        /// The route violation status.
        /// </summary>
        [Browsable(false)]
        public RouteViolation RouteViolationStatus
        {
            get
            {
                return EncapsulatedObject.RouteViolation;
            }
        }

        /// <summary>
        /// The complete length of the route.
        /// </summary>
        [Browsable(false)]
        public double Length
        {
            get
            {
                return EncapsulatedObject.Length;
            }
        }

        /// <summary>
        /// The name of the road.
        /// </summary>
        [LocalizedCategory("XGrid_Category_Route")]
        [LocalizedDescription("XGrid_Route_NameDescription")]
        [LocalizedDisplayName("XGrid_Route_Name")]
        [SortOrder(100)]
        [HelpID(528482315)]
        public string Name
        {
            get
            {
                return this.EncapsulatedObject.Name;
            }
            set
            {
                this.EncapsulatedObject.Name = value;
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Creates a new <see cref="VMRoute"/>.
        /// </summary>
        /// <returns> The wrapper instance. </returns>
        public static VMRoute Create()
        {
            Route route = new Route();
            return new VMRoute(route);
        }

        /// <summary>
        /// De-serializes a <see cref="VMRoute"/>.
        /// </summary>
        /// <param name="item"> The data to de-serialize from. </param>
        /// <returns> The wrapper instance. </returns>
        public static VMRoute Deserialize(MemoryStream item)
        {
            Route route = SerializeHelper.Deserialize<Route>(item);
            // The new wrapper subscribes to the deserialized route and must be disposed like any
            // other wrapper.
            VMRoute wrapperRoute = new VMRoute(route);
            return wrapperRoute;
        }

        /// <summary>
        /// Serializes a wrapper instance.
        /// </summary>
        /// <param name="item"> The wrapper instance. </param>
        /// <returns> The serialized data. </returns>
        public static MemoryStream Serialize(VMRoute item)
        {
            return SerializeHelper.Serialize((Route)item.EncapsulatedObject);
        }

        /// <summary>
        /// Adds a new <see cref="VMRoadConnectionPoint"/> to the end of a route.
        /// </summary>
        /// <param name="connectionPoint"> The <see cref="VMRoadConnectionPoint"/> to add. </param>
        public void Add(VMRoadConnectionPoint connectionPoint)
        {
            // conversion needed to resolve the correct Add method because of ambiguous method call
            this.EncapsulatedObject.Add(connectionPoint.EncapsulatedObject as RoadConnectionPoint as IRoadConnectionPoint);
        }

        /// <summary>
        /// Disposes this instance.
        /// </summary>
        public override void Dispose()
        {
            // Each section wrapper is disposed before the list is cleared, so section wrappers are
            // released together with the route wrapper.
            if (RouteSections != null)
            {
                foreach (VMRouteSection section in RouteSections)
                {
                    section.Dispose();
                }
                RouteSections.Clear();
            }

            followers?.Clear();

            // Handlers are detached before base.Dispose so no model event reaches a wrapper that
            // is partly torn down.
            if (EncapsulatedObject != null)
            {
                this.EncapsulatedObject.SectionsReadOnlyList.CollectionChangedEvent -= EncapsulatedObject_CollectionChangedEvent;
                this.EncapsulatedObject.PropertyChanged -= EncapsulatedObject_PropertyChanged;
            }

            base.Dispose();
        }

        /// <summary>
        /// Updates the data objects in the wrapper instance if any.
        /// </summary>
        /// <param name="sender"> The data object. </param>
        /// <param name="e"> The event arguments. </param>
        private void EncapsulatedObject_CollectionChangedEvent(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            switch (e.Action)
            {
                case System.Collections.Specialized.NotifyCollectionChangedAction.Add:
                    if (e.NewItems.Count > 0)
                    {
                        foreach (RouteSection routeSection in e.NewItems)
                        {
                            VMRouteSection wrapperRouteSection = new VMRouteSection(routeSection, this);
                            // Each new section gets its wrapper inserted at the index reported for
                            // the change. For a single added section this keeps RouteSections at
                            // the same position as SectionsReadOnlyList.
                            RouteSections.Insert(e.NewStartingIndex, wrapperRouteSection);
                        }
                    }
                    break;
                case System.Collections.Specialized.NotifyCollectionChangedAction.Remove:
                    if (e.OldItems.Count > 0)
                    {
                        foreach (RouteSection routeSection in e.OldItems)
                        {
                            // One wrapper is removed at OldStartingIndex per removed section. The
                            // guard skips the removal when that index is already past the end of
                            // the wrapper list.
                            if (e.OldStartingIndex < RouteSections.Count)
                            {
                                RouteSections.RemoveAt(e.OldStartingIndex);
                            }
                        }
                    }
                    break;
                case System.Collections.Specialized.NotifyCollectionChangedAction.Move:
                    break;
                case System.Collections.Specialized.NotifyCollectionChangedAction.Replace:
                    break;
                case System.Collections.Specialized.NotifyCollectionChangedAction.Reset:
                    // Reset empties the wrapper list. It is not rebuilt from SectionsReadOnlyList
                    // here.
                    this.RouteSections.Clear();
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Updates the data objects in the wrapper instance if any.
        /// </summary>
        /// <param name="sender"> The data object. </param>
        /// <param name="e"> The event arguments. </param>
        private void EncapsulatedObject_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Every model property name is forwarded unchanged. Below, model names that differ
            // from wrapper names, or that feed derived wrapper properties, raise the wrapper names
            // as well.
            FirePropertyChangedEvent(e.PropertyName);

            if (e.PropertyName.Equals("IsClosed"))
            {
                // IsClosedForXGrid and IsCloseable are both computed from IsClosed, so they need
                // their own notifications for the grid to refresh.
                FirePropertyChangedEvent("IsClosedForXGrid");
                FirePropertyChangedEvent("IsCloseable");
            }

            if (e.PropertyName.Equals("DrivingDirectionOfRoute"))
            {
                FirePropertyChangedEvent("Direction");
            }

            if (e.PropertyName.Equals("Violation"))
            {
                // Consistency and ViolationString are both built from Violation, so the whole
                // object is reported as changed rather than a single property.
                FireObjectChangedEvent();
            }

            if (e.PropertyName.Equals("ID"))
            {
                FirePropertyChangedEvent("Index");
            }

            if (e.PropertyName.Equals("RouteViolation"))
            {
                FirePropertyChangedEvent("RouteViolationStatus");
            }
        }

        /// <summary>
        /// Gets a collection of possible succcessors.
        /// </summary>
        /// <param name="point"> The wrapper instance of the road of the route. </param>
        /// <returns> The collection of succcessors. </returns>
        public ObservableCollection<VMConnectionPoint> GetPossibleRoads(VMRoadConnectionPoint point)
        {
            // This local hides the followers field. Callers get a fresh collection that is
            // independent of Followers.
            ObservableCollection<VMConnectionPoint> followers = new ObservableCollection<VMConnectionPoint>();

            VMConnectionPoint smplPoint = null;

            // smplPoint ends up as the last connection point of the owning road other than the
            // given point. It only acts as a gate: with no other point, the result is empty. Owner
            // must be a VMRoad or the cast throws.
            foreach (VMConnectionPoint connectionPoint in ((VMRoad)point.Owner).ConnectionPoints)
            {
                if (connectionPoint != point)
                {
                    smplPoint = connectionPoint;
                }
            }
            if (smplPoint != null)
            {
                // Last() throws if the route has no sections, so a route with at least one section
                // is a precondition here.
                foreach (RoadConnectionPoint element in this.EncapsulatedObject.SectionsReadOnlyList.Last().NextAccessibleRoadConnectionPoint)
                {
                    if (element != null)
                    {
                        RoadConnectionPoint roadElement = element as RoadConnectionPoint;
                        if (roadElement.Wrapper is VMConnectionPoint)
                        {
                            followers.Add(roadElement.Wrapper as VMConnectionPoint);
                        }
                    }
                }
            }

            return followers;
        }

        /// <summary>
        /// Creates a string including the violation code.
        /// </summary>
        /// <returns> A string including the violation code. </returns>
        private string GetViolationString()
        {
            StringBuilder sb = new StringBuilder();

            // violation types of the route
            StringBuilder sbTypes = new StringBuilder();
            // The flags are tested in insertion order, so this order fixes the order of the labels
            // in the message.
            Dictionary<RouteViolationTypes, string> dict = new Dictionary<RouteViolationTypes, string>();
            dict.Add(RouteViolationTypes.Empty, Resources.Label_Consistency_RouteEmpty);
            dict.Add(RouteViolationTypes.UnexpectedElement, Resources.Label_Consistency_UnexpctedElement);
            dict.Add(RouteViolationTypes.TrajectoryCourseNotSmooth, Resources.Label_Consistency_TrajectoryCourseNotSmooth);
            dict.Add(RouteViolationTypes.TrajectoryCourseOffset, Resources.Label_Consistency_TrajectoryCourseOffset);
            dict.Add(RouteViolationTypes.InvalidSection, Resources.Label_Consistency_RouteSectionInvalid);
            dict.Add(RouteViolationTypes.Connection, Resources.Label_Consistency_Connection);
            dict.Add(RouteViolationTypes.TooFewSections, Resources.Label_Consistency_TrajectoryCourseNotSmooth);

            foreach (var result in dict)
            {
                // Violation is tested as a flags value. Several labels can be joined, for example
                // "A, B" when two flags are set.
                if (this.EncapsulatedObject.Violation.HasFlag(result.Key))
                {
                    if (sbTypes.Length != 0) { sbTypes.Append(", "); }
                    sbTypes.Append(result.Value);
                }
            }

            sb.Append(sbTypes);
            sb.Append(" ]");

            // route consistency check status
            if (this.RouteViolationStatus == RouteViolation.InvalidRoute)
            {
                // The prefix is inserted in front of the already built label list. An invalid
                // route yields "Route is invalid! [ A, B ]", then a new line, then the
                // not-downloaded text.
                sb.Insert(0, "Route is invalid! [ ");
                sb.AppendLine();
                sb.Append(Resources.Label_Consistency_RouteNotDownloaded);
            }
            else
            {
                // Every status other than InvalidRoute is reported as "not plausible" together
                // with the will-download text.
                sb.Insert(0, "Route is not plausible! [ ");
                sb.AppendLine();
                sb.Append(Resources.Label_Consistency_RouteWillDownload);
            }
            return sb.ToString();
        }

        [Browsable(false)]
        public string ViolationString
        {
            get
            {
                return GetViolationString();
            }
        }

        [Browsable(false)]
        public string RowIndicatorImagePath
        {
            get
            {
                return @"../../images/Warning.png";
            }
        }

        /// <summary>
        /// Removes the given section from this route.
        /// </summary>
        /// <param name="section"> the route section to remove. </param>
        public void Remove(VMRouteSection section)
        {
            // Only the model is changed here. RouteSections follows through the collection change
            // handler if the model raises a Remove.
            EncapsulatedObject.Delete((IRouteSection)section.EncapsulatedObject);
        }

        /// <summary>
        /// Implemented for <see cref="IDXDataErrorInfo"/>
        /// </summary>
        /// <param name="info"></param>
        public void GetError(ErrorInfo info)
        {
            // Only InvalidRoute sets an error. For any other status info is left untouched, so the
            // row shows no error.
            if (RouteViolationStatus == RouteViolation.InvalidRoute)
            {
                info.ErrorText = GetViolationString();
                info.ErrorType = ErrorType.Critical;
            }
        }

        /// <summary>
        /// Implemented for <see cref="IDXDataErrorInfo"/>
        /// </summary>
        /// <param name="propertyName"></param>
        /// <param name="info"></param>
        public void GetPropertyError(string propertyName, ErrorInfo info)
        {
            // No per-property errors are reported. Violations surface only at row level through
            // GetError.
            return;
        }

        #endregion
    }
}

/*
 * Wraps one route section of a route as a view model for the property grid. It keeps a list of
 * path choices, with one entry per trajectory of the section and one trailing empty entry, and
 * keeps the selected entry in step with the model's Path. Change notices from the model, the
 * owning route and the start point's owner element are passed on under this view model's own
 * property names. The constructor subscribes to these sources and Dispose unsubscribes from them.
 * Dispose must run before the wrapper is dropped, or the sources keep references to it.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Text;
using torneTec.QuaraRia.RoadGenerator.GUI.Properties;
using torneTec.QuaraRia.RoadGenerator.GUI.XGrid;
using torneTec.ScenarioManagement.ScenarioAccess.Data.Road;
using torneTec.Visualization;
using torneTec.Visualization.PropertyGrid;

using torneTec.ScenarioManagement.ScenarioAccess.Data.Road.Interfaces;

namespace torneTec.QuaraRia.RoadGenerator.GUI.RoadNetwork
{
    /// <summary>
    /// Section view model; Path selects one entry of Paths, and the derived values Index and
    /// ViolationType are looked up through the owning route.
    /// </summary>
    [Serializable]
    public class VMRouteSection : VMPropertyReferenceContainer
    {
        /// <summary>
        /// The wrapped model section; Dispose sets it to null, so members that read it must not be
        /// used after disposal.
        /// </summary>
        private RouteSection encapsulatedObject;

        /// <summary>
        /// Currently selected entry of paths; set by UpdatePath or by the Path setter, and null
        /// until UpdatePath finds a match.
        /// </summary>
        private VMSectionPath path;
        private VMRoute route;

        /// <summary>
        /// Holds one entry per trajectory of the section, in the model's order, followed by one
        /// entry with a null trajectory that stands for the default.
        /// </summary>
        private ObservableCollection<VMSectionPath> paths;

        public VMRouteSection(RouteSection item, VMRoute route)
            : base(item)
        {
            encapsulatedObject = item;
            this.route = route;
            paths = new ObservableCollection<VMSectionPath>();
            foreach (ICheckedTrajectory checkedTrajectory in encapsulatedObject.ReadOnlyTrajectories)
            {
                paths.Add(new VMSectionPath(checkedTrajectory as CheckedTrajectory));
            }

            // The trailing null entry lets the user choose no specific trajectory, and UpdatePath
            // selects it when the model's Path is null.
            paths.Add(new VMSectionPath(null));

            // Must follow the filling of paths, because UpdatePath searches that list for the
            // entry that matches the model's Path.
            UpdatePath();

            // The trajectory subscription needs ReadOnlyTrajectories to be a
            // ReadOnlyObservableCollectionWithPublicEvents; any other type makes the cast yield
            // null and the call throw.
            encapsulatedObject.PropertyChanged += EncapsulatedObject_PropertyChanged;
            (encapsulatedObject.ReadOnlyTrajectories as ReadOnlyObservableCollectionWithPublicEvents<ICheckedTrajectory>).CollectionChangedEvent += ReadOnlyTrajectories_CollectionChangedEvent;
            this.route.PropertyChanged += Route_PropertyChanged;
            // Name reads the start point owner's name, so that owner's Name changes are relayed;
            // with no start point there is nothing to subscribe to.
            if (Owner != null)
            {
                Owner.PropertyChanged += Owner_PropertyChanged;
            }
        }

        [Browsable(false)]
        public VMConnectionPoint StartConnectionPoint
        {
            get
            {
                // Yields null when the model point's Wrapper is not a VMConnectionPoint.
                return encapsulatedObject.StartConnectionPoint.Wrapper as VMConnectionPoint;
            }
        }

        [Browsable(false)]
        public VMConnectionPoint EndConnectionPoint
        {
            get
            {
                return encapsulatedObject.EndConnectionPoint.Wrapper as VMConnectionPoint;
            }
        }

        [LocalizedCategory("XGrid_Category_RouteSection")]
        [LocalizedDescription("XGrid_RouteSection_NameDescription")]
        [LocalizedDisplayName("XGrid_RouteSection_Name")]
        [SortOrder(100)]
        [HelpID(528482767)]
        public string Name
        {
            // Shown name of the section, which is the name of the element owning the start
            // connection point.
            get { return encapsulatedObject.StartConnectionPoint.Owner.Name; }
        }

        [LocalizedCategory("XGrid_Category_RouteSection")]
        [LocalizedDescription("XGrid_RouteSection_LengthDescription")]
        [LocalizedDisplayName("XGrid_RouteSection_Length")]
        [SortOrder(80)]
        [HelpID(528482768)]
        public double Length
        {
            get { return encapsulatedObject.Length; }
        }

        [Browsable(false)]
        public VMSectionPath Path
        {
            get { return path; }
            // Null and the already selected entry are ignored; otherwise the selection is stored
            // and pushed to the model, and no event is raised here.
            set
            {
                if (value != null && value != path)
                {
                    path = value;
                    encapsulatedObject.Path = path.CheckedTrajectory;
                }
            }
        }

        [LocalizedCategory("XGrid_Category_RouteSection")]
        [LocalizedDescription("XGrid_RouteSection_PathDescription")]
        [LocalizedDisplayName("XGrid_RouteSection_Path")]
        [SortOrder(90)]
        [HelpID(528482769)]
        public string PathForXGrid 
        {
            // Depends on UpdatePath having selected an entry; while path is null this getter
            // throws.
            get { return path.DisplayName; }
        }

        [Browsable(false)]
        public ObservableCollection<VMSectionPath> Paths
        {
            get { return paths; }
        }

        [Browsable(false)]
        public VMRoadNetworkElement Owner
        {
            get
            {
                if (StartConnectionPoint != null)
                {
                    return StartConnectionPoint.Owner;
                }
                else
                {
                    return null;
                }
            }
        }

        [Browsable(false)]
        public RouteSection EncapsulatedObject
        {
            get { return encapsulatedObject; }
        }

        [Browsable(false)]
        public string ViolationType
        {
            get
            {
                // Section-level violations take precedence. A route violation is shown on this
                // section only when the route's error index is at or before this section's 1-based
                // Index; for example, with IndexOfError 2 in a three-section route, sections 2 and
                // 3 report "ROUTE".
                if (encapsulatedObject.Violation != RouteSectionViolationTypes.NoViolation)
                {
                    return "ROUTESECTION";
                }
                else if (route.DataViolation != RouteViolationTypes.NoViolation && route.IndexOfError <= Index)
                {
                    return "ROUTE";
                }
                else
                {
                    return string.Empty;
                }
            }
        }

        [LocalizedCategory("XGrid_Category_RouteSection")]
        [LocalizedDescription("XGrid_RouteSection_ConsistencyDescription")]
        [LocalizedDisplayName("XGrid_RouteSection_Consistency")]
        [SortOrder(10)]
        [HelpID(528482770)]
        public VMRouteSectionConsistency Consistency
        {
            // Builds a new snapshot from the current flags on each read, so the grid sees changes
            // only when it reads the property again.
            get { return new VMRouteSectionConsistency(EncapsulatedObject.Violation); }
        }

        [Browsable(false)]
        public int Index
        {
            get
            {
                // Linear search with Equals gives the 1-based position, so the third section
                // returns 3; 0 means this section is not in the route's list.
                for (int i = 0; i < route.RouteSections.Count; i++)
                {
                    if (route.RouteSections[i].Equals(this))
                    {
                        return i + 1;
                    }
                }

                return 0;
            }
        }

        [Browsable(false)]
        public VMRoute Route
        {
            get { return route; }
        }

        [Browsable(false)]
        public string RouteSectionViolation
        {
            get { return GetViolationString(); }
        }

        /// <summary>
        /// Builds a message that lists the label of each violation flag set on the section, joined
        /// by ", " inside brackets; with no matching flag the brackets are left empty.
        /// </summary>
        private string GetViolationString()
        {
            StringBuilder builder = new StringBuilder();
            StringBuilder violationBuilder = new StringBuilder();
            builder.Append("Route section is invalid! [ ");
            Dictionary<RouteSectionViolationTypes, string> routeSectionViolations = new Dictionary<RouteSectionViolationTypes, string>();
            routeSectionViolations.Add(RouteSectionViolationTypes.DrivingDirectionNotValidAtCrossing, Resources.Label_Consistency_Direction);
            routeSectionViolations.Add(RouteSectionViolationTypes.InValidJunctionShape, Resources.Label_Consistency_InvalidJunctionShape);
            routeSectionViolations.Add(RouteSectionViolationTypes.TrajectoryChangedToNoTrajectory, Resources.Label_Consistency_TrajectoryChangedToNone);
            routeSectionViolations.Add(RouteSectionViolationTypes.TrajectoryFalseDirection, Resources.Label_Consistency_TrajectoryFalseDirection);
            routeSectionViolations.Add(RouteSectionViolationTypes.TrajectoryNotOnConnectionPoint, Resources.Label_Consistency_TrajectoryNotOnConnectionPoint);
            routeSectionViolations.Add(RouteSectionViolationTypes.TrajectoryNotOnRoadOrJunction, Resources.Label_Consistency_TrajectoryNotOnRoadOrJunction);
            routeSectionViolations.Add(RouteSectionViolationTypes.ConnectionPointInvalid, Resources.Label_Consistency_ConnectionPointInvalid);
            routeSectionViolations.Add(RouteSectionViolationTypes.TooLargeChangeOfAngle, Resources.Label_Consistency_TooLargeChangeOfAngles);
            routeSectionViolations.Add(RouteSectionViolationTypes.TrajectoryCourseOffset, Resources.Label_Consistency_TrajectoryCourseOffset);
            foreach (KeyValuePair<RouteSectionViolationTypes, string> violation in routeSectionViolations)
            {
                // HasFlag is true only when every bit of the key is set in the section's Violation
                // value.
                if (EncapsulatedObject.Violation.HasFlag(violation.Key))
                {
                    // A separator goes in only once a label is present, so no comma comes before
                    // the first label.
                    if (violationBuilder.Length != 0)
                    {
                        violationBuilder.Append(", ");
                    }

                    violationBuilder.Append(violation.Value);
                }
            }

            builder.Append(violationBuilder.ToString());
            builder.Append(" ]");
            return builder.ToString();
        }

        public override void Dispose()
        {
            encapsulatedObject.PropertyChanged -= EncapsulatedObject_PropertyChanged;
            (encapsulatedObject.ReadOnlyTrajectories as ReadOnlyObservableCollectionWithPublicEvents<ICheckedTrajectory>).CollectionChangedEvent -= ReadOnlyTrajectories_CollectionChangedEvent;
            route.PropertyChanged -= Route_PropertyChanged;
            // Owner is worked out through encapsulatedObject, so this must come before that field
            // is set to null.
            if (Owner != null)
            {
                Owner.PropertyChanged -= Owner_PropertyChanged;
            }

            encapsulatedObject = null;
            if (paths != null)
            {
                foreach (VMSectionPath path in paths)
                {
                    path.Dispose();
                }

                paths.Clear();
            }

            // path is one of the entries already disposed above; a second Dispose on it does
            // nothing, since its CheckedTrajectory is null by then.
            path?.Dispose();

            route = null;
            base.Dispose();
        }

        /// <summary>
        /// Any change to the model's trajectories rebuilds the whole choice list, including the
        /// trailing default entry, and then runs the selection again.
        /// </summary>
        private void ReadOnlyTrajectories_CollectionChangedEvent(object sender, NotifyCollectionChangedEventArgs e)
        {
            paths.Clear();
            foreach (ICheckedTrajectory checkedTrajectory in encapsulatedObject.ReadOnlyTrajectories)
            {
                paths.Add(new VMSectionPath(checkedTrajectory as CheckedTrajectory));
            }

            paths.Add(new VMSectionPath(null));

            UpdatePath();
        }

        private void EncapsulatedObject_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // The selection is synced before the event below is raised, so that handlers reading
            // Path see the new entry.
            if (e.PropertyName.Equals("Path"))
            {
                UpdatePath();
            }

            if (e.PropertyName.Equals("Violation"))
            {
                // ViolationType is derived from Violation, so it must be announced as well.
                FirePropertyChangedEvent("ViolationType");
            }

            // Each model property name is passed on unchanged, including "Path" and "Violation".
            FirePropertyChangedEvent(e.PropertyName);
        }

        private void Route_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // A route violation can change this section's ViolationType.
            if (e.PropertyName.Equals("Violation"))
            {
                FirePropertyChangedEvent("ViolationType");
            }
        }

        private void Owner_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName.Equals("Name"))
            {
                FirePropertyChangedEvent("Name");
            }
        }

        /// <summary>
        /// Does nothing when the selected entry already wraps the model's Path. Otherwise it scans
        /// every entry, and the last match wins: trajectory entries are compared with Equals, and
        /// the null entry matches only a null model Path. If nothing matches, the selection stays
        /// as it was.
        /// </summary>
        private void UpdatePath()
        {
            if (path == null || path.CheckedTrajectory != encapsulatedObject.Path)
            {
                foreach (VMSectionPath routeSectionPath in Paths)
                {
                    if (routeSectionPath.CheckedTrajectory != null)
                    {
                        if (routeSectionPath.CheckedTrajectory.Equals(EncapsulatedObject.Path))
                        {
                            path = routeSectionPath;
                        }
                    }
                    else
                    {
                        if (routeSectionPath.CheckedTrajectory == EncapsulatedObject.Path)
                        {
                            path = routeSectionPath;
                        }
                    }
                }
            }
        }
    }
}

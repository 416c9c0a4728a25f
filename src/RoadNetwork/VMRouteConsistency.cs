using System;
using System.ComponentModel;
using torneTec.QuaraRia.RoadGenerator.GUI.Properties;
using torneTec.QuaraRia.RoadGenerator.GUI.XGrid;
using torneTec.ScenarioManagement.ScenarioAccess.Data.Core.FactoryManager;
using torneTec.ScenarioManagement.ScenarioAccess.Data.Core.Utils.Interfaces;
using torneTec.ScenarioManagement.ScenarioAccess.Data.Road.Interfaces;
using torneTec.Visualization;
using torneTec.Visualization.PropertyGrid;

namespace torneTec.QuaraRia.RoadGenerator.GUI.RoadNetwork
{
    /// <summary>
    /// The wrapper instance of the checks for route consistency. Used by the XGrid implementation.
    /// </summary>
    [Serializable]
    [TypeConverter(typeof(ConsistencyConverter))]
    public class VMRouteConsistency : VMBase, IVMConsistency
    {
        #region Constructors

        /// <summary>
        /// Initializes a new instance of <see cref="VMRouteConsistency"/>.
        /// </summary>
        /// <param name="violationTypes"> Current route violation status. </param>
        public VMRouteConsistency(RouteViolationTypes violationTypes)
        {
            // State is true only when no flag is set at all, so any single violation marks the
            // whole route as inconsistent. The label properties below are set independently of
            // each other, and several can read NotOk at the same time.
            this.State = violationTypes == RouteViolationTypes.None;
            this.TrajectoryCourseOffset = violationTypes.HasFlag(RouteViolationTypes.TrajectoryCourseOffset) ? Resources.Label_NotOk : Resources.Label_Ok;
            this.TrajectoryCourseNotSmooth = violationTypes.HasFlag(RouteViolationTypes.TrajectoryCourseNotSmooth) ? Resources.Label_NotOk : Resources.Label_Ok;
            // NumberOfRoads reflects the Empty flag. It reads NotOk for a route that contains no
            // roads.
            this.NumberOfRoads = violationTypes.HasFlag(RouteViolationTypes.Empty) ? Resources.Label_NotOk : Resources.Label_Ok;
            this.RouteSectionConsistency = violationTypes.HasFlag(RouteViolationTypes.InvalidSection) ? Resources.Label_NotOk : Resources.Label_Ok;
            // The label reads Ok when the Connection flag is absent, i.e. when the route is
            // connected.
            this.NotConnected = violationTypes.HasFlag(RouteViolationTypes.Connection) ? Resources.Label_NotOk : Resources.Label_Ok;
        }

        #endregion

        #region Properties

        /// <summary>
        /// Should the number of roads be checked? This property is only used by the <see cref="XGridProvider"/>.
        /// </summary>
        [LocalizedDescription("XGrid_ConsistencyNumberOfRoadsDescription")]
        [LocalizedDisplayName("XGrid_ConsistencyNumberOfRoads")]
        [ReadOnly(true)]
        [SortOrder(20)]
        [HelpID(528482449)]
        public string NumberOfRoads { get; set; }

        /// <summary>
        /// Should the trajectory smoothness be checked? This property is only used by the <see cref="XGridProvider"/>.
        /// </summary>
        [LocalizedDescription("XGrid_ConsistencyTrajectoryCourseOffsetDescription")]
        [LocalizedDisplayName("XGrid_ConsistencyTrajectoryCourseOffset")]
        [ReadOnly(true)]
        [SortOrder(60)]
        [HelpID(528482743)]
        public string TrajectoryCourseOffset { get; set; }

        /// <summary>
        /// Should the trajectory course be checked? This property is only used by the <see cref="XGridProvider"/>.
        /// </summary>
        [LocalizedDescription("XGrid_ConsistencyTrajectoryCourseNotSmoothDescription")]
        [LocalizedDisplayName("XGrid_ConsistencyTrajectoryCourseNotSmooth")]
        [ReadOnly(true)]
        [SortOrder(60)]
        [HelpID(528482744)]
        public string TrajectoryCourseNotSmooth { get; set; }

        /// <summary>
        /// Should the route section consistency be checked? This property is only used by the <see cref="XGridProvider"/>.
        /// </summary>
        [LocalizedDescription("XGrid_ConsistencyRouteSectionDescription")]
        [LocalizedDisplayName("XGrid_ConsistencyRouteSection")]
        [ReadOnly(true)]
        [SortOrder(60)]
        [HelpID(528482745)]
        public string RouteSectionConsistency { get; set; }

        /// <summary>
        /// Should it be checked, if the route is a connected route? This property is only used by the <see cref="XGridProvider"/>.
        /// </summary>
        [LocalizedDescription("XGrid_ConsistencyNotConnectedDescription")]
        [LocalizedDisplayName("XGrid_ConsistencyNotConnected")]
        [ReadOnly(true)]
        [SortOrder(70)]
        [HelpID(528482746)]
        public string NotConnected { get; set; }

        /// <summary>
        /// Indicates the state of the consistency checks.
        /// </summary>
        [Browsable(false)]
        public bool State { get; set; }

        #endregion

        #region Methods

        /// <summary>
        /// Disposes this instance.
        /// </summary>
        public override void Dispose()
        {
            // nothing to do.
        }

        #endregion
    }
}

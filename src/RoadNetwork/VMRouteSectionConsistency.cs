/*
 * Turns a set of route section violation flags into one "Ok" or "NotOk" label for each check, for
 * a read-only display in the property grid. State is true only when the flag value equals
 * NoViolation. Each instance is a fixed snapshot of the flags passed to the constructor. It holds
 * no subscriptions, so Dispose has nothing to release.
 */
using System;
using System.ComponentModel;

using torneTec.QuaraRia.RoadGenerator.GUI.Properties;
using torneTec.QuaraRia.RoadGenerator.GUI.XGrid;
using torneTec.Visualization;
using torneTec.Visualization.PropertyGrid;

using torneTec.ScenarioManagement.ScenarioAccess.Data.Road.Interfaces;

namespace torneTec.QuaraRia.RoadGenerator.GUI.RoadNetwork
{
    /// <summary>
    /// The ConsistencyConverter type converter controls how this object shows up as a single
    /// property value in the grid.
    /// </summary>
    [Serializable]
    [TypeConverter(typeof(ConsistencyConverter))]
    public class VMRouteSectionConsistency : VMBase, IVMConsistency
    {
        /// <summary>
        /// Each label is set from one flag. For example, a value with only TrajectoryFalseDirection
        /// set gives NotOk for TrajectoryFalseDirection and Ok for the other checks assigned here,
        /// and State is false.
        /// </summary>
        public VMRouteSectionConsistency(RouteSectionViolationTypes violationTypes)
        {
            // State is true only when no flag is set at all, so a flag that has no label here
            // still makes it false.
            State = violationTypes == RouteSectionViolationTypes.NoViolation;
            TrajectoryChangedToNoTrajectory = violationTypes.HasFlag(RouteSectionViolationTypes.TrajectoryChangedToNoTrajectory) ? Resources.Label_NotOk : Resources.Label_Ok;
            TrajectoryNotOnConnectionPoint = violationTypes.HasFlag(RouteSectionViolationTypes.TrajectoryNotOnConnectionPoint) ? Resources.Label_NotOk : Resources.Label_Ok;
            TrajectoryNotOnRoadOrJunction = violationTypes.HasFlag(RouteSectionViolationTypes.TrajectoryNotOnRoadOrJunction) ? Resources.Label_NotOk : Resources.Label_Ok;
            TrajectoryFalseDirection = violationTypes.HasFlag(RouteSectionViolationTypes.TrajectoryFalseDirection) ? Resources.Label_NotOk : Resources.Label_Ok;
            InValidJunctionShape = violationTypes.HasFlag(RouteSectionViolationTypes.InValidJunctionShape) ? Resources.Label_NotOk : Resources.Label_Ok;
            // DrivingDirection reports the DrivingDirectionNotValidAtCrossing flag.
            DrivingDirection = violationTypes.HasFlag(RouteSectionViolationTypes.DrivingDirectionNotValidAtCrossing) ? Resources.Label_NotOk : Resources.Label_Ok;
            // ConnectionPoinIsInvalid reports the ConnectionPointInvalid flag.
            ConnectionPoinIsInvalid = violationTypes.HasFlag(RouteSectionViolationTypes.ConnectionPointInvalid) ? Resources.Label_NotOk : Resources.Label_Ok;
            TooLargeChangeOfAngle = violationTypes.HasFlag(RouteSectionViolationTypes.TooLargeChangeOfAngle) ? Resources.Label_NotOk : Resources.Label_Ok;
        }

        [LocalizedDescription("XGrid_ConsistencyRoadNetworkElementRemovedDescription")]
        [LocalizedDisplayName("XGrid_ConsistencyRoadNetworkElementRemoved")]
        [ReadOnly(true)]
        [SortOrder(60)]
        [HelpID(528482748)]
        public string RoadNetworkElementRemoved { get; set; }

        /// <summary>
        /// All the check labels share SortOrder 60 and are read-only in the grid.
        /// </summary>
        [LocalizedDescription("XGrid_ConsistencyTrajectoryChangedToNoTrajectoryDescription")]
        [LocalizedDisplayName("XGrid_ConsistencyTrajectoryChangedToNoTrajectory")]
        [ReadOnly(true)]
        [SortOrder(60)]
        [HelpID(528482749)]
        public string TrajectoryChangedToNoTrajectory { get; set; }

        [LocalizedDescription("XGrid_ConsistencyConnectionPointInvalidDescription")]
        [LocalizedDisplayName("XGrid_ConsistencyConnectionPointInvalid")]
        [ReadOnly(true)]
        [SortOrder(60)]
        [HelpID(528482750)]
        public string ConnectionPoinIsInvalid { get; set; }

        [LocalizedDescription("XGrid_ConsistencyShapeRemovedDescription")]
        [LocalizedDisplayName("XGrid_ConsistencyShapeRemoved")]
        [ReadOnly(true)]
        [SortOrder(60)]
        [HelpID(528482751)]
        public string ShapeRemoved { get; set; }

        [LocalizedDescription("XGrid_ConsistencyTrajectoryNotOnConnectionPointDescription")]
        [LocalizedDisplayName("XGrid_ConsistencyTrajectoryNotOnConnectionPoint")]
        [ReadOnly(true)]
        [SortOrder(60)]
        [HelpID(528482752)]
        public string TrajectoryNotOnConnectionPoint { get; set; }

        [LocalizedDescription("XGrid_ConsistencyTrajectoryNotOnRoadOrJunctionDescription")]
        [LocalizedDisplayName("XGrid_ConsistencyTrajectoryNotOnRoadOrJunction")]
        [ReadOnly(true)]
        [SortOrder(60)]
        [HelpID(528482753)]
        public string TrajectoryNotOnRoadOrJunction { get; set; }

        [LocalizedDescription("XGrid_ConsistencyTrajectoryFalseDirectionDescription")]
        [LocalizedDisplayName("XGrid_ConsistencyTrajectoryFalseDirection")]
        [ReadOnly(true)]
        [SortOrder(60)]
        [HelpID(528482754)]
        public string TrajectoryFalseDirection { get; set; }

        [LocalizedDescription("XGrid_ConsistencyDirectionDescription")]
        [LocalizedDisplayName("XGrid_ConsistencyDirection")]
        [ReadOnly(true)]
        [SortOrder(60)]
        [HelpID(528482755)]
        public string DrivingDirection { get; set; }

        [LocalizedDescription("XGrid_ConsistencyInvalidJunctionShapeDescription")]
        [LocalizedDisplayName("XGrid_ConsistencyInvalidJunctionShape")]
        [ReadOnly(true)]
        [SortOrder(60)]
        [HelpID(528482756)]
        public string InValidJunctionShape { get; set; }

        [LocalizedDescription("XGrid_ConsistencyTooLargeChangeOfAngleDescription")]
        [LocalizedDisplayName("XGrid_ConsistencyTooLargeChangeOfAngle")]
        [ReadOnly(true)]
        [SortOrder(60)]
        [HelpID(528482757)]
        public string TooLargeChangeOfAngle { get; set; }

        /// <summary>
        /// Hidden from the grid; this is the overall result that consumers of IVMConsistency can
        /// check.
        /// </summary>
        [Browsable(false)]
        public bool State { get; set; }

        /// <summary>
        /// Empty because the constructor subscribes to nothing.
        /// </summary>
        public override void Dispose()
        {
        }
    }
}

/*
 * Turns a set of trajectory violation flags into a read-only view model that a property grid shows
 * as four Ok/NotOk rows, plus a hidden overall State. The constructor does all the work once, and
 * the properties are plain strings set there, so each instance is a snapshot that does not follow
 * later changes to the flags. The sort orders list the rows as angle (10), road-or-junction (20),
 * connection point (30) and direction (40).
 */
using torneTec.ScenarioManagement.ScenarioAccess.Data.Road.Interfaces;
using System;
using System.ComponentModel;
using torneTec.Visualization;
using PropertyGrid = torneTec.Visualization.PropertyGrid;

namespace torneTec.QuaraRia.RoadGenerator.GUI.RoadNetwork
{
    [Serializable]
    [TypeConverter(typeof(XGrid.ConsistencyConverter))]
    public class VMTrajectoryConsistency : VMBase, IVMConsistency
    {
        public VMTrajectoryConsistency(TrajectoryViolationTypes violationTypes) : base()
        {
            // State is true only when no flag at all is set, so any flag, including one not mapped
            // to a row below, makes it false.
            State = violationTypes == TrajectoryViolationTypes.None;


            // Start and end flags fold into one row, so a value with only
            // EndPointNotOnConnectionPoint set still shows NotOk here.
            if (violationTypes.HasFlag(TrajectoryViolationTypes.StartPointNotOnConnectionPoint)
                                || violationTypes.HasFlag(TrajectoryViolationTypes.EndPointNotOnConnectionPoint))
            {
                TrajectoryNotOnConnectionPoint = Properties.Resources.Label_NotOk;
            }
            else
            {
                TrajectoryNotOnConnectionPoint = Properties.Resources.Label_Ok;
            }

            // This row works the same way: either the start or the end point missing a road or
            // junction gives NotOk.
            if (violationTypes.HasFlag(TrajectoryViolationTypes.EndPointNotOnRoadOrJunction)
            || violationTypes.HasFlag(TrajectoryViolationTypes.StartPointNotOnRoadOrJunction))
            {
                TrajectoryNotOnRoadOrJunction = Properties.Resources.Label_NotOk;
            }
            else
            {
                TrajectoryNotOnRoadOrJunction = Properties.Resources.Label_Ok;
            }

            // The DirectionTypeChanged flag is what drives the DirectionReversed row.
            if (violationTypes.HasFlag(TrajectoryViolationTypes.DirectionTypeChanged))
            {
                DirectionReversed = Properties.Resources.Label_NotOk;
            }
            else
            {
                DirectionReversed = Properties.Resources.Label_Ok;
            }

            // The only flag checked here is TooLargeChangeOfAngle, and it maps one-to-one to this
            // row.
            if (violationTypes.HasFlag(TrajectoryViolationTypes.TooLargeChangeOfAngle))
            {
                TooLargeChangesOfAngles = Properties.Resources.Label_NotOk;
            }
            else
            {
                TooLargeChangesOfAngles = Properties.Resources.Label_Ok;
            }

        }


        [XGrid.LocalizedDescription("XGrid_ConsistencyTrajectoryNotOnConnectionPointDescription")]
        [XGrid.LocalizedDisplayName("XGrid_ConsistencyTrajectoryNotOnConnectionPoint")]
        [ReadOnly(true)]
        [PropertyGrid.SortOrder(30)]
        [HelpID(528482738)]
        public string TrajectoryNotOnConnectionPoint { get; set; }

        [XGrid.LocalizedDescription("XGrid_ConsistencyTrajectoryNotOnRoadOrJunctionDescription")]
        [XGrid.LocalizedDisplayName("XGrid_ConsistencyTrajectoryNotOnRoadOrJunction")]
        [ReadOnly(true)]
        [PropertyGrid.SortOrder(20)]
        [HelpID(528482739)]
        public string TrajectoryNotOnRoadOrJunction { get; set; }

        [XGrid.LocalizedDescription("XGrid_ConsistencyTrajectoryFalseDirectionDescription")]
        [XGrid.LocalizedDisplayName("XGrid_ConsistencyTrajectoryFalseDirection")]
        [ReadOnly(true)]
        [PropertyGrid.SortOrder(40)]
        [HelpID(528482740)]
        public string DirectionReversed { get; set; }

        [XGrid.LocalizedDescription("XGrid_ConsistencyTooLargeChangeOfAngleDescription")]
        [XGrid.LocalizedDisplayName("XGrid_ConsistencyTooLargeChangeOfAngle")]
        [ReadOnly(true)]
        [PropertyGrid.SortOrder(10)]
        [HelpID(528482741)]
        public string TooLargeChangesOfAngles { get; set; }


        /// <summary>
        /// State is hidden from the grid, so the overall pass or fail result is only available to
        /// code, not shown as a row.
        /// </summary>
        [Browsable(false)]
        public bool State { get; set; }

        /// <summary>
        /// Dispose is left empty because the constructor subscribes to nothing and holds no
        /// resources.
        /// </summary>
        public override void Dispose()
        {
           
        }
    }
}

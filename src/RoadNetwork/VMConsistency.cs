/*
 * Turns a set of connection point violation flags into a read-only summary for the property grid.
 * Values are set only in the constructor. State says whether any flag is set at all, and each of
 * seven string properties gets the Ok label when its flag is clear and the NotOk label when it is
 * set. The connection point builds a new instance from its current flags each time its consistency
 * is read, so nothing here listens for changes and Dispose has nothing to release.
 */
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using torneTec.QuaraRia.RoadGenerator.GUI.Properties;
using torneTec.QuaraRia.RoadGenerator.GUI.XGrid;
using torneTec.ScenarioManagement.ScenarioAccess.Data.Road.Interfaces;
using torneTec.Visualization;
using torneTec.Visualization.PropertyGrid;

namespace torneTec.QuaraRia.RoadGenerator.GUI.RoadNetwork
{
    /// <summary>
    /// Encapsulation of the consistency of a connection point
    /// </summary>
    [Serializable]
    [TypeConverter(typeof(ConsistencyConverter))]
    public class VMConsistency : VMBase, IVMConsistency
    {
        /// <summary>
        /// Ctor
        /// </summary>
        /// <param name="violationTypes">All point violations</param>
        public VMConsistency(ConnectionPointViolationTypes violationTypes) : base()
        {
            // State is true only for an exact match with None, so any set bit makes it false,
            // including a bit that none of the seven string properties reports. For example,
            // BorderWidth combined with Height gives State false, those two labels NotOk and the
            // other five Ok.
            State = violationTypes == ConnectionPointViolationTypes.None;

            // Each flag is tested on its own, so several properties can read NotOk at once, and
            // the order of these assignments has no effect on the result.
            BorderWidth = violationTypes.HasFlag(ConnectionPointViolationTypes.BorderWidth) ? Resources.Label_NotOk : Resources.Label_Ok;
            HeightSlope = violationTypes.HasFlag(ConnectionPointViolationTypes.HeightSlope) ? Resources.Label_NotOk : Resources.Label_Ok;
            LaneArrangement = violationTypes.HasFlag(ConnectionPointViolationTypes.Lane) ? Resources.Label_NotOk : Resources.Label_Ok;
            NumberOfLanes = violationTypes.HasFlag(ConnectionPointViolationTypes.NumberOfLanes) ? Resources.Label_NotOk : Resources.Label_Ok;
            Height = violationTypes.HasFlag(ConnectionPointViolationTypes.Height) ? Resources.Label_NotOk : Resources.Label_Ok;
            LateralSlope = violationTypes.HasFlag(ConnectionPointViolationTypes.LateralSlope) ? Resources.Label_NotOk : Resources.Label_Ok;
            // The TwoJunctionsConnected flag feeds the singular-named TwoJunctionConnected
            // property; HeightSlope is computed too but hidden from the grid by its
            // Browsable(false) attribute.
            TwoJunctionConnected = violationTypes.HasFlag(ConnectionPointViolationTypes.TwoJunctionsConnected) ? Resources.Label_NotOk : Resources.Label_Ok;
        }

        #region IVMConsistency

        /// <inheritdoc/>
        [LocalizedDescription("XGrid_ConsistencyBorderWidthDescription")]
        [LocalizedDisplayName("XGrid_ConsistencyBorderWidth")]
        [SortOrder(90)]
        [HelpID(528482356)]
        [ReadOnly(true)]
        public string BorderWidth { get; set; }

        /// <inheritdoc/>
        [LocalizedDescription("XGrid_ConsistencyHeightSlopeDescription")]
        [LocalizedDisplayName("XGrid_ConsistencyHeightSlope")]
        [SortOrder(40)]
        [HelpID(528482359)]
        [ReadOnly(true)]
        [Browsable(false)]
        public string HeightSlope { get; set; }

        /// <inheritdoc/>
        [LocalizedDescription("XGrid_ConsistencyLaneArrangementDescription")]
        [LocalizedDisplayName("XGrid_ConsistencyLaneArrangement")]
        [SortOrder(100)]
        [HelpID(528482360)]
        [ReadOnly(true)]
        public string LaneArrangement { get; set; }

        /// <inheritdoc/>
        [LocalizedDescription("XGrid_ConsistencyNumberOfLanesDescription")]
        [LocalizedDisplayName("XGrid_ConsistencyNumberOfLanes")]
        [SortOrder(20)]
        [HelpID(528482363)]
        [ReadOnly(true)]
        public string NumberOfLanes { get; set; }

        /// <inheritdoc/>
        [LocalizedDescription("XGrid_ConsistencyHeightPointDescription")]
        [LocalizedDisplayName("XGrid_ConsistencyHeightPoint")]
        [SortOrder(50)]
        [HelpID(528482358)]
        [ReadOnly(true)]
        public string Height { get; set; }

        /// <inheritdoc/>
        [LocalizedDescription("XGrid_ConsistencyLateralSlopePointDescription")]
        [LocalizedDisplayName("XGrid_ConsistencyLateralSlopePoint")]
        [SortOrder(30)]
        [HelpID(528482361)]
        [ReadOnly(true)]
        public string LateralSlope { get; set; }


        /// <inheritdoc/>
        [LocalizedDescription("XGrid_ConsistencyTwoJunctionConnectedDescription")]
        [LocalizedDisplayName("XGrid_ConsistencyTwoJunctionConnected")]
        [SortOrder(60)]
        [HelpID(528482747)]
        [ReadOnly(true)]
        public string TwoJunctionConnected { get; set; }

        #endregion

        #region IVMConsistency
        /// <inheritdoc />
        public override void Dispose()
        {

        }
        #endregion
        #region IXGridObject

        /// <inheritdoc />
        [Browsable(false)]
        public bool State { get; set; }
        #endregion
    }
}

using System;
using System.ComponentModel;
using System.Drawing.Design;
using System.Windows.Controls;
using torneTec.QuaraRia.RoadGenerator.GUI.Road;
using torneTec.QuaraRia.RoadGenerator.GUI.XGrid;
using torneTec.QuaraRia.RoadGenerator.GUI.RoadNetwork;
using torneTec.ScenarioManagement.ScenarioAccess.Data.Road;
using torneTec.Visualization;
using torneTec.Visualization.PropertyGrid;

namespace torneTec.QuaraRia.RoadGenerator.GUI.Road
{
    /// <summary>
    /// A list of lanes.
    /// </summary>
    /// <typeparam name="TCenterLane">The center lane type</typeparam>
    /// <typeparam name="TLane">The left / right lane type</typeparam>
    [Serializable]
    [LocalizedDisplayName("XGrid_LaneCategory")]
    [TypeConverter(typeof(ExpandableObjectConverter))]
    public class VMLaneList<TCenterLane, TLane> : VMBase, IPropertyGridBaseList where TCenterLane : VMBasicLane where TLane : VMBasicLane
    {
        #region fields
        /// <summary>
        /// Encapsulated BasicLaneSection
        /// </summary>
        private VMBasicLaneSection<TCenterLane, TLane> encapsulatedObject = null;

        #endregion

        #region constructor
        /// <summary>
        /// Creates VM lanes list using BasicLaneSection
        /// </summary>
        /// <param name="lanesList">The lanes collection</param>
        public VMLaneList(VMBasicLaneSection<TCenterLane, TLane> lanesList)
        {
            // Keeps a reference to the section rather than a copy, so Count and Item always
            // reflect the section's current lanes.
            encapsulatedObject = lanesList;
        }
        #endregion

        #region methods

        /// <summary>
        /// Disposes the VM lane list
        /// </summary>
        public override void Dispose()
        {

        }

        #endregion

        #region properties
        /// <summary>
        /// Number of items in the list
        /// </summary>
        [Browsable(false)]
        public int Count
        {
            get
            {
                // Read on every call, so lanes added to or removed from the section show up here
                // without rebuilding this list.
                return encapsulatedObject.Lanes.Count;
            }
        }

        /// <summary>
        /// Returns the item at the specified index
        /// </summary>
        /// <param name="index">Position of the item in the list</param>
        public object Item(int index)
        {
            // Valid indices are 0 to Count - 1. The index is passed unchanged to the section's
            // Lanes, which decides what happens when it is out of range.
            return encapsulatedObject.Lanes[index];
        }

        /// <summary>
        /// Gets the type of the items in this list.
        /// </summary>
        [Browsable(false)]
        public Type ListItemType
        {
            get
            {
                // Reports TLane even though the section is also typed by TCenterLane, so the
                // property grid treats every item as a left or right lane.
                return typeof(TLane);
            }
        }
        #endregion
    }
}

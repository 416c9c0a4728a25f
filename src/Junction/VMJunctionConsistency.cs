using System;
using System.ComponentModel;
using torneTec.QuaraRia.RoadGenerator.GUI.Junction;
using torneTec.QuaraRia.RoadGenerator.GUI.Properties;
using torneTec.QuaraRia.RoadGenerator.GUI.RoadNetwork;
using torneTec.QuaraRia.RoadGenerator.GUI.XGrid;
using torneTec.Visualization;
using torneTec.Visualization.PropertyGrid;

namespace torneTec.QuaraRia.RoadGenerator.GUI.Junction
{
    /// <summary>
    /// Indicates whether the XGrid row is consistent.
    /// </summary>
    [Serializable]
    [TypeConverter(typeof(ConsistencyConverter))]
    public class VMJunctionConsistency : VMBase, IVMConsistency
    {
        /// <summary>
        /// Gets or sets the label indicating whether the XGrid row is consistent.
        /// </summary>
        [LocalizedDescription("XGrid_JunctionConsistencyShapeDescription")]
        [LocalizedDisplayName("XGrid_JunctionConsistencyShape")]
        [ReadOnly(true)]
        [SortOrder(100)]
        [HelpID(528482434)]
        public string Shape { get; set; }

        /// <summary>
        /// Gets or sets the state whether the XGrid row is consistent.
        /// </summary>
        [Browsable(false)]
        public bool State { get; set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="VMJunctionConsistency"/> class. 
        /// The constructor initializes the state and the shape of the image in XGrid.
        /// </summary>
        /// <param name="isConsistent">Indicates whether the XGrid is consistent.</param>
        public VMJunctionConsistency(bool isConsistent)
        {
            // The label is chosen once, at construction. Later assignments to State do not update
            // Shape, and the reverse is also true.
            Shape = (isConsistent) ? Resources.Label_Ok : Resources.Label_NotOk;
            // Both setters are public, so code that changes one must also change the other to keep
            // the label and the state in step.
            State = isConsistent;
        }

        /// <summary>
        /// Does task associated with a disposed justification.
        /// </summary>
        public override void Dispose()
        {
        }
    }
}

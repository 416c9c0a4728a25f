using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using torneTec.QuaraRia.RoadGenerator.GUI.XGrid;
using torneTec.ScenarioManagement.ScenarioAccess.Data.Road;

namespace torneTec.QuaraRia.RoadGenerator.GUI.Road
{
    /// <summary>
    /// A viewmodel of the lane mapping
    /// </summary>
    [TypeConverter(typeof(LaneMappingConverter))]
    [Editor(typeof(LaneMappingEditor), typeof(System.Drawing.Design.UITypeEditor))]
    public class VMLaneMapping
    {
        /// <summary>
        /// The encapsulated road helper object
        /// </summary>
        /// <value>
        /// The encapsulated object.
        /// </value>
        public RoadObject EncapsulatedObject { get; private set; }

        /// <summary>
        /// Gets all lane indices defined for the road helper object.
        /// </summary>
        /// <value>
        /// The lane indices.
        /// </value>
        public List<int> LaneIndices { get; }

        /// <summary>
        /// Gets or sets the lane mapping.
        /// </summary>
        /// <value>
        /// The lane mapping.
        /// </value>
        public int[] LaneMapping
        {
            // Reads and writes go straight to the road object. Setting this replaces the object's
            // array instead of copying values into it.
            get => EncapsulatedObject.LaneMapping;
            set => EncapsulatedObject.LaneMapping = value;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="VMLaneMapping" /> class.
        /// </summary>
        /// <param name="encapsulatedObject">The encapsulated object.</param>
        public VMLaneMapping(RoadObject encapsulatedObject)
        {
            EncapsulatedObject = encapsulatedObject;
            // The center lane index always comes first and is taken from the first section. An
            // empty LaneSections list therefore throws here.
            LaneIndices = new List<int>() { EncapsulatedObject.Road.LaneSections[0].CenterLane.LaneIndex };
            foreach (LaneSection laneSection in EncapsulatedObject.Road.LaneSections)
            {
                // Both ends are inclusive, and the loop stops at the first match. With sections at
                // S=0 (length 50) and S=50, an object at S=50 gets the first section's lanes. If
                // no section contains S, only the center index is listed.
                if (encapsulatedObject.S >= laneSection.S && encapsulatedObject.S <= laneSection.S + laneSection.Length)
                {
                    LaneIndices.AddRange(laneSection.Lanes.Select(lane => lane.LaneIndex));
                    break;
                }
            }
        }

        /// <summary>
        /// Converts the VMLaneMapping instance to its lane mapping array as string.
        /// </summary>
        /// <returns>A lane mapping array as string.</returns>
        public override string ToString()
        {
            string desc = string.Empty;

            desc += "[";
            // The display sorts the indices in descending order regardless of how they are stored,
            // e.g. {-1, 2, 1} shows as "[2; 1; -1]".
            var list = LaneMapping.OrderByDescending(x => x).ToList();
            for (int i = 0; i < list.Count; i++)
            {
                var idx = list[i];
                desc += idx.ToString();
                if (i < (list.Count - 1))
                {
                    desc += "; ";
                }
            }
            desc += "]";

            return desc;
        }
    }
}

using System;

namespace torneTec.QuaraRia.RoadGenerator.GUI.Road
{
    /// <summary>
    /// Type of element selected.
    /// </summary>
    public enum RoadSelectionTypes
    {
        /// <summary>
        /// A segment is selected.
        /// </summary>
        Segment,
        /// <summary>
        /// A lane section is selected.
        /// </summary>
        LaneSection,
        /// <summary>
        /// A surface is selected.
        /// </summary>
        Surface,
        /// <summary>
        /// A scenery section is selected.
        /// </summary>
        ScenerySection,
        /// <summary>
        /// A lane is selected.
        /// </summary>
        Lane,
        /// <summary>
        /// A height point is selected.
        /// </summary>
        HeightPoint,
        /// <summary>
        /// A slope point is selected.
        /// </summary>
        LateralSlopePoint,
        /// <summary>
        /// A shape node is selected.
        /// </summary>
        Node,
        /// <summary>
        /// A road object is selected.
        /// </summary>
        Object,
        /// <summary>
        /// A position marker is selected.
        /// </summary>
        PositionMarker,
        /// <summary>
        /// A shape is selected.
        /// </summary>
        Shape,
    }
}

namespace torneTec.QuaraRia.RoadGenerator.GUI.Junction
{
    /// <summary>
    /// Type of element selected in the junction view.
    /// </summary>
    public enum JunctionSelectionTypes
    {
        /// <summary>
        /// Nothing in particular is selected.
        /// </summary>
        Unspecified,
        /// <summary>
        /// A junction border is selected.
        /// </summary>
        Border,
        /// <summary>
        /// A connection point is selected.
        /// </summary>
        ConnectionPoint,
        /// <summary>
        /// A junction lane is selected.
        /// </summary>
        Lane,
        /// <summary>
        /// A lane of a connected road is selected.
        /// </summary>
        RoadLane,
        /// <summary>
        /// A shape node is selected.
        /// </summary>
        Node,
        /// <summary>
        /// A position marker is selected.
        /// </summary>
        PositionMarker,
        /// <summary>
        /// A shape is selected.
        /// </summary>
        Shape,
        /// <summary>
        /// A surface is selected.
        /// </summary>
        Surface,
        /// <summary>
        /// A junction object is selected.
        /// </summary>
        Object,
        /// <summary>
        /// A lane link is selected.
        /// </summary>
        LaneLink,
    }
}

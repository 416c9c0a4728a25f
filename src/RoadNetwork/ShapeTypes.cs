namespace torneTec.QuaraRia.RoadGenerator.GUI.RoadNetwork
{
    /// <summary>
    /// Type of the object a shape consists of.
    /// </summary>
    public enum ShapeTypes
    {
        /// <summary>
        /// A continuous object along the shape.
        /// </summary>
        Continuous,
        /// <summary>
        /// A free line.
        /// </summary>
        Line,
        /// <summary>
        /// An object repeated along the shape.
        /// </summary>
        Repeating,
        /// <summary>
        /// A trajectory.
        /// </summary>
        Trajectory,
    }
}

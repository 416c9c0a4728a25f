namespace torneTec.QuaraRia.RoadGenerator.GUI.Road
{
    /// <summary>
    /// Surroundings of a highway scenery section.
    /// </summary>
    public enum SceneryHighwayTypes
    {
        /// <summary>
        /// No settlement or forest beside the highway.
        /// </summary>
        None,
        /// <summary>
        /// Forest beside the highway.
        /// </summary>
        Forest,
        /// <summary>
        /// Village (rural settlement) beside the highway.
        /// </summary>
        Village,
        /// <summary>
        /// City (urban settlement) beside the highway.
        /// </summary>
        City,
    }
}

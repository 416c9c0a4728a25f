namespace torneTec.QuaraRia.RoadGenerator.GUI
{
    /// <summary>
    /// Type of a scenery section: the road sceneries and the junction border sceneries.
    /// </summary>
    public enum SceneryTypes
    {
        /// <summary>
        /// Junction border: the scenery is adapted from the connected roads.
        /// </summary>
        Adapt,
        /// <summary>
        /// Alley scenery.
        /// </summary>
        Alley,
        /// <summary>
        /// Batter (embankment) scenery.
        /// </summary>
        Batter,
        /// <summary>
        /// Bridge scenery.
        /// </summary>
        Bridge,
        /// <summary>
        /// City scenery.
        /// </summary>
        City,
        /// <summary>
        /// Country road scenery.
        /// </summary>
        CountryRoad,
        /// <summary>
        /// Highway scenery.
        /// </summary>
        Highway,
    }
}

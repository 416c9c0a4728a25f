namespace torneTec.QuaraRia.RoadGenerator.GUI.XGrid
{
    /// <summary>
    /// The groups of texture images <see cref="ImageGroupProvider"/> offers to an image selector.
    /// </summary>
    public enum ImageGroups
    {
        /// <summary>
        /// Arrow markings.
        /// </summary>
        Arrows,
        /// <summary>
        /// Trait markings (crossings, multiple lane markings).
        /// </summary>
        Traits,
        /// <summary>
        /// Traffic sign markings.
        /// </summary>
        Markings,
        /// <summary>
        /// Miscellaneous surface textures.
        /// </summary>
        Misc,
        /// <summary>
        /// Friction map textures.
        /// </summary>
        FrictionMap,
        /// <summary>
        /// Line spacing textures.
        /// </summary>
        LineSpacing,
        /// <summary>
        /// Sidewalk textures.
        /// </summary>
        Sidewalk,
    }
}

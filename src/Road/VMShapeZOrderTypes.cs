namespace torneTec.QuaraRia.RoadGenerator.GUI.Road
{
    using System.ComponentModel;
    using System.Drawing.Design;
    using torneTec.QuaraRia.RoadGenerator.GUI.XGrid;

    /// <summary>
    /// Drawing level of a shape, chosen in the XGrid with the drop-down <see cref="ShapeZOrderEditor"/>.
    /// </summary>
    [Editor(typeof(ShapeZOrderEditor), typeof(UITypeEditor))]
    public enum VMShapeZOrderTypes
    {
        /// <summary>
        /// Lowest level.
        /// </summary>
        Level1,
        /// <summary>
        /// Second level.
        /// </summary>
        Level2,
        /// <summary>
        /// Third level.
        /// </summary>
        Level3,
        /// <summary>
        /// Highest level.
        /// </summary>
        Level4,
    }
}

namespace torneTec.QuaraRia.RoadGenerator.GUI.Road
{
    using System.ComponentModel;
    using System.Drawing.Design;
    using torneTec.QuaraRia.RoadGenerator.GUI.XGrid;

    /// <summary>
    /// How the line curvature is linked to the following road, chosen in the XGrid with the drop-down
    /// <see cref="LineCurvatureLinkTypeEditor"/>.
    /// </summary>
    [Editor(typeof(LineCurvatureLinkTypeEditor), typeof(UITypeEditor))]
    public enum VMLineCurvatureLinkTypes
    {
        /// <summary>
        /// The presentation is shortened at the road end and the next road is linked with an offset.
        /// </summary>
        Normal,
        /// <summary>
        /// The curvature is calculated with an implicit link to the following point.
        /// </summary>
        Exact,
    }
}

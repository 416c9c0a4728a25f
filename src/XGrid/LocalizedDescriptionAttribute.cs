/*
 * Property-grid description looked up by key in the GUI resources, with the resource base name and
 * RoadGeneratorViewSupport fixed for every use.
 */
using torneTec.QuaraRia.RoadGenerator.GUI.Properties;
using torneTec.Visualization.PropertyGrid;

namespace torneTec.QuaraRia.RoadGenerator.GUI.XGrid
{
    internal class LocalizedDescriptionAttribute : LocalizableDescriptionAttribute
    {
        #region Constructors
        public LocalizedDescriptionAttribute(string DescriptionKey)
            : base(DescriptionKey, "torneTec.QuaraRia.RoadGenerator.GUI.Properties.Resources",
              "RoadGeneratorViewSupport")
        {
        }
        #endregion Constructors
    }
}

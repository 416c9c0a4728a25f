/*
 * Property-grid display name looked up by key in the GUI resources, with the resource base name
 * and RoadGeneratorViewSupport fixed for every use.
 */
using torneTec.QuaraRia.RoadGenerator.GUI.Properties;
using torneTec.Visualization.PropertyGrid;

namespace torneTec.QuaraRia.RoadGenerator.GUI.XGrid
{
    internal class LocalizedDisplayNameAttribute : LocalizableDisplayNameAttribute
    {
        #region Constructors
        public LocalizedDisplayNameAttribute(string DisplayNameKey)
            : base(DisplayNameKey, "torneTec.QuaraRia.RoadGenerator.GUI.Properties.Resources",
              "RoadGeneratorViewSupport")
        {
        }

        #endregion Constructors
    }
}

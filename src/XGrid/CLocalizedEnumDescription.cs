/*
 * Enum description looked up by key in the GUI resources, fixing the resource base name and
 * RoadGeneratorViewSupport.
 */
using torneTec.Common.PropertyGrid;

namespace torneTec.QuaraRia.RoadGenerator.GUI.XGrid
{
    public class LocalizedEnumDescription : LocalizableEnumDescription
    {
        public LocalizedEnumDescription(string CategoryNameKey)
            : base(CategoryNameKey, "torneTec.QuaraRia.RoadGenerator.GUI.Properties.Resources",
              "RoadGeneratorViewSupport")
        {
        }
    }
}

/*
 * Property-grid category whose name is looked up by key in the GUI resources, with the resource
 * base name and RoadGeneratorViewSupport fixed.
 */
using torneTec.QuaraRia.RoadGenerator.GUI.Properties;
using torneTec.Visualization.PropertyGrid;
using System;

namespace torneTec.QuaraRia.RoadGenerator.GUI.XGrid
{
    internal class LocalizedCategoryAttribute : LocalizableCategoryAttribute
    {
        #region Constructors
        public LocalizedCategoryAttribute(string CategoryNameKey)
            : base(CategoryNameKey, "torneTec.QuaraRia.RoadGenerator.GUI.Properties.Resources",
              "RoadGeneratorViewSupport")
        {
        }
        /// <summary>
        /// Same lookup as the key-only constructor, with sortOrder also handed to the base.
        /// </summary>
        public LocalizedCategoryAttribute(string CategoryNameKey, Int32 sortOrder)
            : base(CategoryNameKey, "torneTec.QuaraRia.RoadGenerator.GUI.Properties.Resources",
              "RoadGeneratorViewSupport", sortOrder)
        {
        }

        #endregion Constructors
    }
}

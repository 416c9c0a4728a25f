using System.Drawing;
using System.Drawing.Design;

namespace torneTec.QuaraRia.RoadGenerator.GUI.XGrid
{
    /// <summary>
    /// Contains one single image for the selection editor.
    /// </summary>
    [System.Serializable]
    public class SingleImage
    {
        public Image Image { get; set; }
        /// <summary>
        /// This key is compared with VMImageSelector's selected item, and the first image with a
        /// matching value wins.
        /// </summary>
        public int EnumValue { get; set; }
        public string Title { get; set; }

        /// <summary>
        /// The image should be drawn as tiled image.
        /// Default: False.
        /// </summary>
        public bool IsTiled { get; set; }
    }
}

/*
 * Holds grouped images for an image-selection editor and tracks which one is chosen by its enum
 * value. SelectedItem stores that value, SelectedImage searches the groups for the first image
 * that carries it, and ToString shows that image's title so the grid displays the choice.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Design;

namespace torneTec.QuaraRia.RoadGenerator.GUI.XGrid
{
    [Serializable]
    [Editor(typeof(ImageSelectorEditor), typeof(UITypeEditor))]
    public class VMImageSelector : VMBase
    {
        private IList<ImageGroup> imageGroups = new List<ImageGroup>();
        private Size imageSize = new Size(60, 60);

        /// <summary>
        /// Minus one stands for no selection: unless some image carries that value, SelectedImage
        /// returns null and ToString returns an empty string.
        /// </summary>
        private int selectedItem = -1;
        internal int SelectedItem
        {
            get { return selectedItem; }
            set { selectedItem = value; }
        }

        /// <summary>
        /// Gives the image corresponding to the given enum.
        /// </summary>
        public SingleImage SelectedImage
        {
            get
            {
                // The search visits the groups and their images in list order, so with duplicate
                // enum values the earliest match wins.
                foreach (ImageGroup imageGroup in ImageGroups)
                {
                    foreach (SingleImage image in imageGroup.Images)
                    {
                        if (image.EnumValue == selectedItem)
                        {
                            return image;
                        }
                    }
                }
                return null;
            }
        }

        internal Size ImageSize
        {
            get { return imageSize; }
            set { imageSize = value; }
        }

        internal IList<ImageGroup> ImageGroups
        {
            get { return imageGroups; }
        }

        public override void Dispose()
        {
            imageGroups.Clear();
        }

        public override string ToString()
        {
            SingleImage image = SelectedImage;

            if (image != null)
            {
                return image.Title;
            }

            return String.Empty;
        }
    }
}

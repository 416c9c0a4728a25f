using System.Drawing;
using System.Windows.Forms;

namespace torneTec.QuaraRia.RoadGenerator.GUI.XGrid
{
    /// <summary>
    /// Drop-down window of the <see cref="InformationImageEditor"/>: shows an information picture in its full size.
    /// </summary>
    public class ImageViewer : UserControl
    {
        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="ImageViewer"/> class.
        /// </summary>
        /// <param name="image">The picture to show.</param>
        public ImageViewer(Bitmap image)
        {
            this.Controls.Add(new PictureBox
            {
                Dock = DockStyle.Fill,
                Image = image,
                Name = "PictureBox",
                SizeMode = PictureBoxSizeMode.Zoom,
            });
            this.Name = "ImageViewer";
            // Sizes the control to the picture, so Zoom shows it at full size unless the host
            // shrinks the drop-down. The image must not be null.
            this.Size = image.Size;
        }

        #endregion Constructors
    }
}

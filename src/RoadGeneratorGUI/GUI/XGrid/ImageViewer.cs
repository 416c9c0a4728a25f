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
            this.PictureBox = new PictureBox
            {
                Dock = DockStyle.Fill,
                Image = image,
                Name = "PictureBox",
                SizeMode = PictureBoxSizeMode.Zoom,
            };
            this.Controls.Add(this.PictureBox);
            this.Name = "ImageViewer";
            this.Size = image != null ? image.Size : new Size(100, 100);
        }

        #endregion Constructors

        #region Properties

        /// <summary>
        /// Gets the picture box showing the image.
        /// </summary>
        public PictureBox PictureBox { get; }

        #endregion Properties
    }
}

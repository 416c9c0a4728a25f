/*
 * Draws an image-valued grid cell, scaling the image to fit the cell and centring it horizontally;
 * any value that is not an Image draws nothing.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using torneTec.Visualization.PropertyGrid;

namespace torneTec.QuaraRia.RoadGenerator.GUI.XGrid
{
    class ImageCellContent : GridCellContentBase
    {
        public override void Draw(PaintEventArgs e)
        {
            Image image = this.PropertyHolder.Value as Image;
            if (image != null)
            {
                SizeF boundSize = Cell.Bounds.Size;
                var size = new SizeF(image.Width, image.Height);
                float ratioW = boundSize.Width / size.Width;
                float ratioH = boundSize.Height / size.Height;
                // The smaller ratio keeps the aspect ratio. A 16x16 image in a 100x20 cell scales
                // by 1.25 to 20x20 and is drawn 40 pixels from the left, at the top.
                float ratio = Math.Min(ratioW, ratioH);
                size.Height *= ratio;
                size.Width *= ratio;
                float left = Math.Max(0, (Cell.Bounds.Width - size.Width) / 2);
                e.Graphics.DrawImage(image, Cell.Bounds.X + left, Cell.Bounds.Y, size.Width, size.Height);
            }
        }
    }
}

using System;
using System.Drawing;
using System.Drawing.Design;

namespace torneTec.QuaraRia.RoadGenerator.GUI.XGrid
{
    /// <summary>
    /// <para>Reads an image matrix in row / column order and provides a new sub image.</para>
    /// <para>This class was created to handle the standard texture formats from RoadGenerator (4x4 images in one BMP file).</para>
    /// </summary>
    public class TextureAtlasHelper : IDisposable
    {
        /// <summary>
        /// The helper owns this bitmap and disposes it in Dispose, so callers must not dispose it
        /// themselves.
        /// </summary>
        private Bitmap textureAtlas;
        /// <summary>
        /// Zero means no usable cell size, and GetImage then always returns null.
        /// </summary>
        private int cellSize = 0;

        /// <summary>
        /// Initializes the TextureAtlasHelper by setting the image and other information.
        /// </summary>
        /// <param name="TextureAtlas">Image which contains a set of images.</param>
        /// <param name="NumberOfElements">
        /// Number of images in the atlas.
        /// </param>
        public TextureAtlasHelper(Bitmap TextureAtlas, int NumberOfElements)
        {
            textureAtlas = TextureAtlas;

            if (textureAtlas != null) 
            {
                // The atlas is taken as a square grid: 16 elements give 4 columns, and 10 give 3
                // because the root is truncated.
                int numberOfColumns = (int) Math.Sqrt(NumberOfElements);
                if ((textureAtlas.Width % numberOfColumns == 0) && (textureAtlas.Height % numberOfColumns == 0))
                {
                    // Only the width sets the cell size, and height must just divide evenly. With
                    // 4 columns, a 256x256 atlas gives 64-pixel cells, while width 250 leaves
                    // cellSize at 0.
                    cellSize = textureAtlas.Width / numberOfColumns;
                }

            }
        }

        /// <summary>
        /// Returns one image from the image atlas defined in [row, column].
        /// </summary>
        /// <param name="Row">Number of the row.</param>
        /// <param name="Column">Number of the column.</param>
        /// <returns>Bitmap which contains the subimage. Null if the call failed or reqested an invalid image.</returns>
        public Bitmap GetImage(int Row, int Column)
        {
            if (textureAtlas != null)
            {
                if (cellSize > 0)
                {
                    // The requested cell must lie fully inside the atlas. With 64-pixel cells on
                    // 256 pixels, indices 0 to 3 pass and 4 returns null.
                    if ((cellSize * (Row + 1) <= textureAtlas.Height) && (cellSize * (Column + 1) <= textureAtlas.Width))
                    {
                        Rectangle toClone = new Rectangle(cellSize * (Row), cellSize * (Column), cellSize, cellSize);
                        try
                        {
                            // The clone is a separate bitmap that the caller owns and must
                            // dispose.
                            Bitmap retImage = textureAtlas.Clone(toClone, textureAtlas.PixelFormat);
                            return retImage;
                        }
                        catch (Exception) {}
                    }
                }
            }
            return null;
        }

        public void Dispose()
        {
            // Clearing the field makes a second Dispose a no-op and makes later GetImage calls
            // return null.
            if (textureAtlas != null) 
            {
                textureAtlas.Dispose();
                textureAtlas = null;
            }
        }
    }
}

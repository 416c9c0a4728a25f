/*
 * Wraps a bitmap for display and editing in a property grid. Replacing Image raises a
 * property-changed notification named "Image", and Dispose releases whichever bitmap is currently
 * held.
 */
using System.Drawing;
using System.Drawing.Design;
using System.ComponentModel;

namespace torneTec.QuaraRia.RoadGenerator.GUI.XGrid
{
    /// <summary>
    /// Viewmodel for information images.
    /// </summary>
    [TypeConverter(typeof(InformationImageConverter))]
    [Editor(typeof(InformationImageEditor), typeof(UITypeEditor))]    
    public class VMInformationImage : VMBase
    {
        private Bitmap bitmap;

        public VMInformationImage(Bitmap bitmap)
        {
            this.bitmap = bitmap;
        }

        public Bitmap Image
        {
            get
            {
                return bitmap;
            }
            set
            {
                bitmap = value;
                FirePropertyChangedEvent("Image");
            }
        }


        public override void Dispose()
        {
            // A null bitmap is allowed, including one passed to the constructor, and is simply
            // skipped here.
            if (bitmap != null)
            {
                bitmap.Dispose();
            }
        }
    }
}

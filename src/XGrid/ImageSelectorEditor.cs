/*
 * A property-grid editor for VMImageSelector values. It paints the selected image as a small
 * picture beside the value, and opens an ImageSelector in a drop-down to change it. The drop-down
 * edits the selector object in place, so EditValue returns the very instance it received.
 */
using System;
using System.ComponentModel;
using System.Drawing.Design;
using System.Windows.Forms;
using System.Windows.Forms.Design;

namespace torneTec.QuaraRia.RoadGenerator.GUI.XGrid
{
    public class ImageSelectorEditor : UITypeEditor
    {
        public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
        {
            return UITypeEditorEditStyle.DropDown;
        }

        public override bool GetPaintValueSupported(ITypeDescriptorContext context)
        {
            // The grid is told the value can be painted only when a descriptor context is given.
            if (context != null)
            {
                return true;
            }

            return false;
        }

          public override void PaintValue(PaintValueEventArgs e)
        {
            // Draws nothing if the selector, the graphics, the selected entry or its image is
            // missing. Otherwise the image is stretched to fill e.Bounds.
            VMImageSelector vmImageSel = e.Value as VMImageSelector;
            if (vmImageSel != null)
                if (e.Graphics != null)
                    if (vmImageSel.SelectedImage != null)
                        if (vmImageSel.SelectedImage.Image != null)
                        {
                            e.Graphics.DrawImage(vmImageSel.SelectedImage.Image, e.Bounds);
                        }
        }

        public override object EditValue(ITypeDescriptorContext context,
                                            IServiceProvider provider,
                                            object value)
        {
            IWindowsFormsEditorService wfes =
                (IWindowsFormsEditorService)provider.GetService(
                typeof(IWindowsFormsEditorService));
            if (wfes != null)
                if (value is VMImageSelector)
                {
                    ImageSelector iv = new ImageSelector(value as VMImageSelector, wfes);
                    // DropDownControl returns only after the drop-down closes, which ImageSelector
                    // triggers on a click.
                    wfes.DropDownControl(iv);
                    return value;
                }
            // Used when there is no editor service or the value is not a VMImageSelector.
            return base.EditValue(context, provider, value);
        }


    }
}

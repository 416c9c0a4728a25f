/*
 * Shows the picture of a VMInformationImage in a drop-down from the property grid. Only the image
 * is handed to ImageViewer, so nothing is written back. EditValue always ends with the base call,
 * which leaves the value as it was.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Design;
using System.Windows.Forms;
using System.Windows.Forms.Design;

namespace torneTec.QuaraRia.RoadGenerator.GUI.XGrid
{
    public class InformationImageEditor : UITypeEditor
    {
        public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
        {
            return UITypeEditorEditStyle.DropDown;
        }

       
        public override object EditValue(ITypeDescriptorContext context,
                                           IServiceProvider provider,
                                           object value)
        {
            IWindowsFormsEditorService wfes =
                (IWindowsFormsEditorService)provider.GetService(
                typeof(IWindowsFormsEditorService));
            if (wfes != null)
                if (value is VMInformationImage)
                {
                    ImageViewer iv = new ImageViewer((value as VMInformationImage).Image);
                    // This call returns once the drop-down closes.
                    wfes.DropDownControl(iv);
                }
            return base.EditValue(context, provider, value);
        }


    }
}

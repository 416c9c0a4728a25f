/*
 * Edits a lane-sharing value through a drop-down list of check boxes hosted in a
 * V2XLaneSharingTypeUC. The control changes the passed object's flags in place, so the editor
 * hands back the same object through the base EditValue rather than a new one.
 */
using System;
using System.ComponentModel;
using System.Drawing.Design;
using System.Windows.Forms.Design;
using torneTec.QuaraRia.RoadGenerator.GUI.Road;

namespace torneTec.QuaraRia.RoadGenerator.GUI.XGrid
{
    public class V2XLaneSharingTypeEditor : UITypeEditor
    {
        private IWindowsFormsEditorService wfes;


        public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
        {
            return UITypeEditorEditStyle.DropDown;
        }

        public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
        {
            // The null-conditional call means a missing provider leaves wfes null, which skips the
            // drop-down.
            wfes = ((IWindowsFormsEditorService)provider?.GetService(typeof(IWindowsFormsEditorService)));

            if (wfes != null && value is VMV2XLaneSharingType selections)
            {
                V2XLaneSharingTypeUC control = new V2XLaneSharingTypeUC(selections);
                wfes.DropDownControl(control);
            }
            return base.EditValue(context, provider, value);
        }
    }
}

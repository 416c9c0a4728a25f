/*
 * Makes the property grid open a modal traffic-object selection dialog, passing in the current
 * value as a traffic object (or null if it is something else), and stores whatever the dialog
 * returns as the new value.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing.Design;

namespace torneTec.QuaraRia.RoadGenerator.GUI.XGrid
{
    class TrafficObjectTypeEditorModel : System.Drawing.Design.UITypeEditor
    {
        public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
        {
            return TrafficObjectManagerUI.DialogProvider.ShowSelectionDialog(value as TrafficObjectManagerUI.VMTrafficObject);
        }

        public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
        {
            return UITypeEditorEditStyle.Modal;
        }
    }
}

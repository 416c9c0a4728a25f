/*
 * Shows a VMLaneMapping value as a dropdown hosting a LaneMappingUC, which edits the wrapped
 * object in place. The dropdown closes once that object reports a UseLaneMapping change. The value
 * then goes back unchanged through base.EditValue.
 */
using torneTec.QuaraRia.RoadGenerator.GUI.Road;
using System;
using System.ComponentModel;
using System.Drawing.Design;
using System.Windows.Forms;
using System.Windows.Forms.Design;

namespace torneTec.QuaraRia.RoadGenerator.GUI.XGrid
{
    public class LaneMappingEditor : UITypeEditor
    {
        /// <summary>
        /// A field so the PropertyChanged handler can close the dropdown; set anew on every
        /// EditValue call.
        /// </summary>
        IWindowsFormsEditorService wfes;
        public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
        {
            return UITypeEditorEditStyle.DropDown;
        }

        public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
        {
            wfes = provider == null ? null : (IWindowsFormsEditorService)provider.GetService(typeof(IWindowsFormsEditorService));

            var temp = value as VMLaneMapping;
            if (wfes != null && temp != null)
            {
                temp.EncapsulatedObject.PropertyChanged += EncapsulatedObject_PropertyChanged;
                LaneMappingUC laneMappingUC = new LaneMappingUC(temp);
                // Blocks until the dropdown closes, so the handler is attached just before this
                // call and detached right after.
                wfes.DropDownControl(laneMappingUC);
                temp.EncapsulatedObject.PropertyChanged -= EncapsulatedObject_PropertyChanged;
            }
            return base.EditValue(context, provider, value);
        }

        private void EncapsulatedObject_PropertyChanged(object sender, global::System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (e.PropertyName.Equals("UseLaneMapping"))
            {
                wfes.CloseDropDown();
            }
        }
    }
}

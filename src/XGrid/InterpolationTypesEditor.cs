/*
 * A property-grid drop-down editor for VMInterpolationTypes. It shows an InterpolationTypesUC
 * seeded with the current value. When the drop-down closes, it returns whichever type the control
 * holds.
 */
using torneTec.QuaraRia.RoadGenerator.GUI.Road;
using System;
using System.ComponentModel;
using System.Drawing.Design;
using System.Windows.Forms;
using System.Windows.Forms.Design;

namespace torneTec.QuaraRia.RoadGenerator.GUI.XGrid
{
    public class InterpolationTypesEditor : UITypeEditor
    {
        #region UITypeEditor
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
                if (value is VMInterpolationTypes)
                {
                    InterpolationTypesUC itUC = 
                        new InterpolationTypesUC((VMInterpolationTypes)value, wfes);
                    wfes.DropDownControl(itUC);

                    
                    // If the drop-down closes without a click, CurrentType still holds the value
                    // passed in, so the property keeps it.
                    return itUC.CurrentType; 
                }
            // Used when there is no editor service or the value is not a VMInterpolationTypes.
            return base.EditValue(context, provider, value);
        }
        #endregion
    }
}

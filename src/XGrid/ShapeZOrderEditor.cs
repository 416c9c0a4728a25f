/*
 * Lets a property grid edit a shape z-order value through a drop-down that hosts a ShapeZOrderUC.
 * GetEditStyle tells the grid to show the drop-down arrow, and EditValue opens the control and
 * returns whatever type it holds when the drop-down closes.
 */
using System;
using System.ComponentModel;
using System.Drawing.Design;
using System.Windows.Forms.Design;
using torneTec.QuaraRia.RoadGenerator.GUI.Road;
using torneTec.QuaraRia.RoadGenerator.GUI.sources.xGridSupport;

namespace torneTec.QuaraRia.RoadGenerator.GUI.XGrid
{
    public class ShapeZOrderEditor : UITypeEditor
    {
        public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
        {
            return UITypeEditorEditStyle.DropDown;
        }

        public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
        {
            IWindowsFormsEditorService wfes =
                (IWindowsFormsEditorService)provider.GetService(typeof(IWindowsFormsEditorService));

            if ((wfes != null) && (value is VMShapeZOrderTypes))
            {
                var control = new ShapeZOrderUC((VMShapeZOrderTypes)value, wfes);
                // DropDownControl blocks until the drop-down closes, so CurrentType is read only
                // after the user has finished choosing.
                wfes.DropDownControl(control);
                return control.CurrentType;
            }
            else
            {
                return base.EditValue(context, provider, value);
            }
        }
    }
}

using torneTec.QuaraRia.RoadGenerator.GUI.Road;
using System;
using System.ComponentModel;
using System.Drawing.Design;
using System.Windows.Forms;
using System.Windows.Forms.Design;

namespace torneTec.QuaraRia.RoadGenerator.GUI.XGrid
{
    /// <summary>
    /// Custom version of UITypeEditor for line interpretation type property of X-grid.
    /// 
    /// </summary>
    public class LineInterpretationTypesEditor : UITypeEditor
    {
        #region Public_Interfaces
        /// <summary>
        /// Gets the editor style used by the System.Drawing.Design.UITypeEditor.EditValue(System.IServiceProvider,System.Object) method.
        /// </summary>
        /// <param name="context">An ITypeDescriptorContext that can be used to gain additional context information.</param>
        /// <returns>
        ///   A UITypeEditorEditStyle value that indicates the style of editor used by the System.Drawing.Design.UITypeEditor.EditValue(System.IServiceProvider,System.Object) method. If the
        /// System.Drawing.Design.UITypeEditor does not support this method, then System.Drawing.Design.UITypeEditor.GetEditStyle() will return System.Drawing.Design.UITypeEditorEditStyle.None.
        /// </returns>
        public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
        {
            return UITypeEditorEditStyle.DropDown;
        }

        /// <summary>
        /// Edits the specified object's value using the editor style indicated by the
        ///  System.Drawing.Design.UITypeEditor.GetEditStyle() method, using the specified service provider and context.
        /// </summary>
        /// <param name="context">An ITypeDescriptorContext that can be used to gain additional context information.</param>
        /// <param name="provider">An IServiceProvider that this editor can use to obtain services.</param>
        /// <param name="value">The object to edit.</param>
        /// <returns>
        ///   The new value of the object. If the value of the object hasn't changed, this should
        /// return the same object it was passed.
        /// </returns>
        public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
        {
            // The provider is dereferenced without a check, so it must not be null here.
            IWindowsFormsEditorService wfes = (IWindowsFormsEditorService)provider.GetService(typeof(IWindowsFormsEditorService));
            if (wfes != null && value is VMLineInterpretationTypes)
            {
                // The passed value preselects a button. Given the service, the control closes the
                // drop-down as soon as a type is picked.
                LineInterpretationTypeUC linkTypeUC = new LineInterpretationTypeUC((VMLineInterpretationTypes)value, wfes);
                // Blocks until the drop-down closes.
                wfes.DropDownControl(linkTypeUC);
                // If the user closes without picking, CurrentType still holds the passed value, or
                // torneTec for an unknown value, so that is what is returned.
                return linkTypeUC.CurrentType;
            }

            // With no service, or a value that is not the enum, the value is returned unchanged.
            return base.EditValue(context, provider, value);
        }
        #endregion Public_Interfaces
    }
}

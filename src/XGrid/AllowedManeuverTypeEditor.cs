using System;
using System.ComponentModel;
using System.Drawing.Design;
using System.Windows.Forms.Design;
using torneTec.QuaraRia.RoadGenerator.GUI.Road;

namespace torneTec.QuaraRia.RoadGenerator.GUI.XGrid
{
    /// <summary>
    /// UITypeEditor of the allowed maneuvers of a lane link: a drop-down list with a check box per maneuver
    /// (<see cref="AllowedManeuverTypeUC"/>) that changes the lane link as the boxes are checked.
    /// </summary>
    public class AllowedManeuverTypeEditor : UITypeEditor
    {
        #region UITypeEditor

        /// <summary>
        /// Gets the editor style: a drop-down.
        /// </summary>
        /// <param name="context">An ITypeDescriptorContext that can be used to gain additional context information.</param>
        /// <returns><see cref="UITypeEditorEditStyle.DropDown"/>.</returns>
        public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
        {
            return UITypeEditorEditStyle.DropDown;
        }

        /// <summary>
        /// Shows the allowed maneuvers of the edited <see cref="VMAllowedManeuver"/> in the drop-down.
        /// </summary>
        /// <param name="context">An ITypeDescriptorContext that can be used to gain additional context information.</param>
        /// <param name="provider">An IServiceProvider that this editor can use to obtain services.</param>
        /// <param name="value">The object to edit.</param>
        /// <returns>The edited object; the maneuvers are changed on it directly.</returns>
        public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
        {
            // Without the editor service, for example outside a grid drop-down, or for a value of
            // another type, the base editor returns the value unchanged.
            IWindowsFormsEditorService wfes = provider.GetService(typeof(IWindowsFormsEditorService)) as IWindowsFormsEditorService;
            if (wfes != null && value is VMAllowedManeuver allowedManeuver)
            {
                // DropDownControl blocks until the drop-down closes, so the control is disposed
                // only after the user is done with it.
                using (var control = new AllowedManeuverTypeUC(allowedManeuver))
                {
                    wfes.DropDownControl(control);
                }

                // Returns the same instance, whose maneuvers the control changed in place.
                return allowedManeuver;
            }

            return base.EditValue(context, provider, value);
        }

        #endregion
    }
}

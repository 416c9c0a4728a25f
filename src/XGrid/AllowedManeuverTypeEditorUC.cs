/*
 * Shows the allowed-maneuver flags as checkboxes and keeps them in step with the flags held by a
 * VMAllowedManeuver. The constructor fills the list from the enum. ItemCheck pushes a user's
 * change into the view model before the box changes, and ItemChecked then resets the box from the
 * view model's flags.
 */
using torneTec.QuaraRia.RoadGenerator.GUI.Road;
using torneTec.ScenarioManagement.ScenarioAccess.Data.Road.Interfaces;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;


namespace torneTec.QuaraRia.RoadGenerator.GUI.XGrid
{
    public partial class AllowedManeuverTypeUC : UserControl
    {
        private readonly VMAllowedManeuver encapsulatedObject;

        public AllowedManeuverTypeUC(VMAllowedManeuver encapsulatedObject)
        {
            InitializeComponent();
            this.encapsulatedObject = encapsulatedObject;
            IEnumerable<AllowedManeuverType> manueverSet = Enum.GetValues(typeof(AllowedManeuverType)).Cast<AllowedManeuverType>();
            foreach (AllowedManeuverType item in manueverSet)
            {
                if (!item.Equals(AllowedManeuverType.UNDEFINED))
                {
                    // Every enum value except UNDEFINED gets one item. Its Tag keeps the enum
                    // value so the handlers can map a row back to its flag, and its first tick
                    // comes from HasFlag on the current flags.
                    ListViewItem listViewItem = new ListViewItem
                    {
                        Text = ScenarioManagement.ScenarioAccess.Data.Core.Utils.EnumUtil.GetEnumDisplayValue(item),
                        Tag = item,
                        Checked = encapsulatedObject.AllowedManeuver.HasFlag(item)
                    };
                    AllowedManeuverTypesListView.Items.Add(listViewItem);
                }
            }
        }

        /// <summary>
        /// Runs before the check state changes, so e.NewValue is the requested state; Indeterminate
        /// changes nothing in the view model.
        /// </summary>
        private void AllowedManeuverTypesListView_ItemCheck(object sender, ItemCheckEventArgs e)
        {
            AllowedManeuverType allowedManeuver = (AllowedManeuverType)AllowedManeuverTypesListView.Items[e.Index].Tag;
            switch (e.NewValue)
            {
                case CheckState.Unchecked: encapsulatedObject.RemoveAllowedManeuver(allowedManeuver); 
                    break;
                case CheckState.Checked: encapsulatedObject.AddAllowedManeuver(allowedManeuver); 
                    break;
            }
        }

        /// <summary>
        /// The box is set from the flags the view model actually holds, so if the view model did
        /// not apply a change, the box shows the old state again.
        /// </summary>
        private void AllowedManeuverTypesListView_ItemChecked(object sender, ItemCheckedEventArgs e)
        {
            AllowedManeuverType allowedManeuver = (AllowedManeuverType)e.Item.Tag;
            e.Item.Checked = encapsulatedObject.AllowedManeuver.HasFlag(allowedManeuver);
        }
    }

}

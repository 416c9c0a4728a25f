/*
 * Shows one check box per lane-sharing flag and writes check changes straight into the wrapped
 * object's flags. The constructor builds the items from the enum and ticks those already set.
 * ItemCheck adds or removes a flag before a box changes, and ItemChecked then resets that box to
 * match the stored flags.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;
using torneTec.QuaraRia.RoadGenerator.GUI.Road;
using torneTec.ScenarioManagement.ScenarioAccess.Data.Core.Utils;
using torneTec.ScenarioManagement.ScenarioAccess.Data.Road.Interfaces;

namespace torneTec.QuaraRia.RoadGenerator.GUI.XGrid
{
    public class V2XLaneSharingTypeUC : System.Windows.Forms.UserControl
    {
        #region Variables

        private readonly VMV2XLaneSharingType encapsulatedObject;

        #endregion

        #region Components

        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.ListView LaneSharingTypesListView;

        #endregion

        #region constructor

        public V2XLaneSharingTypeUC(VMV2XLaneSharingType encapsulatedObject)
        {
            InitializeComponent();
            this.encapsulatedObject = encapsulatedObject;

            var types = Enum.GetValues(typeof(V2XLaneSharingType)).Cast<V2XLaneSharingType>();
            foreach (var type in types)
            {
                var item = new System.Windows.Forms.ListViewItem { Text = EnumUtil.GetEnumDisplayValue(type), Tag = type };
                // Checked is set before the item is added to the list, so no check events fire
                // while the initial state is built.
                if (encapsulatedObject.LaneSharing.HasFlag(type)) item.Checked = true;
                LaneSharingTypesListView.Items.Add(item);
            }
        }

        private void LaneSharingTypesListView_ItemCheck(object sender, System.Windows.Forms.ItemCheckEventArgs e)
        {
            var type = (V2XLaneSharingType)LaneSharingTypesListView.Items[e.Index].Tag;
            switch (e.NewValue)
            {
                case System.Windows.Forms.CheckState.Checked:
                    if (!encapsulatedObject.LaneSharing.HasFlag(type)) encapsulatedObject.LaneSharing |= type;
                    break;
                case System.Windows.Forms.CheckState.Unchecked:
                    // Counts every enum value that HasFlag finds in the stored flags: with two
                    // flags set, unchecking one clears it, but when only that one is set it stays.
                    var enabledTypes = Enum.GetValues(typeof(V2XLaneSharingType)).Cast<V2XLaneSharingType>().Where(type => encapsulatedObject.LaneSharing.HasFlag(type));
                    var numberOfEnabledTypes = enabledTypes.Count();
                    // Clearing uses AND with the complement, so for flags 0b0110 and a type of
                    // 0b0010 the result is 0b0100.
                    if (numberOfEnabledTypes > 1 && encapsulatedObject.LaneSharing.HasFlag(type)) encapsulatedObject.LaneSharing &= ~type;
                    break;
            }
        }

        private void LaneSharingTypesListView_ItemChecked(object sender, System.Windows.Forms.ItemCheckedEventArgs e)
        {
            var type = (V2XLaneSharingType)e.Item.Tag;
            // A refused uncheck leaves the flag set, so this line puts the box back to checked;
            // accepted changes already match the flags and stay as they are.
            e.Item.Checked = encapsulatedObject.LaneSharing.HasFlag(type);
        }

        #endregion

        #region Overrides of Control

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
                components.Dispose();

            base.Dispose(disposing);
        }
        #endregion

        #region Designer code

        private void InitializeComponent()
        {
            this.LaneSharingTypesListView = new System.Windows.Forms.ListView();
            this.SuspendLayout();
            // 
            // LaneSharingTypesListView
            // 
            this.LaneSharingTypesListView.BackColor = System.Drawing.SystemColors.Control;
            this.LaneSharingTypesListView.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.LaneSharingTypesListView.CheckBoxes = true;
            this.LaneSharingTypesListView.Dock = System.Windows.Forms.DockStyle.Fill;
            this.LaneSharingTypesListView.FullRowSelect = true;
            this.LaneSharingTypesListView.Location = new System.Drawing.Point(0, 0);
            this.LaneSharingTypesListView.Name = "LaneSharingTypesListView";
            this.LaneSharingTypesListView.Size = new System.Drawing.Size(150, 200);
            this.LaneSharingTypesListView.TabIndex = 0;
            this.LaneSharingTypesListView.UseCompatibleStateImageBehavior = false;
            this.LaneSharingTypesListView.View = System.Windows.Forms.View.SmallIcon;
            this.LaneSharingTypesListView.ItemCheck += this.LaneSharingTypesListView_ItemCheck;
            this.LaneSharingTypesListView.ItemChecked += this.LaneSharingTypesListView_ItemChecked;

            // 
            // V2XLaneSharingTypeUC
            // 
            this.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.BackColor = System.Drawing.SystemColors.Control;
            this.Controls.Add(this.LaneSharingTypesListView);
            this.Name = "V2XLaneSharingTypeUC";
            this.Size = new System.Drawing.Size(150, 200);
            this.ResumeLayout(false);
        }

        private bool IsLaneSharingTypeEnabled(V2XLaneSharingType type)
        {
            return encapsulatedObject.LaneSharing.HasFlag(type);
        }
        #endregion
    }
}

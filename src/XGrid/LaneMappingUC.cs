/*
 * Checkbox list of a VMLaneMapping's lane indices, highest first, with each index in LaneMapping
 * shown checked. Each check or uncheck writes a new LaneMapping array to the wrapped object. A
 * second handler reverts a check that would push the mapping past ten entries.
 */
using torneTec.QuaraRia.RoadGenerator.GUI.Road;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace torneTec.QuaraRia.RoadGenerator.GUI.XGrid
{
    public class LaneMappingUC : UserControl
    {
        private readonly VMLaneMapping encapsulatedObject;
        private IContainer components = null;
        private ListView LaneMappingListView;
        /// <summary>
        /// LaneMapping as it stood before the latest ItemCheck write; ItemChecked reads its length
        /// to enforce the cap.
        /// </summary>
        private int[] oldLaneMapping { get; set; }
        public LaneMappingUC(VMLaneMapping encapsulatedObject)
        {
            InitializeComponent();
            this.encapsulatedObject = encapsulatedObject;
            this.oldLaneMapping = this.encapsulatedObject.LaneMapping;
            foreach (var item in this.encapsulatedObject.LaneIndices.OrderByDescending(x => x))
            {
                ListViewItem lvi = new ListViewItem
                {
                    Text = $"Lane index {item}",
                    Tag = item,
                };
                if (this.encapsulatedObject.LaneMapping.Contains(item))
                {
                    lvi.Checked = true;
                }
                LaneMappingListView.Items.Add(lvi);
            }
        }

        private void LaneMappingListView_ItemCheck(object sender, ItemCheckEventArgs e)
        {
            var item = this.LaneMappingListView.Items[e.Index];

            // Tag carries the lane index as an int, set when the item was built.
            var index = (int)item.Tag;
            List<int> newList = this.encapsulatedObject.LaneMapping.ToList();
            this.oldLaneMapping = this.encapsulatedObject.LaneMapping;
            bool changed = false;
            switch (e.NewValue)
            {
                case CheckState.Unchecked:
                    // Contains checks keep an index from being removed when absent or added twice.
                    if (this.encapsulatedObject.LaneMapping.Contains(index))
                    {
                        newList.Remove(index);
                        changed = true;
                    }
                    break;
                case CheckState.Checked:
                    if (!this.encapsulatedObject.LaneMapping.Contains(index))
                    {
                        newList.Add(index);
                        changed = true;
                    }
                    break;
                default:
                    break;
            }
            if (changed)
            {
                // Assigned only on a real change, as a fresh array.
                this.encapsulatedObject.LaneMapping = newList.ToArray();
            }
        }

        private void LaneMappingListView_ItemChecked(object sender, ItemCheckedEventArgs e)
        {
            // With ten indices mapped, checking an eleventh makes ItemCheck store the ten-entry
            // array here and write eleven. This line sees length 10 and unchecks the item, which
            // runs ItemCheck again to remove the index and store the eleven-entry array, so the
            // repeated ItemChecked does nothing.
            if (e.Item.Checked && this.oldLaneMapping.Length == 10)
            {
                e.Item.Checked = false;
            }
        }

        /// <summary>
        /// Releases the resources used by this control.
        /// </summary>
        /// <param name="disposing">true to release managed resources as well.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.LaneMappingListView = new System.Windows.Forms.ListView();
            this.SuspendLayout();
            this.LaneMappingListView.BackColor = System.Drawing.SystemColors.Control;
            this.LaneMappingListView.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.LaneMappingListView.CheckBoxes = true;
            this.LaneMappingListView.Dock = System.Windows.Forms.DockStyle.Fill;
            this.LaneMappingListView.FullRowSelect = true;
            this.LaneMappingListView.Location = new System.Drawing.Point(0, 0);
            this.LaneMappingListView.Name = "LaneMappingListView";
            this.LaneMappingListView.Size = new System.Drawing.Size(150, 93);
            this.LaneMappingListView.TabIndex = 0;
            this.LaneMappingListView.UseCompatibleStateImageBehavior = false;
            this.LaneMappingListView.View = System.Windows.Forms.View.SmallIcon;
            this.LaneMappingListView.ItemCheck += new System.Windows.Forms.ItemCheckEventHandler(this.LaneMappingListView_ItemCheck);
            this.LaneMappingListView.ItemChecked += new System.Windows.Forms.ItemCheckedEventHandler(this.LaneMappingListView_ItemChecked);
            this.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.BackColor = System.Drawing.SystemColors.Control;
            this.Controls.Add(this.LaneMappingListView);
            this.Name = "LaneMappingUC";
            this.Size = new System.Drawing.Size(150, 93);
            this.ResumeLayout(false);
        }
    }
}

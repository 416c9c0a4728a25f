using System;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using torneTec.QuaraRia.RoadGenerator.GUI.Road;

namespace torneTec.QuaraRia.RoadGenerator.GUI.XGrid
{
    /// <summary>
    /// Drop-down user control of the <see cref="ShapeZOrderEditor"/>: shows the drawing levels of a shape
    /// and gives the option to select one of them.
    /// </summary>
    public class ShapeZOrderUC : UserControl
    {
        private readonly IWindowsFormsEditorService m_WFES;

        /// <summary>
        /// Initializes a new instance of the <see cref="ShapeZOrderUC"/> class.
        /// </summary>
        /// <param name="CurrentType">The level selected when the control opens.</param>
        /// <param name="WFES">The editor service whose drop-down is closed on selection.</param>
        public ShapeZOrderUC(VMShapeZOrderTypes CurrentType = VMShapeZOrderTypes.Level1,
                             IWindowsFormsEditorService WFES = null)
        {
            this.CurrentType = CurrentType;
            this.m_WFES = WFES;
            this.SuspendLayout();

            int top = 10;
            foreach (VMShapeZOrderTypes level in Enum.GetValues(typeof(VMShapeZOrderTypes)))
            {
                var radioButton = new RadioButton
                {
                    AutoSize = true,
                    Checked = level == CurrentType,
                    Location = new System.Drawing.Point(10, top),
                    Name = "RadioButton" + level,
                    Tag = level,
                    Text = level.ToString(),
                    UseVisualStyleBackColor = true,
                };
                radioButton.Click += this.RadioButton_Click;
                this.Controls.Add(radioButton);
                top += 26;
            }

            this.Name = "ShapeZOrderUC";
            this.Size = new System.Drawing.Size(120, top + 4);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        /// <summary>
        /// Gets the selected drawing level.
        /// </summary>
        public VMShapeZOrderTypes CurrentType { get; protected set; }

        private void RadioButton_Click(object sender, EventArgs e)
        {
            this.CurrentType = (VMShapeZOrderTypes)((Control)sender).Tag;
            this.m_WFES?.CloseDropDown();
        }
    }
}

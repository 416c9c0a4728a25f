/*
 * A drop-down panel with three pictures and radio buttons for linear, smooth and cubic
 * interpolation. The constructor checks the button that matches the given type. The editor reads
 * CurrentType back after the drop-down closes. Clicking a picture or a radio button, or any change
 * of a button's Checked state, sets CurrentType and closes the drop-down through the editor
 * service.
 */
using torneTec.QuaraRia.RoadGenerator.GUI.Road;
using System;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using torneTec.ScenarioManagement.ScenarioAccess.Data.Road.Properties;

namespace torneTec.QuaraRia.RoadGenerator.GUI.XGrid
{
    public class InterpolationTypesUC : UserControl
    {
        private System.ComponentModel.IContainer components;
        private PictureBox PictureBoxLinear;
        private RadioButton RadioButtonLinear;
        private RadioButton RadioButtonSmooth;
        private PictureBox PictureBoxSmooth;
        private RadioButton RadioButtonCubic;
        private PictureBox PictureBoxCubic;

        private IWindowsFormsEditorService m_WFES;
        private VMInterpolationTypes m_CurrentType;

        public VMInterpolationTypes CurrentType
        {
            get { return m_CurrentType; }
            protected set { m_CurrentType = value; }
        }

        /// <summary>
        /// Both parameters have defaults, so the control can be built without arguments. Without an
        /// editor service, choosing a type never closes anything.
        /// </summary>
        public InterpolationTypesUC(VMInterpolationTypes CurrentType = VMInterpolationTypes.Linear,
                                    IWindowsFormsEditorService WFES = null)
        {
            this.InitializeComponent();

            this.m_WFES = WFES;
            // Checking a button below raises its CheckedChanged handler, which sets CurrentType
            // again. Since m_WFES is already assigned, that handler also calls CloseDropDown
            // before the panel is shown. For an unknown value, the default case checks Linear, and
            // the handler then sets CurrentType to Linear.
            this.CurrentType = CurrentType;
            switch (this.CurrentType)
            {
                case VMInterpolationTypes.Linear:
                    this.RadioButtonLinear.Checked = true;
                    break;
                case VMInterpolationTypes.Smooth:
                    this.RadioButtonSmooth.Checked = true;
                    break;
                case VMInterpolationTypes.Cubic:
                    this.RadioButtonCubic.Checked = true;
                    break;
                default:
                    this.RadioButtonLinear.Checked = true;
                    break;
            }

            // The designer texts are replaced with the resource strings after the check state is
            // set.
            this.RadioButtonLinear.Text = Resources.InterpolationTypeLinear;
            this.RadioButtonSmooth.Text = Resources.InterpolationTypeSmooth;
            this.RadioButtonCubic.Text = Resources.InterpolationTypeCubic;
        }

        /// <summary>
        /// Runs on every Checked change, including when the button is unchecked. The Click handlers
        /// also call it, so clicking the option that is already checked still closes the drop-down.
        /// </summary>
        private void RadioButtonLinear_CheckedChanged(object sender, EventArgs e)
        {
            this.CurrentType = VMInterpolationTypes.Linear;

            if (this.m_WFES != null)
            {
                this.m_WFES.CloseDropDown();
            }
        }

        private void RadioButtonSmooth_CheckedChanged(object sender, EventArgs e)
        {
            this.CurrentType = VMInterpolationTypes.Smooth;

            if (this.m_WFES != null)
            {
                this.m_WFES.CloseDropDown();
            }
        }

        private void RadioButtonCubic_CheckedChanged(object sender, EventArgs e)
        {
            this.CurrentType = VMInterpolationTypes.Cubic;
            
            if (this.m_WFES != null)
            {
                this.m_WFES.CloseDropDown();
            }
        }

        /// <summary>
        /// Clicking a picture chooses the same type as its radio button.
        /// </summary>
        private void PictureBoxLinear_Click(object sender, EventArgs e)
        {
            this.RadioButtonLinear_CheckedChanged(sender, e);            
        }

        private void PictureBoxSmooth_Click(object sender, EventArgs e)
        {
            this.RadioButtonSmooth_CheckedChanged(sender, e);
        }

        private void PictureBoxCubic_Click(object sender, EventArgs e)
        {
            this.RadioButtonCubic_CheckedChanged(sender, e);            
        }

        /// <summary>
        /// A click on an already-checked radio button raises no CheckedChanged, so this handler
        /// makes it choose and close as well.
        /// </summary>
        private void RadioButtonLinear_Click(object sender, EventArgs e)
        {
            this.RadioButtonLinear_CheckedChanged(sender, e);            
        }

        private void RadioButtonSmooth_Click(object sender, EventArgs e)
        {
            this.RadioButtonSmooth_CheckedChanged(sender, e);            
        }

        private void RadioButtonCubic_Click(object sender, EventArgs e)
        {
            this.RadioButtonCubic_CheckedChanged(sender, e);
        }        

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer layout: pictures at x 10 and y 10, 144, 278, each 134 apart. Radio buttons at x
        /// 372 beside them. The pictures size themselves to their images.
        /// </summary>
        private void InitializeComponent()
        {
            this.PictureBoxLinear = new System.Windows.Forms.PictureBox();
            this.RadioButtonLinear = new System.Windows.Forms.RadioButton();
            this.RadioButtonSmooth = new System.Windows.Forms.RadioButton();
            this.PictureBoxSmooth = new System.Windows.Forms.PictureBox();
            this.RadioButtonCubic = new System.Windows.Forms.RadioButton();
            this.PictureBoxCubic = new System.Windows.Forms.PictureBox();
            ((System.ComponentModel.ISupportInitialize)(this.PictureBoxLinear)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.PictureBoxSmooth)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.PictureBoxCubic)).BeginInit();
            this.SuspendLayout();
            // 
            // PictureBoxLinear
            // 
            this.PictureBoxLinear.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.PictureBoxLinear.Image = global::torneTec.QuaraRia.RoadGenerator.GUI.Properties.Resources.IMG_Linear;
            this.PictureBoxLinear.Location = new System.Drawing.Point(10, 10);
            this.PictureBoxLinear.Margin = new System.Windows.Forms.Padding(2);
            this.PictureBoxLinear.Name = "PictureBoxLinear";
            this.PictureBoxLinear.Size = new System.Drawing.Size(338, 124);
            this.PictureBoxLinear.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
            this.PictureBoxLinear.TabIndex = 0;
            this.PictureBoxLinear.TabStop = false;
            this.PictureBoxLinear.Click += new System.EventHandler(this.PictureBoxLinear_Click);
            // 
            // RadioButtonLinear
            // 
            this.RadioButtonLinear.AutoSize = true;
            this.RadioButtonLinear.Location = new System.Drawing.Point(372, 50);
            this.RadioButtonLinear.Margin = new System.Windows.Forms.Padding(2);
            this.RadioButtonLinear.Name = "RadioButtonLinear";
            this.RadioButtonLinear.Size = new System.Drawing.Size(54, 17);
            this.RadioButtonLinear.TabIndex = 0;
            this.RadioButtonLinear.TabStop = true;
            this.RadioButtonLinear.Text = "Linear";
            this.RadioButtonLinear.UseVisualStyleBackColor = true;
            this.RadioButtonLinear.CheckedChanged += new System.EventHandler(this.RadioButtonLinear_CheckedChanged);
            this.RadioButtonLinear.Click += new System.EventHandler(this.RadioButtonLinear_Click);
            // 
            // RadioButtonSmooth
            // 
            this.RadioButtonSmooth.AutoSize = true;
            this.RadioButtonSmooth.Location = new System.Drawing.Point(372, 184);
            this.RadioButtonSmooth.Margin = new System.Windows.Forms.Padding(2);
            this.RadioButtonSmooth.Name = "RadioButtonSmooth";
            this.RadioButtonSmooth.Size = new System.Drawing.Size(61, 17);
            this.RadioButtonSmooth.TabIndex = 1;
            this.RadioButtonSmooth.TabStop = true;
            this.RadioButtonSmooth.Text = "Smooth";
            this.RadioButtonSmooth.UseVisualStyleBackColor = true;
            this.RadioButtonSmooth.CheckedChanged += new System.EventHandler(this.RadioButtonSmooth_CheckedChanged);
            this.RadioButtonSmooth.Click += new System.EventHandler(this.RadioButtonSmooth_Click);
            // 
            // PictureBoxSmooth
            // 
            this.PictureBoxSmooth.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.PictureBoxSmooth.Image = global::torneTec.QuaraRia.RoadGenerator.GUI.Properties.Resources.IMG_Smooth;
            this.PictureBoxSmooth.Location = new System.Drawing.Point(10, 144);
            this.PictureBoxSmooth.Margin = new System.Windows.Forms.Padding(2);
            this.PictureBoxSmooth.Name = "PictureBoxSmooth";
            this.PictureBoxSmooth.Size = new System.Drawing.Size(338, 124);
            this.PictureBoxSmooth.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
            this.PictureBoxSmooth.TabIndex = 2;
            this.PictureBoxSmooth.TabStop = false;
            this.PictureBoxSmooth.Click += new System.EventHandler(this.PictureBoxSmooth_Click);
            // 
            // RadioButtonCubic
            // 
            this.RadioButtonCubic.AutoSize = true;
            this.RadioButtonCubic.Location = new System.Drawing.Point(372, 318);
            this.RadioButtonCubic.Margin = new System.Windows.Forms.Padding(2);
            this.RadioButtonCubic.Name = "RadioButtonCubic";
            this.RadioButtonCubic.Size = new System.Drawing.Size(52, 17);
            this.RadioButtonCubic.TabIndex = 2;
            this.RadioButtonCubic.TabStop = true;
            this.RadioButtonCubic.Text = "Cubic\r\n";
            this.RadioButtonCubic.UseVisualStyleBackColor = true;
            this.RadioButtonCubic.CheckedChanged += new System.EventHandler(this.RadioButtonCubic_CheckedChanged);
            this.RadioButtonCubic.Click += new System.EventHandler(this.RadioButtonCubic_Click);
            // 
            // PictureBoxCubic
            // 
            this.PictureBoxCubic.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.PictureBoxCubic.Image = global::torneTec.QuaraRia.RoadGenerator.GUI.Properties.Resources.IMG_Cubic;
            this.PictureBoxCubic.Location = new System.Drawing.Point(10, 278);
            this.PictureBoxCubic.Margin = new System.Windows.Forms.Padding(2);
            this.PictureBoxCubic.Name = "PictureBoxCubic";
            this.PictureBoxCubic.Size = new System.Drawing.Size(338, 124);
            this.PictureBoxCubic.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
            this.PictureBoxCubic.TabIndex = 4;
            this.PictureBoxCubic.TabStop = false;
            this.PictureBoxCubic.Click += new System.EventHandler(this.PictureBoxCubic_Click);
            // 
            // InterpolationTypesUC
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.Controls.Add(this.RadioButtonCubic);
            this.Controls.Add(this.PictureBoxCubic);
            this.Controls.Add(this.RadioButtonSmooth);
            this.Controls.Add(this.PictureBoxSmooth);
            this.Controls.Add(this.RadioButtonLinear);
            this.Controls.Add(this.PictureBoxLinear);
            this.Margin = new System.Windows.Forms.Padding(2);
            this.Name = "InterpolationTypesUC";
            this.Size = new System.Drawing.Size(452, 412);
            ((System.ComponentModel.ISupportInitialize)(this.PictureBoxLinear)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.PictureBoxSmooth)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.PictureBoxCubic)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}

/*
 * Dropdown control offering two line interpretation types, each shown as a picture with a radio
 * button beside it. The constructor preselects the button for the incoming type. A click on either
 * the picture or the button sets CurrentType and closes the dropdown through the editor service,
 * after which an editor reads CurrentType.
 */
using System;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using torneTec.QuaraRia.RoadGenerator.GUI.Road;
using torneTec.QuaraRia.RoadGenerator.GUI.Properties;


namespace torneTec.QuaraRia.RoadGenerator.GUI.XGrid
{
    /// <summary>
    /// Implements a picture based dropdown user control to show the different line interpretation types
    /// and gives the option to select a type from them.
    /// </summary>
    public class LineInterpretationTypeUC : UserControl
    {
        /// <summary>
        /// Null outside an editor; selections then only update CurrentType.
        /// </summary>
        private IWindowsFormsEditorService m_WFES;
        private VMLineInterpretationTypes m_CurrentType;
        private System.ComponentModel.IContainer components = null;
        private RadioButton RadioButtondSPACE;
        private RadioButton RadioButtonISO;
        private PictureBox PictureBoxdSPACE;
        private PictureBox PictureBoxISO;
        public VMLineInterpretationTypes CurrentType
        {
            get { return m_CurrentType; }
            protected set { m_CurrentType = value; }
        }

        public LineInterpretationTypeUC(VMLineInterpretationTypes CurrentType = VMLineInterpretationTypes.torneTec, IWindowsFormsEditorService WFES = null)
        {
            InitializeComponent();
            this.m_WFES = WFES;
            this.CurrentType = CurrentType;

            switch (this.CurrentType)
            {
                case VMLineInterpretationTypes.torneTec:
                    RadioButtondSPACE.Checked = true;
                    break;
                case VMLineInterpretationTypes.ISO:
                    RadioButtonISO.Checked = true;
                    break;
                // Any value other than the two listed falls back to the first option.
                default:
                    this.CurrentType = VMLineInterpretationTypes.torneTec;
                    RadioButtondSPACE.Checked = true;
                    break;
            }
            // Localized resource strings replace the designer captions set in InitializeComponent.
            this.RadioButtondSPACE.Text = ScenarioManagement.ScenarioAccess.Data.Road.Properties.Resources.LineInterpretationTypedSPACE;
            this.RadioButtonISO.Text = ScenarioManagement.ScenarioAccess.Data.Road.Properties.Resources.LineInterpretationTypeISO;
        }

        private void RadioButtonISO_CheckedChanged(object sender, EventArgs e)
        {
            CurrentType = VMLineInterpretationTypes.ISO;
            if (this.m_WFES != null)
            {
                m_WFES.CloseDropDown();
            }
        }

        private void RadioButtondSPACE_CheckedChanged(object sender, EventArgs e)
        {
            CurrentType = VMLineInterpretationTypes.torneTec;
            if (this.m_WFES != null)
            {
                m_WFES.CloseDropDown();
            }
        }

        /// <summary>
        /// CheckedChanged also fires on the button that loses its check, so each Click handler
        /// repeats the matching handler, making the clicked option the last value written to
        /// CurrentType.
        /// </summary>
        private void RadioButtondSPACE_Click(object sender, EventArgs e)
        {
            RadioButtondSPACE_CheckedChanged(sender, e);
        }

        private void RadioButtonISO_Click(object sender, EventArgs e)
        {
            RadioButtonISO_CheckedChanged(sender, e);
        }

        /// <summary>
        /// A picture click selects its option directly without checking the radio button; the
        /// dropdown closes anyway.
        /// </summary>
        private void PictureBoxdSPACE_Click(object sender, EventArgs e)
        {
            RadioButtondSPACE_CheckedChanged(sender, e);
        }

        private void PictureBoxISO_Click(object sender, EventArgs e)
        {
            RadioButtonISO_CheckedChanged(sender, e);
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

        /// <summary>
        /// Places each 290 by 96 picture at the left with its radio button at x 295, the first pair
        /// at the top and the ISO pair from y 120. Wires both CheckedChanged and Click for the
        /// buttons and Click for the pictures.
        /// </summary>
        private void InitializeComponent()
        {
            this.RadioButtondSPACE = new System.Windows.Forms.RadioButton();
            this.RadioButtonISO = new System.Windows.Forms.RadioButton();
            this.PictureBoxdSPACE = new System.Windows.Forms.PictureBox();
            this.PictureBoxISO = new System.Windows.Forms.PictureBox();
            ((System.ComponentModel.ISupportInitialize)(this.PictureBoxdSPACE)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.PictureBoxISO)).BeginInit();
            this.SuspendLayout();
            this.RadioButtondSPACE.AutoSize = true;
            this.RadioButtondSPACE.Location = new System.Drawing.Point(295, 43);
            this.RadioButtondSPACE.Margin = new System.Windows.Forms.Padding(2);
            this.RadioButtondSPACE.Name = "RadioButtondSPACE";
            this.RadioButtondSPACE.Size = new System.Drawing.Size(88, 17);
            this.RadioButtondSPACE.TabIndex = 0;
            this.RadioButtondSPACE.TabStop = true;
            this.RadioButtondSPACE.Text = "Line included";
            this.RadioButtondSPACE.UseVisualStyleBackColor = true;
            this.RadioButtondSPACE.CheckedChanged += new System.EventHandler(this.RadioButtondSPACE_CheckedChanged);
            this.RadioButtondSPACE.Click += new System.EventHandler(this.RadioButtondSPACE_Click);
            this.RadioButtonISO.AutoSize = true;
            this.RadioButtonISO.Location = new System.Drawing.Point(295, 161);
            this.RadioButtonISO.Margin = new System.Windows.Forms.Padding(2);
            this.RadioButtonISO.Name = "RadioButtonISO";
            this.RadioButtonISO.Size = new System.Drawing.Size(91, 17);
            this.RadioButtonISO.TabIndex = 1;
            this.RadioButtonISO.TabStop = true;
            this.RadioButtonISO.Text = "Line excluded";
            this.RadioButtonISO.UseVisualStyleBackColor = true;
            this.RadioButtonISO.CheckedChanged += new System.EventHandler(this.RadioButtonISO_CheckedChanged);
            this.RadioButtonISO.Click += new System.EventHandler(this.RadioButtonISO_Click);
            this.PictureBoxdSPACE.Image = Resources.IMG_torneTec;
            this.PictureBoxdSPACE.Location = new System.Drawing.Point(2, 2);
            this.PictureBoxdSPACE.Margin = new System.Windows.Forms.Padding(2);
            this.PictureBoxdSPACE.Name = "PictureBoxdSPACE";
            this.PictureBoxdSPACE.Size = new System.Drawing.Size(290, 96);
            this.PictureBoxdSPACE.TabIndex = 2;
            this.PictureBoxdSPACE.TabStop = false;
            this.PictureBoxdSPACE.Click += new System.EventHandler(this.PictureBoxdSPACE_Click);
            this.PictureBoxISO.Image = Resources.IMG_ISO;
            this.PictureBoxISO.Location = new System.Drawing.Point(2, 120);
            this.PictureBoxISO.Margin = new System.Windows.Forms.Padding(2);
            this.PictureBoxISO.Name = "PictureBoxISO";
            this.PictureBoxISO.Size = new System.Drawing.Size(290, 96);
            this.PictureBoxISO.TabIndex = 3;
            this.PictureBoxISO.TabStop = false;
            this.PictureBoxISO.Click += new System.EventHandler(this.PictureBoxISO_Click);
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.PictureBoxISO);
            this.Controls.Add(this.PictureBoxdSPACE);
            this.Controls.Add(this.RadioButtonISO);
            this.Controls.Add(this.RadioButtondSPACE);
            this.Margin = new System.Windows.Forms.Padding(2);
            this.Name = "LineInterpretationTypeUC";
            this.Size = new System.Drawing.Size(420, 218);
            ((System.ComponentModel.ISupportInitialize)(this.PictureBoxdSPACE)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.PictureBoxISO)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}

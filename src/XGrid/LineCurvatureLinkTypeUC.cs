using System;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using torneTec.QuaraRia.RoadGenerator.GUI.Road;

namespace torneTec.QuaraRia.RoadGenerator.GUI.XGrid
{
    /// <summary>
    /// Drop-down user control of the <see cref="LineCurvatureLinkTypeEditor"/>: shows the line curvature link types
    /// and gives the option to select one of them.
    /// </summary>
    public class LineCurvatureLinkTypeUC : UserControl
    {
        #region Fields

        private readonly IWindowsFormsEditorService m_WFES;
        private RadioButton RadioButtonNormal;
        private RadioButton RadioButtonExact;

        #endregion Fields

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="LineCurvatureLinkTypeUC"/> class.
        /// </summary>
        /// <param name="CurrentType">The type selected when the control opens.</param>
        /// <param name="WFES">The editor service whose drop-down is closed on selection.</param>
        public LineCurvatureLinkTypeUC(VMLineCurvatureLinkTypes CurrentType = VMLineCurvatureLinkTypes.Normal,
                                       IWindowsFormsEditorService WFES = null)
        {
            this.InitializeComponent();
            this.CurrentType = CurrentType;
            // Any type other than Exact shows Normal, so exactly one button is checked.
            this.RadioButtonNormal.Checked = CurrentType != VMLineCurvatureLinkTypes.Exact;
            this.RadioButtonExact.Checked = CurrentType == VMLineCurvatureLinkTypes.Exact;
            // The service may be null. A selection then only updates CurrentType and the drop-down
            // stays open.
            this.m_WFES = WFES;
        }

        #endregion Constructors

        #region Properties

        /// <summary>
        /// Gets the selected line curvature link type.
        /// </summary>
        public VMLineCurvatureLinkTypes CurrentType { get; protected set; }

        #endregion Properties

        #region Private Methods

        /// <summary>
        /// CurrentType is set before the drop-down closes, so a caller reading it after
        /// DropDownControl returns sees the choice.
        /// </summary>
        private void SelectType(VMLineCurvatureLinkTypes type)
        {
            this.CurrentType = type;
            this.m_WFES?.CloseDropDown();
        }

        /// <summary>
        /// Click is handled rather than CheckedChanged, so clicking the button that is already
        /// checked still closes the drop-down. The Checked assignments in the constructor also
        /// trigger no selection.
        /// </summary>
        private void RadioButtonNormal_Click(object sender, EventArgs e)
        {
            this.SelectType(VMLineCurvatureLinkTypes.Normal);
        }

        private void RadioButtonExact_Click(object sender, EventArgs e)
        {
            this.SelectType(VMLineCurvatureLinkTypes.Exact);
        }

        private void InitializeComponent()
        {
            this.RadioButtonNormal = new RadioButton();
            this.RadioButtonExact = new RadioButton();
            this.SuspendLayout();
            this.RadioButtonNormal.AutoSize = true;
            this.RadioButtonNormal.Location = new System.Drawing.Point(10, 10);
            this.RadioButtonNormal.Name = "RadioButtonNormal";
            this.RadioButtonNormal.TabIndex = 0;
            this.RadioButtonNormal.Text = "Normal";
            this.RadioButtonNormal.UseVisualStyleBackColor = true;
            this.RadioButtonNormal.Click += new EventHandler(this.RadioButtonNormal_Click);
            this.RadioButtonExact.AutoSize = true;
            this.RadioButtonExact.Location = new System.Drawing.Point(10, 36);
            this.RadioButtonExact.Name = "RadioButtonExact";
            this.RadioButtonExact.TabIndex = 1;
            this.RadioButtonExact.Text = "Exact";
            this.RadioButtonExact.UseVisualStyleBackColor = true;
            this.RadioButtonExact.Click += new EventHandler(this.RadioButtonExact_Click);
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(this.RadioButtonNormal);
            this.Controls.Add(this.RadioButtonExact);
            this.Name = "LineCurvatureLinkTypeUC";
            this.Size = new System.Drawing.Size(160, 64);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion Private Methods
    }
}

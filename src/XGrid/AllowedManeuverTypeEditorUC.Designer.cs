namespace torneTec.QuaraRia.RoadGenerator.GUI.XGrid
{
    partial class AllowedManeuverTypeUC
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary>
        /// Required method for Designer support.
        /// </summary>
        private void InitializeComponent()
        {
            this.AllowedManeuverTypesListView = new System.Windows.Forms.ListView();
            this.SuspendLayout();
            // 
            // AllowedManeuverTypesListView
            // 
            this.AllowedManeuverTypesListView.BackColor = System.Drawing.SystemColors.Control;
            this.AllowedManeuverTypesListView.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.AllowedManeuverTypesListView.CheckBoxes = true;
            this.AllowedManeuverTypesListView.Dock = System.Windows.Forms.DockStyle.Fill;
            this.AllowedManeuverTypesListView.FullRowSelect = true;
            this.AllowedManeuverTypesListView.Location = new System.Drawing.Point(0, 0);
            this.AllowedManeuverTypesListView.Name = "AllowedManeuverTypesListView";
            this.AllowedManeuverTypesListView.Size = new System.Drawing.Size(150, 200);
            this.AllowedManeuverTypesListView.TabIndex = 0;
            this.AllowedManeuverTypesListView.UseCompatibleStateImageBehavior = false;
            this.AllowedManeuverTypesListView.View = System.Windows.Forms.View.SmallIcon;
            this.AllowedManeuverTypesListView.ItemCheck += new System.Windows.Forms.ItemCheckEventHandler(this.AllowedManeuverTypesListView_ItemCheck);
            this.AllowedManeuverTypesListView.ItemChecked += new System.Windows.Forms.ItemCheckedEventHandler(this.AllowedManeuverTypesListView_ItemChecked);
            // 
            // AllowedManeuverTypeUC
            // 
            this.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.BackColor = System.Drawing.SystemColors.Control;
            this.Controls.Add(this.AllowedManeuverTypesListView);
            this.Name = "AllowedManeuverTypeUC";
            this.Size = new System.Drawing.Size(150, 200);
            this.ResumeLayout(false);
        }

        #endregion

        private System.Windows.Forms.ListView AllowedManeuverTypesListView;
    }
}

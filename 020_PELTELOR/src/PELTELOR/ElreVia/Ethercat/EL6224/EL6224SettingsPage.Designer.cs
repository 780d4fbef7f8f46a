namespace PELTELOR.ElreVia.Ethercat.EL6224
{
    partial class EL6224SettingsPage
    {
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if(disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(EL6224SettingsPage));
            this._groupboxSettings = new PELTELOR.ElreVia.Controls.Controls.ExpandableGroupBox();
            this.label2 = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this._numCycleTime = new PELTELOR.ElreVia.Ethercat.Controls.NumericUpDownWarning();
            this._ckbDeviceID = new System.Windows.Forms.CheckBox();
            this._ckbCheckVendor = new System.Windows.Forms.CheckBox();
            this._groupboxSettings.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this._numCycleTime)).BeginInit();
            this.SuspendLayout();
            // 
            // _groupboxSettings
            // 
            this._groupboxSettings.BackColor = System.Drawing.Color.Transparent;
            this._groupboxSettings.Controls.Add(this.label2);
            this._groupboxSettings.Controls.Add(this.label1);
            this._groupboxSettings.Controls.Add(this._numCycleTime);
            this._groupboxSettings.Controls.Add(this._ckbDeviceID);
            this._groupboxSettings.Controls.Add(this._ckbCheckVendor);
            this._groupboxSettings.ExpandedHeight = 99;
            resources.ApplyResources(this._groupboxSettings, "_groupboxSettings");
            this._groupboxSettings.HeaderTooltip = null;
            this._groupboxSettings.Name = "_groupboxSettings";
            // 
            // label2
            // 
            resources.ApplyResources(this.label2, "label2");
            this.label2.Name = "label2";
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // _numCycleTime
            // 
            this._numCycleTime.DecimalPlaces = 1;
            resources.ApplyResources(this._numCycleTime, "_numCycleTime");
            this._numCycleTime.Name = "_numCycleTime";
            this._numCycleTime.ValueChanged += new System.EventHandler(this._numCycleTime_ValueChanged);
            // 
            // _ckbDeviceID
            // 
            resources.ApplyResources(this._ckbDeviceID, "_ckbDeviceID");
            this._ckbDeviceID.Name = "_ckbDeviceID";
            this._ckbDeviceID.UseVisualStyleBackColor = true;
            this._ckbDeviceID.CheckedChanged += new System.EventHandler(this.checkBox2_CheckedChanged);
            // 
            // _ckbCheckVendor
            // 
            resources.ApplyResources(this._ckbCheckVendor, "_ckbCheckVendor");
            this._ckbCheckVendor.Name = "_ckbCheckVendor";
            this._ckbCheckVendor.UseVisualStyleBackColor = true;
            this._ckbCheckVendor.CheckedChanged += new System.EventHandler(this._ckbCheckVendor_CheckedChanged);
            // 
            // EL6224SettingsPage
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this._groupboxSettings);
            this.Name = "EL6224SettingsPage";
            this.Paint += new System.Windows.Forms.PaintEventHandler(this.EL6224SettingsPage_Paint);
            this._groupboxSettings.ResumeLayout(false);
            this._groupboxSettings.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this._numCycleTime)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion

        private PELTELOR.ElreVia.Controls.Controls.ExpandableGroupBox _groupboxSettings;
        private System.Windows.Forms.Label label1;
        private PELTELOR.ElreVia.Ethercat.Controls.NumericUpDownWarning _numCycleTime;
        private System.Windows.Forms.CheckBox _ckbDeviceID;
        private System.Windows.Forms.CheckBox _ckbCheckVendor;
        private System.Windows.Forms.Label label2;
    }
}

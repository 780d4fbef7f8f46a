namespace PELTELOR.ElreVia.Redundancy
{
    partial class RedundancyConnectionIPSettingsTab
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(RedundancyConnectionIPSettingsTab));
            this._firstRedundancyLinkGroupBox = new System.Windows.Forms.GroupBox();
            this._ipAddressPlc2FirstLinkControl = new PELTELOR.ElreVia.Controls.Controls.IPAddressControl();
            this._ipAddressPlc1FirstLinkControl = new PELTELOR.ElreVia.Controls.Controls.IPAddressControl();
            this._portFirstLinkTextBox = new System.Windows.Forms.TextBox();
            this._portFirstLinkLabel = new System.Windows.Forms.Label();
            this._ipAddressPlc1FirstLinkLabel = new System.Windows.Forms.Label();
            this._ipAddressPlc2FirstLinkLabel = new System.Windows.Forms.Label();
            this._secondRedundancyLinkGroupBox = new System.Windows.Forms.GroupBox();
            this._ipAddressPlc2SecondLinkControl = new PELTELOR.ElreVia.Controls.Controls.IPAddressControl();
            this._ipAddressPlc1SecondLinkControl = new PELTELOR.ElreVia.Controls.Controls.IPAddressControl();
            this._portSecondLinkTextBox = new System.Windows.Forms.TextBox();
            this._portSecondLinkLabel = new System.Windows.Forms.Label();
            this._ipAddressPlc1SecondLinkLabel = new System.Windows.Forms.Label();
            this._ipAddressPlc2SecondLinkLabel = new System.Windows.Forms.Label();
            this._firstRedundancyLinkGroupBox.SuspendLayout();
            this._secondRedundancyLinkGroupBox.SuspendLayout();
            this.SuspendLayout();
            // 
            // _firstRedundancyLinkGroupBox
            // 
            this._firstRedundancyLinkGroupBox.Controls.Add(this._ipAddressPlc2FirstLinkControl);
            this._firstRedundancyLinkGroupBox.Controls.Add(this._ipAddressPlc1FirstLinkControl);
            this._firstRedundancyLinkGroupBox.Controls.Add(this._portFirstLinkTextBox);
            this._firstRedundancyLinkGroupBox.Controls.Add(this._portFirstLinkLabel);
            this._firstRedundancyLinkGroupBox.Controls.Add(this._ipAddressPlc1FirstLinkLabel);
            this._firstRedundancyLinkGroupBox.Controls.Add(this._ipAddressPlc2FirstLinkLabel);
            resources.ApplyResources(this._firstRedundancyLinkGroupBox, "_firstRedundancyLinkGroupBox");
            this._firstRedundancyLinkGroupBox.Name = "_firstRedundancyLinkGroupBox";
            this._firstRedundancyLinkGroupBox.TabStop = false;
            // 
            // _ipAddressPlc2FirstLinkControl
            // 
            this._ipAddressPlc2FirstLinkControl.AddressBytes = new byte[4];
            this._ipAddressPlc2FirstLinkControl.BackColor = System.Drawing.SystemColors.Window;
            resources.ApplyResources(this._ipAddressPlc2FirstLinkControl, "_ipAddressPlc2FirstLinkControl");
            this._ipAddressPlc2FirstLinkControl.Name = "_ipAddressPlc2FirstLinkControl";
            this._ipAddressPlc2FirstLinkControl.ReadOnly = false;
            this._ipAddressPlc2FirstLinkControl.FieldChangedEvent += new System.EventHandler<PELTELOR.ElreVia.Controls.Controls.FieldChangedEventArgs>(this.OnIpAddressPlc2FirstLinkFieldChanged);
            // 
            // _ipAddressPlc1FirstLinkControl
            // 
            this._ipAddressPlc1FirstLinkControl.AddressBytes = new byte[4];
            this._ipAddressPlc1FirstLinkControl.BackColor = System.Drawing.SystemColors.Window;
            resources.ApplyResources(this._ipAddressPlc1FirstLinkControl, "_ipAddressPlc1FirstLinkControl");
            this._ipAddressPlc1FirstLinkControl.Name = "_ipAddressPlc1FirstLinkControl";
            this._ipAddressPlc1FirstLinkControl.ReadOnly = false;
            this._ipAddressPlc1FirstLinkControl.FieldChangedEvent += new System.EventHandler<PELTELOR.ElreVia.Controls.Controls.FieldChangedEventArgs>(this.OnIpAddressPlc1FirstLinkFieldChanged);
            // 
            // _portFirstLinkTextBox
            // 
            resources.ApplyResources(this._portFirstLinkTextBox, "_portFirstLinkTextBox");
            this._portFirstLinkTextBox.Name = "_portFirstLinkTextBox";
            this._portFirstLinkTextBox.TextChanged += new System.EventHandler(this.OnPortFirstLinkTextBoxTextChanged);
            // 
            // _portFirstLinkLabel
            // 
            resources.ApplyResources(this._portFirstLinkLabel, "_portFirstLinkLabel");
            this._portFirstLinkLabel.Name = "_portFirstLinkLabel";
            // 
            // _ipAddressPlc1FirstLinkLabel
            // 
            resources.ApplyResources(this._ipAddressPlc1FirstLinkLabel, "_ipAddressPlc1FirstLinkLabel");
            this._ipAddressPlc1FirstLinkLabel.Name = "_ipAddressPlc1FirstLinkLabel";
            // 
            // _ipAddressPlc2FirstLinkLabel
            // 
            resources.ApplyResources(this._ipAddressPlc2FirstLinkLabel, "_ipAddressPlc2FirstLinkLabel");
            this._ipAddressPlc2FirstLinkLabel.Name = "_ipAddressPlc2FirstLinkLabel";
            // 
            // _secondRedundancyLinkGroupBox
            // 
            this._secondRedundancyLinkGroupBox.Controls.Add(this._ipAddressPlc2SecondLinkControl);
            this._secondRedundancyLinkGroupBox.Controls.Add(this._ipAddressPlc1SecondLinkControl);
            this._secondRedundancyLinkGroupBox.Controls.Add(this._portSecondLinkTextBox);
            this._secondRedundancyLinkGroupBox.Controls.Add(this._portSecondLinkLabel);
            this._secondRedundancyLinkGroupBox.Controls.Add(this._ipAddressPlc1SecondLinkLabel);
            this._secondRedundancyLinkGroupBox.Controls.Add(this._ipAddressPlc2SecondLinkLabel);
            resources.ApplyResources(this._secondRedundancyLinkGroupBox, "_secondRedundancyLinkGroupBox");
            this._secondRedundancyLinkGroupBox.Name = "_secondRedundancyLinkGroupBox";
            this._secondRedundancyLinkGroupBox.TabStop = false;
            // 
            // _ipAddressPlc2SecondLinkControl
            // 
            this._ipAddressPlc2SecondLinkControl.AddressBytes = new byte[4];
            this._ipAddressPlc2SecondLinkControl.BackColor = System.Drawing.SystemColors.Window;
            resources.ApplyResources(this._ipAddressPlc2SecondLinkControl, "_ipAddressPlc2SecondLinkControl");
            this._ipAddressPlc2SecondLinkControl.Name = "_ipAddressPlc2SecondLinkControl";
            this._ipAddressPlc2SecondLinkControl.ReadOnly = false;
            this._ipAddressPlc2SecondLinkControl.FieldChangedEvent += new System.EventHandler<PELTELOR.ElreVia.Controls.Controls.FieldChangedEventArgs>(this.OnIpAddressPlc2SecondLinkFieldChanged);
            // 
            // _ipAddressPlc1SecondLinkControl
            // 
            this._ipAddressPlc1SecondLinkControl.AddressBytes = new byte[4];
            this._ipAddressPlc1SecondLinkControl.BackColor = System.Drawing.SystemColors.Window;
            resources.ApplyResources(this._ipAddressPlc1SecondLinkControl, "_ipAddressPlc1SecondLinkControl");
            this._ipAddressPlc1SecondLinkControl.Name = "_ipAddressPlc1SecondLinkControl";
            this._ipAddressPlc1SecondLinkControl.ReadOnly = false;
            this._ipAddressPlc1SecondLinkControl.FieldChangedEvent += new System.EventHandler<PELTELOR.ElreVia.Controls.Controls.FieldChangedEventArgs>(this.OnIpAddressPlc1SecondLinkFieldChanged);
            // 
            // _portSecondLinkTextBox
            // 
            resources.ApplyResources(this._portSecondLinkTextBox, "_portSecondLinkTextBox");
            this._portSecondLinkTextBox.Name = "_portSecondLinkTextBox";
            this._portSecondLinkTextBox.TextChanged += new System.EventHandler(this.OnPortSecondLinkTextBoxTextChanged);
            // 
            // _portSecondLinkLabel
            // 
            resources.ApplyResources(this._portSecondLinkLabel, "_portSecondLinkLabel");
            this._portSecondLinkLabel.Name = "_portSecondLinkLabel";
            // 
            // _ipAddressPlc1SecondLinkLabel
            // 
            resources.ApplyResources(this._ipAddressPlc1SecondLinkLabel, "_ipAddressPlc1SecondLinkLabel");
            this._ipAddressPlc1SecondLinkLabel.Name = "_ipAddressPlc1SecondLinkLabel";
            // 
            // _ipAddressPlc2SecondLinkLabel
            // 
            resources.ApplyResources(this._ipAddressPlc2SecondLinkLabel, "_ipAddressPlc2SecondLinkLabel");
            this._ipAddressPlc2SecondLinkLabel.Name = "_ipAddressPlc2SecondLinkLabel";
            // 
            // RedundancyConnectionIPSettingsTab
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
            resources.ApplyResources(this, "$this");
            this.Controls.Add(this._secondRedundancyLinkGroupBox);
            this.Controls.Add(this._firstRedundancyLinkGroupBox);
            this.Name = "RedundancyConnectionIPSettingsTab";
            this._firstRedundancyLinkGroupBox.ResumeLayout(false);
            this._firstRedundancyLinkGroupBox.PerformLayout();
            this._secondRedundancyLinkGroupBox.ResumeLayout(false);
            this._secondRedundancyLinkGroupBox.PerformLayout();
            this.ResumeLayout(false);
        }

        #endregion

        private System.Windows.Forms.GroupBox _firstRedundancyLinkGroupBox;
        private PELTELOR.ElreVia.Controls.Controls.IPAddressControl _ipAddressPlc2FirstLinkControl;
        private PELTELOR.ElreVia.Controls.Controls.IPAddressControl _ipAddressPlc1FirstLinkControl;
        private System.Windows.Forms.TextBox _portFirstLinkTextBox;
        private System.Windows.Forms.Label _portFirstLinkLabel;
        private System.Windows.Forms.Label _ipAddressPlc1FirstLinkLabel;
        private System.Windows.Forms.Label _ipAddressPlc2FirstLinkLabel;
        private System.Windows.Forms.GroupBox _secondRedundancyLinkGroupBox;
        private PELTELOR.ElreVia.Controls.Controls.IPAddressControl _ipAddressPlc2SecondLinkControl;
        private PELTELOR.ElreVia.Controls.Controls.IPAddressControl _ipAddressPlc1SecondLinkControl;
        private System.Windows.Forms.TextBox _portSecondLinkTextBox;
        private System.Windows.Forms.Label _portSecondLinkLabel;
        private System.Windows.Forms.Label _ipAddressPlc1SecondLinkLabel;
        private System.Windows.Forms.Label _ipAddressPlc2SecondLinkLabel;
    }
}

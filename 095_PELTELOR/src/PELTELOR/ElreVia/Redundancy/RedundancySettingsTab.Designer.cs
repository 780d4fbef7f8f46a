namespace PELTELOR.ElreVia.Redundancy
{
    partial class RedundancySettingsTab
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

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
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(RedundancySettingsTab));
            this._toolTipStandbyWaitTime = new System.Windows.Forms.ToolTip(this.components);
            this._ethercatSettingsLabel = new System.Windows.Forms.Label();
            this._ethercatCheckBox = new System.Windows.Forms.CheckBox();
            this._browseAdapterPlc2Button = new System.Windows.Forms.Button();
            this._browseAdapterPlc1Button = new System.Windows.Forms.Button();
            this._profibusCheckBox = new System.Windows.Forms.CheckBox();
            this._sourceAddressEthercatPlc2Label = new System.Windows.Forms.Label();
            this._sourceAddressEthercatPlc2MaskedTextBox = new System.Windows.Forms.MaskedTextBox();
            this._sourceAddressEthercatPlc1MaskedTextBox = new System.Windows.Forms.MaskedTextBox();
            this._sourceAddressEthercatPlc1Label = new System.Windows.Forms.Label();
            this._redTaskLabel = new System.Windows.Forms.Label();
            this._redTaskTextBox = new System.Windows.Forms.TextBox();
            this._timeoutLabel = new System.Windows.Forms.Label();
            this._standbyWaitTimeNumericUpDown = new System.Windows.Forms.NumericUpDown();
            this._fieldbusSettingsGroupBox = new System.Windows.Forms.GroupBox();
            this._applicationGroupBox = new System.Windows.Forms.GroupBox();
            ((System.ComponentModel.ISupportInitialize)(this._standbyWaitTimeNumericUpDown)).BeginInit();
            this._fieldbusSettingsGroupBox.SuspendLayout();
            this._applicationGroupBox.SuspendLayout();
            this.SuspendLayout();
            // 
            // _ethercatSettingsLabel
            // 
            resources.ApplyResources(this._ethercatSettingsLabel, "_ethercatSettingsLabel");
            this._ethercatSettingsLabel.Name = "_ethercatSettingsLabel";
            // 
            // _ethercatCheckBox
            // 
            resources.ApplyResources(this._ethercatCheckBox, "_ethercatCheckBox");
            this._ethercatCheckBox.Name = "_ethercatCheckBox";
            this._ethercatCheckBox.UseVisualStyleBackColor = true;
            this._ethercatCheckBox.CheckedChanged += new System.EventHandler(this.OnEthercatCheckBoxCheckedChanged);
            // 
            // _browseAdapterPlc2Button
            // 
            resources.ApplyResources(this._browseAdapterPlc2Button, "_browseAdapterPlc2Button");
            this._browseAdapterPlc2Button.Name = "_browseAdapterPlc2Button";
            this._browseAdapterPlc2Button.UseVisualStyleBackColor = true;
            this._browseAdapterPlc2Button.Click += new System.EventHandler(this.OnBrowseAdapterPlc2ButtonClick);
            // 
            // _browseAdapterPlc1Button
            // 
            resources.ApplyResources(this._browseAdapterPlc1Button, "_browseAdapterPlc1Button");
            this._browseAdapterPlc1Button.Name = "_browseAdapterPlc1Button";
            this._browseAdapterPlc1Button.UseVisualStyleBackColor = true;
            this._browseAdapterPlc1Button.Click += new System.EventHandler(this.OnBrowseAdapterPlc1ButtonClick);
            // 
            // _profibusCheckBox
            // 
            resources.ApplyResources(this._profibusCheckBox, "_profibusCheckBox");
            this._profibusCheckBox.Name = "_profibusCheckBox";
            this._profibusCheckBox.UseVisualStyleBackColor = true;
            this._profibusCheckBox.CheckedChanged += new System.EventHandler(this.OnProfibusCheckBoxCheckedChanged);
            // 
            // _sourceAddressEthercatPlc2Label
            // 
            resources.ApplyResources(this._sourceAddressEthercatPlc2Label, "_sourceAddressEthercatPlc2Label");
            this._sourceAddressEthercatPlc2Label.Name = "_sourceAddressEthercatPlc2Label";
            // 
            // _sourceAddressEthercatPlc2MaskedTextBox
            // 
            this._sourceAddressEthercatPlc2MaskedTextBox.AsciiOnly = true;
            this._sourceAddressEthercatPlc2MaskedTextBox.CutCopyMaskFormat = System.Windows.Forms.MaskFormat.IncludePromptAndLiterals;
            resources.ApplyResources(this._sourceAddressEthercatPlc2MaskedTextBox, "_sourceAddressEthercatPlc2MaskedTextBox");
            this._sourceAddressEthercatPlc2MaskedTextBox.Name = "_sourceAddressEthercatPlc2MaskedTextBox";
            this._sourceAddressEthercatPlc2MaskedTextBox.TextMaskFormat = System.Windows.Forms.MaskFormat.IncludePromptAndLiterals;
            this._sourceAddressEthercatPlc2MaskedTextBox.TextChanged += new System.EventHandler(this.OnSourceAddressEthercatPlc2TextChanged);
            // 
            // _sourceAddressEthercatPlc1MaskedTextBox
            // 
            this._sourceAddressEthercatPlc1MaskedTextBox.AsciiOnly = true;
            this._sourceAddressEthercatPlc1MaskedTextBox.CutCopyMaskFormat = System.Windows.Forms.MaskFormat.IncludePromptAndLiterals;
            resources.ApplyResources(this._sourceAddressEthercatPlc1MaskedTextBox, "_sourceAddressEthercatPlc1MaskedTextBox");
            this._sourceAddressEthercatPlc1MaskedTextBox.Name = "_sourceAddressEthercatPlc1MaskedTextBox";
            this._sourceAddressEthercatPlc1MaskedTextBox.TextMaskFormat = System.Windows.Forms.MaskFormat.IncludePromptAndLiterals;
            this._sourceAddressEthercatPlc1MaskedTextBox.TextChanged += new System.EventHandler(this.OnSourceAddressEthercatPlc1TextChanged);
            // 
            // _sourceAddressEthercatPlc1Label
            // 
            resources.ApplyResources(this._sourceAddressEthercatPlc1Label, "_sourceAddressEthercatPlc1Label");
            this._sourceAddressEthercatPlc1Label.Name = "_sourceAddressEthercatPlc1Label";
            // 
            // _redTaskLabel
            // 
            resources.ApplyResources(this._redTaskLabel, "_redTaskLabel");
            this._redTaskLabel.Name = "_redTaskLabel";
            // 
            // _redTaskTextBox
            // 
            resources.ApplyResources(this._redTaskTextBox, "_redTaskTextBox");
            this._redTaskTextBox.Name = "_redTaskTextBox";
            this._redTaskTextBox.TextChanged += new System.EventHandler(this.OnRedundancyTaskTextBoxTextChanged);
            // 
            // _timeoutLabel
            // 
            resources.ApplyResources(this._timeoutLabel, "_timeoutLabel");
            this._timeoutLabel.Name = "_timeoutLabel";
            // 
            // _standbyWaitTimeNumericUpDown
            // 
            resources.ApplyResources(this._standbyWaitTimeNumericUpDown, "_standbyWaitTimeNumericUpDown");
            this._standbyWaitTimeNumericUpDown.Maximum = new decimal(new int[] {
            1000,
            0,
            0,
            0});
            this._standbyWaitTimeNumericUpDown.Minimum = new decimal(new int[] {
            10,
            0,
            0,
            0});
            this._standbyWaitTimeNumericUpDown.Name = "_standbyWaitTimeNumericUpDown";
            this._standbyWaitTimeNumericUpDown.Value = new decimal(new int[] {
            30,
            0,
            0,
            0});
            this._standbyWaitTimeNumericUpDown.ValueChanged += new System.EventHandler(this.OnStandbyWaitTimeValueChanged);
            // 
            // _fieldbusSettingsGroupBox
            // 
            this._fieldbusSettingsGroupBox.Controls.Add(this._ethercatSettingsLabel);
            this._fieldbusSettingsGroupBox.Controls.Add(this._ethercatCheckBox);
            this._fieldbusSettingsGroupBox.Controls.Add(this._browseAdapterPlc2Button);
            this._fieldbusSettingsGroupBox.Controls.Add(this._browseAdapterPlc1Button);
            this._fieldbusSettingsGroupBox.Controls.Add(this._sourceAddressEthercatPlc1Label);
            this._fieldbusSettingsGroupBox.Controls.Add(this._profibusCheckBox);
            this._fieldbusSettingsGroupBox.Controls.Add(this._sourceAddressEthercatPlc1MaskedTextBox);
            this._fieldbusSettingsGroupBox.Controls.Add(this._sourceAddressEthercatPlc2Label);
            this._fieldbusSettingsGroupBox.Controls.Add(this._sourceAddressEthercatPlc2MaskedTextBox);
            resources.ApplyResources(this._fieldbusSettingsGroupBox, "_fieldbusSettingsGroupBox");
            this._fieldbusSettingsGroupBox.Name = "_fieldbusSettingsGroupBox";
            this._fieldbusSettingsGroupBox.TabStop = false;
            // 
            // _applicationGroupBox
            // 
            this._applicationGroupBox.Controls.Add(this._timeoutLabel);
            this._applicationGroupBox.Controls.Add(this._standbyWaitTimeNumericUpDown);
            this._applicationGroupBox.Controls.Add(this._redTaskLabel);
            this._applicationGroupBox.Controls.Add(this._redTaskTextBox);
            resources.ApplyResources(this._applicationGroupBox, "_applicationGroupBox");
            this._applicationGroupBox.Name = "_applicationGroupBox";
            this._applicationGroupBox.TabStop = false;
            // 
            // RedundancySettingsTab
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
            resources.ApplyResources(this, "$this");
            this.Controls.Add(this._applicationGroupBox);
            this.Controls.Add(this._fieldbusSettingsGroupBox);
            this.Name = "RedundancySettingsTab";
            ((System.ComponentModel.ISupportInitialize)(this._standbyWaitTimeNumericUpDown)).EndInit();
            this._fieldbusSettingsGroupBox.ResumeLayout(false);
            this._fieldbusSettingsGroupBox.PerformLayout();
            this._applicationGroupBox.ResumeLayout(false);
            this._applicationGroupBox.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.ToolTip _toolTipStandbyWaitTime;

        private System.Windows.Forms.Label _ethercatSettingsLabel;
        private System.Windows.Forms.CheckBox _ethercatCheckBox;
        private System.Windows.Forms.Button _browseAdapterPlc2Button;
        private System.Windows.Forms.Button _browseAdapterPlc1Button;
        private System.Windows.Forms.CheckBox _profibusCheckBox;
        private System.Windows.Forms.Label _sourceAddressEthercatPlc2Label;
        private System.Windows.Forms.MaskedTextBox _sourceAddressEthercatPlc2MaskedTextBox;
        private System.Windows.Forms.MaskedTextBox _sourceAddressEthercatPlc1MaskedTextBox;
        private System.Windows.Forms.Label _sourceAddressEthercatPlc1Label;
        private System.Windows.Forms.Label _redTaskLabel;
        private System.Windows.Forms.TextBox _redTaskTextBox;
        private System.Windows.Forms.Label _timeoutLabel;
        private System.Windows.Forms.NumericUpDown _standbyWaitTimeNumericUpDown;
        private System.Windows.Forms.GroupBox _fieldbusSettingsGroupBox;
        private System.Windows.Forms.GroupBox _applicationGroupBox;
    }
}

namespace PELTELOR.ElreVia.DeviceEditorModbusTCPSlave.EditorPages
{
    partial class ModbusDataModelControl
    {
        /// <summary> 
        /// Erforderliche Designervariable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// Verwendete Ressourcen bereinigen.
        /// </summary>
        /// <param name="disposing">True, wenn verwaltete Ressourcen gelöscht werden sollen; andernfalls False.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Vom Komponenten-Designer generierter Code

        /// <summary> 
        /// Erforderliche Methode für die Designerunterstützung.
        /// Der Inhalt der Methode darf nicht mit dem Code-Editor geändert werden.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.Windows.Forms.Label startAddressCoilsLabel;
            System.Windows.Forms.Label startAddressDiscreteInputsLabel;
            System.Windows.Forms.Label startAddressHoldingRegisterLabel;
            System.Windows.Forms.Label startAddressInputRegisterLabel;
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ModbusDataModelControl));
            this.overlayIOCheckBox = new System.Windows.Forms.CheckBox();
            this.modbusDataModelBindingSource = new System.Windows.Forms.BindingSource(this.components);
            this.startAddressCoilsNumericUpDown = new System.Windows.Forms.NumericUpDown();
            this.startAddressDiscreteInputsNumericUpDown = new System.Windows.Forms.NumericUpDown();
            this.startAddressHoldingRegisterNumericUpDown = new System.Windows.Forms.NumericUpDown();
            this.startAddressInputRegisterNumericUpDown = new System.Windows.Forms.NumericUpDown();
            this.StartAddressesLabel = new System.Windows.Forms.Label();
            startAddressCoilsLabel = new System.Windows.Forms.Label();
            startAddressDiscreteInputsLabel = new System.Windows.Forms.Label();
            startAddressHoldingRegisterLabel = new System.Windows.Forms.Label();
            startAddressInputRegisterLabel = new System.Windows.Forms.Label();
            ((System.ComponentModel.ISupportInitialize)(this.modbusDataModelBindingSource)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.startAddressCoilsNumericUpDown)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.startAddressDiscreteInputsNumericUpDown)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.startAddressHoldingRegisterNumericUpDown)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.startAddressInputRegisterNumericUpDown)).BeginInit();
            this.SuspendLayout();
            // 
            // startAddressCoilsLabel
            // 
            resources.ApplyResources(startAddressCoilsLabel, "startAddressCoilsLabel");
            startAddressCoilsLabel.Name = "startAddressCoilsLabel";
            // 
            // startAddressDiscreteInputsLabel
            // 
            resources.ApplyResources(startAddressDiscreteInputsLabel, "startAddressDiscreteInputsLabel");
            startAddressDiscreteInputsLabel.Name = "startAddressDiscreteInputsLabel";
            // 
            // startAddressHoldingRegisterLabel
            // 
            resources.ApplyResources(startAddressHoldingRegisterLabel, "startAddressHoldingRegisterLabel");
            startAddressHoldingRegisterLabel.Name = "startAddressHoldingRegisterLabel";
            // 
            // startAddressInputRegisterLabel
            // 
            resources.ApplyResources(startAddressInputRegisterLabel, "startAddressInputRegisterLabel");
            startAddressInputRegisterLabel.Name = "startAddressInputRegisterLabel";
            // 
            // overlayIOCheckBox
            // 
            this.overlayIOCheckBox.DataBindings.Add(new System.Windows.Forms.Binding("Checked", this.modbusDataModelBindingSource, "OverlayIO", true, System.Windows.Forms.DataSourceUpdateMode.OnPropertyChanged));
            this.overlayIOCheckBox.DataBindings.Add(new System.Windows.Forms.Binding("Enabled", this.modbusDataModelBindingSource, "OverlayIOEnabled", true, System.Windows.Forms.DataSourceUpdateMode.OnPropertyChanged));
            resources.ApplyResources(this.overlayIOCheckBox, "overlayIOCheckBox");
            this.overlayIOCheckBox.Name = "overlayIOCheckBox";
            this.overlayIOCheckBox.UseVisualStyleBackColor = true;
            // 
            // modbusDataModelBindingSource
            // 
            this.modbusDataModelBindingSource.DataSource = typeof(ModbusDataModel);
            // 
            // startAddressCoilsNumericUpDown
            // 
            this.startAddressCoilsNumericUpDown.DataBindings.Add(new System.Windows.Forms.Binding("Value", this.modbusDataModelBindingSource, "StartAddressCoils", true, System.Windows.Forms.DataSourceUpdateMode.OnPropertyChanged));
            this.startAddressCoilsNumericUpDown.DataBindings.Add(new System.Windows.Forms.Binding("Enabled", this.modbusDataModelBindingSource, "StartAddressesEnabled", true));
            resources.ApplyResources(this.startAddressCoilsNumericUpDown, "startAddressCoilsNumericUpDown");
            this.startAddressCoilsNumericUpDown.Maximum = new decimal(new int[] {
            65535,
            0,
            0,
            0});
            this.startAddressCoilsNumericUpDown.Name = "startAddressCoilsNumericUpDown";
            // 
            // startAddressDiscreteInputsNumericUpDown
            // 
            this.startAddressDiscreteInputsNumericUpDown.DataBindings.Add(new System.Windows.Forms.Binding("Value", this.modbusDataModelBindingSource, "StartAddressDiscreteInputs", true, System.Windows.Forms.DataSourceUpdateMode.OnPropertyChanged));
            this.startAddressDiscreteInputsNumericUpDown.DataBindings.Add(new System.Windows.Forms.Binding("Enabled", this.modbusDataModelBindingSource, "StartAddressesEnabled", true));
            resources.ApplyResources(this.startAddressDiscreteInputsNumericUpDown, "startAddressDiscreteInputsNumericUpDown");
            this.startAddressDiscreteInputsNumericUpDown.Maximum = new decimal(new int[] {
            65535,
            0,
            0,
            0});
            this.startAddressDiscreteInputsNumericUpDown.Name = "startAddressDiscreteInputsNumericUpDown";
            // 
            // startAddressHoldingRegisterNumericUpDown
            // 
            this.startAddressHoldingRegisterNumericUpDown.DataBindings.Add(new System.Windows.Forms.Binding("Value", this.modbusDataModelBindingSource, "StartAddressHoldingRegister", true, System.Windows.Forms.DataSourceUpdateMode.OnPropertyChanged));
            this.startAddressHoldingRegisterNumericUpDown.DataBindings.Add(new System.Windows.Forms.Binding("Enabled", this.modbusDataModelBindingSource, "StartAddressesEnabled", true));
            resources.ApplyResources(this.startAddressHoldingRegisterNumericUpDown, "startAddressHoldingRegisterNumericUpDown");
            this.startAddressHoldingRegisterNumericUpDown.Maximum = new decimal(new int[] {
            65535,
            0,
            0,
            0});
            this.startAddressHoldingRegisterNumericUpDown.Name = "startAddressHoldingRegisterNumericUpDown";
            // 
            // startAddressInputRegisterNumericUpDown
            // 
            this.startAddressInputRegisterNumericUpDown.DataBindings.Add(new System.Windows.Forms.Binding("Value", this.modbusDataModelBindingSource, "StartAddressInputRegister", true, System.Windows.Forms.DataSourceUpdateMode.OnPropertyChanged));
            this.startAddressInputRegisterNumericUpDown.DataBindings.Add(new System.Windows.Forms.Binding("Enabled", this.modbusDataModelBindingSource, "StartAddressesEnabled", true));
            resources.ApplyResources(this.startAddressInputRegisterNumericUpDown, "startAddressInputRegisterNumericUpDown");
            this.startAddressInputRegisterNumericUpDown.Maximum = new decimal(new int[] {
            65535,
            0,
            0,
            0});
            this.startAddressInputRegisterNumericUpDown.Name = "startAddressInputRegisterNumericUpDown";
            // 
            // StartAddressesLabel
            // 
            resources.ApplyResources(this.StartAddressesLabel, "StartAddressesLabel");
            this.StartAddressesLabel.Name = "StartAddressesLabel";
            // 
            // ModbusDataModelControl
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
            this.Controls.Add(this.StartAddressesLabel);
            this.Controls.Add(this.overlayIOCheckBox);
            this.Controls.Add(startAddressCoilsLabel);
            this.Controls.Add(this.startAddressCoilsNumericUpDown);
            this.Controls.Add(startAddressDiscreteInputsLabel);
            this.Controls.Add(this.startAddressDiscreteInputsNumericUpDown);
            this.Controls.Add(startAddressHoldingRegisterLabel);
            this.Controls.Add(this.startAddressHoldingRegisterNumericUpDown);
            this.Controls.Add(startAddressInputRegisterLabel);
            this.Controls.Add(this.startAddressInputRegisterNumericUpDown);
            this.Name = "ModbusDataModelControl";
            resources.ApplyResources(this, "$this");
            ((System.ComponentModel.ISupportInitialize)(this.modbusDataModelBindingSource)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.startAddressCoilsNumericUpDown)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.startAddressDiscreteInputsNumericUpDown)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.startAddressHoldingRegisterNumericUpDown)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.startAddressInputRegisterNumericUpDown)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.BindingSource modbusDataModelBindingSource;
        private System.Windows.Forms.CheckBox overlayIOCheckBox;
        private System.Windows.Forms.NumericUpDown startAddressCoilsNumericUpDown;
        private System.Windows.Forms.NumericUpDown startAddressDiscreteInputsNumericUpDown;
        private System.Windows.Forms.NumericUpDown startAddressHoldingRegisterNumericUpDown;
        private System.Windows.Forms.NumericUpDown startAddressInputRegisterNumericUpDown;
        private System.Windows.Forms.Label StartAddressesLabel;
    }
}

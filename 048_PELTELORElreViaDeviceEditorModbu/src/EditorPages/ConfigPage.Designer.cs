namespace PELTELOR.ElreVia.DeviceEditorModbusSerialSlave.EditorPages
{
    partial class ConfigPage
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

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.Windows.Forms.Label unitIDLabel;
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ConfigPage));
            this.unitIDNumericUpDown = new System.Windows.Forms.NumericUpDown();
            this.slaveModelBindingSource = new System.Windows.Forms.BindingSource(this.components);
            this.enableTimeOut = new System.Windows.Forms.CheckBox();
            this.timeOut = new System.Windows.Forms.NumericUpDown();
            this.inputAssemblySize = new System.Windows.Forms.NumericUpDown();
            this.outputAssemblySize = new System.Windows.Forms.NumericUpDown();
            this.holdingUnitLabel = new System.Windows.Forms.Label();
            this.writableCheckBox = new System.Windows.Forms.CheckBox();
            this.inputUnitLabel = new System.Windows.Forms.Label();
            this.modbusDataModelControl = new ModbusDataModelControl();
            this.label7 = new System.Windows.Forms.Label();
            this.DiscreteInputsnumericUpDown = new System.Windows.Forms.NumericUpDown();
            this.coilsUnitLabel = new System.Windows.Forms.Label();
            this.CoilNumericUpDown = new System.Windows.Forms.NumericUpDown();
            this.DiscreteBitAreasCheckBox = new System.Windows.Forms.CheckBox();
            unitIDLabel = new System.Windows.Forms.Label();
            System.Windows.Forms.Label timeOutLabel = new System.Windows.Forms.Label();
            System.Windows.Forms.Label inputAssemblySizeLabel = new System.Windows.Forms.Label();
            System.Windows.Forms.Label outputAssemblySizeLabel = new System.Windows.Forms.Label();
            System.Windows.Forms.Label DiscreteInputsLabel = new System.Windows.Forms.Label();
            System.Windows.Forms.Label CoilsLabel = new System.Windows.Forms.Label();
            ((System.ComponentModel.ISupportInitialize)(this.unitIDNumericUpDown)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.slaveModelBindingSource)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.timeOut)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.inputAssemblySize)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.outputAssemblySize)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.DiscreteInputsnumericUpDown)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.CoilNumericUpDown)).BeginInit();
            this.SuspendLayout();
            // 
            // unitIDLabel
            // 
            resources.ApplyResources(unitIDLabel, "unitIDLabel");
            unitIDLabel.Name = "unitIDLabel";
            // 
            // timeOutLabel
            // 
            resources.ApplyResources(timeOutLabel, "timeOutLabel");
            timeOutLabel.Name = "timeOutLabel";
            // 
            // inputAssemblySizeLabel
            // 
            resources.ApplyResources(inputAssemblySizeLabel, "inputAssemblySizeLabel");
            inputAssemblySizeLabel.Name = "inputAssemblySizeLabel";
            // 
            // outputAssemblySizeLabel
            // 
            resources.ApplyResources(outputAssemblySizeLabel, "outputAssemblySizeLabel");
            outputAssemblySizeLabel.Name = "outputAssemblySizeLabel";
            // 
            // DiscreteInputsLabel
            // 
            resources.ApplyResources(DiscreteInputsLabel, "DiscreteInputsLabel");
            DiscreteInputsLabel.Name = "DiscreteInputsLabel";
            // 
            // CoilsLabel
            // 
            resources.ApplyResources(CoilsLabel, "CoilsLabel");
            CoilsLabel.Name = "CoilsLabel";
            // 
            // unitIDNumericUpDown
            // 
            this.unitIDNumericUpDown.DataBindings.Add(new System.Windows.Forms.Binding("Value", this.slaveModelBindingSource, "UnitID", true, System.Windows.Forms.DataSourceUpdateMode.OnPropertyChanged));
            resources.ApplyResources(this.unitIDNumericUpDown, "unitIDNumericUpDown");
            this.unitIDNumericUpDown.Maximum = new decimal(new int[] { 247, 0, 0, 0 });
            this.unitIDNumericUpDown.Minimum = new decimal(new int[] { 1, 0, 0, 0 });
            this.unitIDNumericUpDown.Name = "unitIDNumericUpDown";
            this.unitIDNumericUpDown.Value = new decimal(new int[] { 1, 0, 0, 0 });
            // 
            // slaveModelBindingSource
            // 
            this.slaveModelBindingSource.DataSource = typeof(ModbusSerialSlaveModel);
            // 
            // enableTimeOut
            // 
            this.enableTimeOut.DataBindings.Add(new System.Windows.Forms.Binding("CheckState", this.slaveModelBindingSource, "TimeOutSelected", true, System.Windows.Forms.DataSourceUpdateMode.OnPropertyChanged));
            resources.ApplyResources(this.enableTimeOut, "enableTimeOut");
            this.enableTimeOut.Name = "enableTimeOut";
            // 
            // timeOut
            // 
            this.timeOut.DataBindings.Add(new System.Windows.Forms.Binding("Value", this.slaveModelBindingSource, "TimeOut", true, System.Windows.Forms.DataSourceUpdateMode.OnPropertyChanged));
            this.timeOut.DataBindings.Add(new System.Windows.Forms.Binding("Enabled", this.slaveModelBindingSource, "TimeoutEnabled", true, System.Windows.Forms.DataSourceUpdateMode.OnPropertyChanged));
            resources.ApplyResources(this.timeOut, "timeOut");
            this.timeOut.Name = "timeOut";
            // 
            // inputAssemblySize
            // 
            this.inputAssemblySize.DataBindings.Add(new System.Windows.Forms.Binding("Value", this.slaveModelBindingSource, "InputAssemblySize", true, System.Windows.Forms.DataSourceUpdateMode.OnPropertyChanged));
            resources.ApplyResources(this.inputAssemblySize, "inputAssemblySize");
            this.inputAssemblySize.Name = "inputAssemblySize";
            // 
            // outputAssemblySize
            // 
            this.outputAssemblySize.DataBindings.Add(new System.Windows.Forms.Binding("Value", this.slaveModelBindingSource, "OutputAssemblySize", true, System.Windows.Forms.DataSourceUpdateMode.OnPropertyChanged));
            resources.ApplyResources(this.outputAssemblySize, "outputAssemblySize");
            this.outputAssemblySize.Name = "outputAssemblySize";
            // 
            // holdingUnitLabel
            // 
            resources.ApplyResources(this.holdingUnitLabel, "holdingUnitLabel");
            this.holdingUnitLabel.Name = "holdingUnitLabel";
            // 
            // writableCheckBox
            // 
            resources.ApplyResources(this.writableCheckBox, "writableCheckBox");
            this.writableCheckBox.DataBindings.Add(new System.Windows.Forms.Binding("Checked", this.slaveModelBindingSource, "UpdateableHolding", true, System.Windows.Forms.DataSourceUpdateMode.OnPropertyChanged));
            this.writableCheckBox.Name = "writableCheckBox";
            this.writableCheckBox.UseVisualStyleBackColor = true;
            this.writableCheckBox.CheckedChanged += new System.EventHandler(this.writableCheckBox_CheckedChanged);
            // 
            // inputUnitLabel
            // 
            resources.ApplyResources(this.inputUnitLabel, "inputUnitLabel");
            this.inputUnitLabel.Name = "inputUnitLabel";
            // 
            // modbusDataModelControl
            // 
            resources.ApplyResources(this.modbusDataModelControl, "modbusDataModelControl");
            this.modbusDataModelControl.Name = "modbusDataModelControl";
            // 
            // label7
            // 
            resources.ApplyResources(this.label7, "label7");
            this.label7.Name = "label7";
            // 
            // DiscreteInputsnumericUpDown
            // 
            this.DiscreteInputsnumericUpDown.DataBindings.Add(new System.Windows.Forms.Binding("Value", this.slaveModelBindingSource, "DiscreteInputsSize", true, System.Windows.Forms.DataSourceUpdateMode.OnPropertyChanged));
            this.DiscreteInputsnumericUpDown.DataBindings.Add(new System.Windows.Forms.Binding("Enabled", this.slaveModelBindingSource, "BitAreasEnabled", true, System.Windows.Forms.DataSourceUpdateMode.OnPropertyChanged));
            resources.ApplyResources(this.DiscreteInputsnumericUpDown, "DiscreteInputsnumericUpDown");
            this.DiscreteInputsnumericUpDown.Maximum = new decimal(new int[] { 65535, 0, 0, 0 });
            this.DiscreteInputsnumericUpDown.Name = "DiscreteInputsnumericUpDown";
            // 
            // coilsUnitLabel
            // 
            resources.ApplyResources(this.coilsUnitLabel, "coilsUnitLabel");
            this.coilsUnitLabel.Name = "coilsUnitLabel";
            // 
            // CoilNumericUpDown
            // 
            this.CoilNumericUpDown.DataBindings.Add(new System.Windows.Forms.Binding("Value", this.slaveModelBindingSource, "CoilSize", true, System.Windows.Forms.DataSourceUpdateMode.OnPropertyChanged));
            this.CoilNumericUpDown.DataBindings.Add(new System.Windows.Forms.Binding("Enabled", this.slaveModelBindingSource, "BitAreasEnabled", true, System.Windows.Forms.DataSourceUpdateMode.OnPropertyChanged));
            resources.ApplyResources(this.CoilNumericUpDown, "CoilNumericUpDown");
            this.CoilNumericUpDown.Maximum = new decimal(new int[] { 65535, 0, 0, 0 });
            this.CoilNumericUpDown.Name = "CoilNumericUpDown";
            // 
            // DiscreteBitAreasCheckBox
            // 
            resources.ApplyResources(this.DiscreteBitAreasCheckBox, "DiscreteBitAreasCheckBox");
            this.DiscreteBitAreasCheckBox.DataBindings.Add(new System.Windows.Forms.Binding("Checked", this.slaveModelBindingSource, "DistinctBitAreas", true, System.Windows.Forms.DataSourceUpdateMode.OnPropertyChanged));
            this.DiscreteBitAreasCheckBox.DataBindings.Add(new System.Windows.Forms.Binding("Enabled", this.slaveModelBindingSource, "DistinctBitAreasEditable", true, System.Windows.Forms.DataSourceUpdateMode.OnPropertyChanged));
            this.DiscreteBitAreasCheckBox.Name = "DiscreteBitAreasCheckBox";
            this.DiscreteBitAreasCheckBox.UseVisualStyleBackColor = true;
            // 
            // ConfigPage
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
            this.Controls.Add(DiscreteInputsLabel);
            this.Controls.Add(this.label7);
            this.Controls.Add(this.DiscreteInputsnumericUpDown);
            this.Controls.Add(this.coilsUnitLabel);
            this.Controls.Add(this.CoilNumericUpDown);
            this.Controls.Add(CoilsLabel);
            this.Controls.Add(this.DiscreteBitAreasCheckBox);
            this.Controls.Add(this.inputUnitLabel);
            this.Controls.Add(this.holdingUnitLabel);
            this.Controls.Add(this.writableCheckBox);
            this.Controls.Add(this.modbusDataModelControl);
            this.Controls.Add(outputAssemblySizeLabel);
            this.Controls.Add(this.outputAssemblySize);
            this.Controls.Add(inputAssemblySizeLabel);
            this.Controls.Add(this.inputAssemblySize);
            this.Controls.Add(timeOutLabel);
            this.Controls.Add(this.timeOut);
            this.Controls.Add(this.enableTimeOut);
            this.Controls.Add(unitIDLabel);
            this.Controls.Add(this.unitIDNumericUpDown);
            this.Name = "ConfigPage";
            resources.ApplyResources(this, "$this");
            ((System.ComponentModel.ISupportInitialize)(this.unitIDNumericUpDown)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.slaveModelBindingSource)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.timeOut)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.inputAssemblySize)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.outputAssemblySize)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.DiscreteInputsnumericUpDown)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.CoilNumericUpDown)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private System.Windows.Forms.BindingSource slaveModelBindingSource;
        private System.Windows.Forms.NumericUpDown unitIDNumericUpDown;
        private System.Windows.Forms.CheckBox enableTimeOut;
        private System.Windows.Forms.NumericUpDown timeOut;
        private System.Windows.Forms.NumericUpDown inputAssemblySize;
        private System.Windows.Forms.NumericUpDown outputAssemblySize;
        private ModbusDataModelControl modbusDataModelControl;
        private System.Windows.Forms.Label holdingUnitLabel;
        private System.Windows.Forms.CheckBox writableCheckBox;
        private System.Windows.Forms.Label inputUnitLabel;
        private System.Windows.Forms.Label label7;
        private System.Windows.Forms.NumericUpDown DiscreteInputsnumericUpDown;
        private System.Windows.Forms.Label coilsUnitLabel;
        private System.Windows.Forms.NumericUpDown CoilNumericUpDown;
        private System.Windows.Forms.CheckBox DiscreteBitAreasCheckBox;
    }
}

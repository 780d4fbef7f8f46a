namespace PELTELOR.ElreVia.DeviceEditorModbusTCPSlave.EditorPages {
    partial class ConfigPage {
        private System.ComponentModel.IContainer components;

        protected override void Dispose(bool disposing) {
            if (disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        private void InitializeComponent() {
            this.components = new System.ComponentModel.Container();
            System.Windows.Forms.Label inputAssemblySizeLabel;
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ConfigPage));
            System.Windows.Forms.Label outputAssemblySizeLabel;
            System.Windows.Forms.Label label1;
            System.Windows.Forms.Label label2;
            System.Windows.Forms.Label label3;
            System.Windows.Forms.Label label4;
            System.Windows.Forms.Label label6;
            System.Windows.Forms.Label CoilsLabel;
            System.Windows.Forms.Label DiscreteInputsLabel;
            this.unitIDLabel = new System.Windows.Forms.Label();
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this.unitIDTextBox = new System.Windows.Forms.TextBox();
            this.modbusTCPSlaveModelBindingSource = new System.Windows.Forms.BindingSource(this.components);
            this.ioScanner = new System.Windows.Forms.CheckBox();
            this.enableTimeOut = new System.Windows.Forms.CheckBox();
            this.IPMasterAddress = new PELTELOR.ElreVia.Controls.Controls.IPAddressControl();
            this.iPMasterAddressLabel = new System.Windows.Forms.Label();
            this.slavePortLabel = new System.Windows.Forms.Label();
            this.panel1 = new System.Windows.Forms.Panel();
            this.panel3 = new System.Windows.Forms.Panel();
            this.CloseTCPsocket = new System.Windows.Forms.CheckBox();
            this.TimeOutUnitLabel = new System.Windows.Forms.Label();
            this.timeOut = new System.Windows.Forms.NumericUpDown();
            this.panel5 = new System.Windows.Forms.Panel();
            this.holdingUnitLabel = new System.Windows.Forms.Label();
            this.writableCheckBox = new System.Windows.Forms.CheckBox();
            this.inputAssemblySize = new System.Windows.Forms.NumericUpDown();
            this.panel6 = new System.Windows.Forms.Panel();
            this.inputUnitLabel = new System.Windows.Forms.Label();
            this.outputAssemblySize = new System.Windows.Forms.NumericUpDown();
            this.panel7 = new System.Windows.Forms.Panel();
            this.bindPortCheckBox = new System.Windows.Forms.CheckBox();
            this.slavePortNumericUpDown = new System.Windows.Forms.NumericUpDown();
            this.DiscreteBitAreasCheckBox = new System.Windows.Forms.CheckBox();
            this.panel8 = new System.Windows.Forms.Panel();
            this.coilsUnitLabel = new System.Windows.Forms.Label();
            this.CoilNumericUpDown = new System.Windows.Forms.NumericUpDown();
            this.panel9 = new System.Windows.Forms.Panel();
            this.label7 = new System.Windows.Forms.Label();
            this.DiscreteInputsnumericUpDown = new System.Windows.Forms.NumericUpDown();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.groupBox2 = new System.Windows.Forms.GroupBox();
            this.tableLayoutPanel2 = new System.Windows.Forms.TableLayoutPanel();
            this.numericUpDown1 = new System.Windows.Forms.NumericUpDown();
            this.statusPanel = new System.Windows.Forms.GroupBox();
            this.tableLayoutPanel3 = new System.Windows.Forms.TableLayoutPanel();
            this.UnitIDStatusTextBox = new System.Windows.Forms.TextBox();
            this.modbusTCPSlaveStatusModelBindingSource = new System.Windows.Forms.BindingSource(this.components);
            this.IOScannerStatusCheckBox = new System.Windows.Forms.CheckBox();
            this.ipMasterStatus = new PELTELOR.ElreVia.Controls.Controls.IPAddressControl();
            this.IPMasterStatusLabel = new System.Windows.Forms.Label();
            this.label8 = new System.Windows.Forms.Label();
            this.panel2 = new System.Windows.Forms.Panel();
            this.SlavePortStatusTextBox = new System.Windows.Forms.TextBox();
            this.InputSizeStatusTextBox = new System.Windows.Forms.TextBox();
            this.OutputSizeStatusTextBox = new System.Windows.Forms.TextBox();
            this.TimeOutStatusLabel = new System.Windows.Forms.Label();
            this.panel4 = new System.Windows.Forms.Panel();
            this.TimeoutUnitOnlineLabel = new System.Windows.Forms.Label();
            this.TimeoutStatusTextBox = new System.Windows.Forms.TextBox();
            this.errorProvider = new System.Windows.Forms.ErrorProvider(this.components);
            this.DataModelGroupBox = new System.Windows.Forms.GroupBox();
            this.modbusDataModelControl = new ModbusDataModelControl();
            inputAssemblySizeLabel = new System.Windows.Forms.Label();
            outputAssemblySizeLabel = new System.Windows.Forms.Label();
            label1 = new System.Windows.Forms.Label();
            label2 = new System.Windows.Forms.Label();
            label3 = new System.Windows.Forms.Label();
            label4 = new System.Windows.Forms.Label();
            label6 = new System.Windows.Forms.Label();
            CoilsLabel = new System.Windows.Forms.Label();
            DiscreteInputsLabel = new System.Windows.Forms.Label();
            this.tableLayoutPanel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.modbusTCPSlaveModelBindingSource)).BeginInit();
            this.panel3.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.timeOut)).BeginInit();
            this.panel5.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.inputAssemblySize)).BeginInit();
            this.panel6.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.outputAssemblySize)).BeginInit();
            this.panel7.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.slavePortNumericUpDown)).BeginInit();
            this.panel8.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.CoilNumericUpDown)).BeginInit();
            this.panel9.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.DiscreteInputsnumericUpDown)).BeginInit();
            this.groupBox1.SuspendLayout();
            this.tableLayoutPanel2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDown1)).BeginInit();
            this.statusPanel.SuspendLayout();
            this.tableLayoutPanel3.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.modbusTCPSlaveStatusModelBindingSource)).BeginInit();
            this.panel4.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider)).BeginInit();
            this.DataModelGroupBox.SuspendLayout();
            this.SuspendLayout();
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
            // label1
            // 
            resources.ApplyResources(label1, "label1");
            label1.Name = "label1";
            // 
            // label2
            // 
            resources.ApplyResources(label2, "label2");
            label2.Name = "label2";
            // 
            // label3
            // 
            resources.ApplyResources(label3, "label3");
            label3.Name = "label3";
            // 
            // label4
            // 
            resources.ApplyResources(label4, "label4");
            label4.Name = "label4";
            // 
            // label6
            // 
            resources.ApplyResources(label6, "label6");
            label6.Name = "label6";
            // 
            // CoilsLabel
            // 
            resources.ApplyResources(CoilsLabel, "CoilsLabel");
            CoilsLabel.Name = "CoilsLabel";
            // 
            // DiscreteInputsLabel
            // 
            resources.ApplyResources(DiscreteInputsLabel, "DiscreteInputsLabel");
            DiscreteInputsLabel.Name = "DiscreteInputsLabel";
            // 
            // unitIDLabel
            // 
            resources.ApplyResources(this.unitIDLabel, "unitIDLabel");
            this.unitIDLabel.Name = "unitIDLabel";
            // 
            // tableLayoutPanel1
            // 
            resources.ApplyResources(this.tableLayoutPanel1, "tableLayoutPanel1");
            this.tableLayoutPanel1.Controls.Add(outputAssemblySizeLabel, 0, 7);
            this.tableLayoutPanel1.Controls.Add(inputAssemblySizeLabel, 0, 6);
            this.tableLayoutPanel1.Controls.Add(this.unitIDTextBox, 1, 4);
            this.tableLayoutPanel1.Controls.Add(this.unitIDLabel, 0, 4);
            this.tableLayoutPanel1.Controls.Add(this.ioScanner, 0, 2);
            this.tableLayoutPanel1.Controls.Add(this.enableTimeOut, 0, 1);
            this.tableLayoutPanel1.Controls.Add(this.IPMasterAddress, 1, 0);
            this.tableLayoutPanel1.Controls.Add(this.iPMasterAddressLabel, 0, 0);
            this.tableLayoutPanel1.Controls.Add(this.slavePortLabel, 0, 3);
            this.tableLayoutPanel1.Controls.Add(this.panel1, 1, 2);
            this.tableLayoutPanel1.Controls.Add(this.panel3, 1, 1);
            this.tableLayoutPanel1.Controls.Add(this.panel5, 1, 6);
            this.tableLayoutPanel1.Controls.Add(this.panel6, 1, 7);
            this.tableLayoutPanel1.Controls.Add(this.panel7, 1, 3);
            this.tableLayoutPanel1.Controls.Add(CoilsLabel, 0, 9);
            this.tableLayoutPanel1.Controls.Add(DiscreteInputsLabel, 0, 10);
            this.tableLayoutPanel1.Controls.Add(this.DiscreteBitAreasCheckBox, 0, 8);
            this.tableLayoutPanel1.Controls.Add(this.panel8, 1, 9);
            this.tableLayoutPanel1.Controls.Add(this.panel9, 1, 10);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            // 
            // unitIDTextBox
            // 
            resources.ApplyResources(this.unitIDTextBox, "unitIDTextBox");
            this.unitIDTextBox.DataBindings.Add(new System.Windows.Forms.Binding("Text", this.modbusTCPSlaveModelBindingSource, "UnitID", true, System.Windows.Forms.DataSourceUpdateMode.OnPropertyChanged));
            this.unitIDTextBox.Name = "unitIDTextBox";
            // 
            // modbusTCPSlaveModelBindingSource
            // 
            this.modbusTCPSlaveModelBindingSource.DataSource = typeof(ModbusTCPSlaveModel);
            // 
            // ioScanner
            // 
            resources.ApplyResources(this.ioScanner, "ioScanner");
            this.ioScanner.DataBindings.Add(new System.Windows.Forms.Binding("Checked", this.modbusTCPSlaveModelBindingSource, "IOScannerActivity", true, System.Windows.Forms.DataSourceUpdateMode.OnPropertyChanged));
            this.ioScanner.Name = "ioScanner";
            this.ioScanner.UseVisualStyleBackColor = true;
            // 
            // enableTimeOut
            // 
            resources.ApplyResources(this.enableTimeOut, "enableTimeOut");
            this.enableTimeOut.DataBindings.Add(new System.Windows.Forms.Binding("CheckState", this.modbusTCPSlaveModelBindingSource, "TimeOutSelected", true, System.Windows.Forms.DataSourceUpdateMode.OnPropertyChanged));
            this.enableTimeOut.Name = "enableTimeOut";
            this.enableTimeOut.UseVisualStyleBackColor = true;
            // 
            // IPMasterAddress
            // 
            this.IPMasterAddress.AddressBytes = new byte[4];
            resources.ApplyResources(this.IPMasterAddress, "IPMasterAddress");
            this.IPMasterAddress.BackColor = System.Drawing.SystemColors.Window;
            this.IPMasterAddress.DataBindings.Add(new System.Windows.Forms.Binding("AddressBytes", this.modbusTCPSlaveModelBindingSource, "IPMasterAddress", true, System.Windows.Forms.DataSourceUpdateMode.OnPropertyChanged));
            this.IPMasterAddress.Name = "IPMasterAddress";
            this.IPMasterAddress.ReadOnly = false;
            // 
            // iPMasterAddressLabel
            // 
            resources.ApplyResources(this.iPMasterAddressLabel, "iPMasterAddressLabel");
            this.iPMasterAddressLabel.Name = "iPMasterAddressLabel";
            // 
            // slavePortLabel
            // 
            resources.ApplyResources(this.slavePortLabel, "slavePortLabel");
            this.slavePortLabel.Name = "slavePortLabel";
            // 
            // panel1
            // 
            resources.ApplyResources(this.panel1, "panel1");
            this.panel1.Name = "panel1";
            // 
            // panel3
            // 
            this.panel3.Controls.Add(this.CloseTCPsocket);
            this.panel3.Controls.Add(this.TimeOutUnitLabel);
            this.panel3.Controls.Add(this.timeOut);
            resources.ApplyResources(this.panel3, "panel3");
            this.panel3.Name = "panel3";
            // 
            // CloseTCPsocket
            // 
            resources.ApplyResources(this.CloseTCPsocket, "CloseTCPsocket");
            this.CloseTCPsocket.DataBindings.Add(new System.Windows.Forms.Binding("Checked", this.modbusTCPSlaveModelBindingSource, "CloseTCPsocketAtTimeout", true, System.Windows.Forms.DataSourceUpdateMode.OnPropertyChanged));
            this.CloseTCPsocket.DataBindings.Add(new System.Windows.Forms.Binding("Enabled", this.modbusTCPSlaveModelBindingSource, "TimeoutEnabled", true, System.Windows.Forms.DataSourceUpdateMode.OnPropertyChanged));
            this.CloseTCPsocket.Name = "CloseTCPsocket";
            this.CloseTCPsocket.UseVisualStyleBackColor = true;
            // 
            // TimeOutUnitLabel
            // 
            resources.ApplyResources(this.TimeOutUnitLabel, "TimeOutUnitLabel");
            this.TimeOutUnitLabel.Name = "TimeOutUnitLabel";
            // 
            // timeOut
            // 
            this.timeOut.DataBindings.Add(new System.Windows.Forms.Binding("Value", this.modbusTCPSlaveModelBindingSource, "TimeOut", true, System.Windows.Forms.DataSourceUpdateMode.OnPropertyChanged));
            this.timeOut.DataBindings.Add(new System.Windows.Forms.Binding("Enabled", this.modbusTCPSlaveModelBindingSource, "TimeoutEnabled", true, System.Windows.Forms.DataSourceUpdateMode.OnPropertyChanged));
            resources.ApplyResources(this.timeOut, "timeOut");
            this.timeOut.Name = "timeOut";
            // 
            // panel5
            // 
            this.panel5.Controls.Add(this.holdingUnitLabel);
            this.panel5.Controls.Add(this.writableCheckBox);
            this.panel5.Controls.Add(this.inputAssemblySize);
            resources.ApplyResources(this.panel5, "panel5");
            this.panel5.Name = "panel5";
            // 
            // holdingUnitLabel
            // 
            resources.ApplyResources(this.holdingUnitLabel, "holdingUnitLabel");
            this.holdingUnitLabel.Name = "holdingUnitLabel";
            // 
            // writableCheckBox
            // 
            resources.ApplyResources(this.writableCheckBox, "writableCheckBox");
            this.writableCheckBox.DataBindings.Add(new System.Windows.Forms.Binding("Checked", this.modbusTCPSlaveModelBindingSource, "UpdateableHolding", true, System.Windows.Forms.DataSourceUpdateMode.OnPropertyChanged));
            this.writableCheckBox.Name = "writableCheckBox";
            this.writableCheckBox.UseVisualStyleBackColor = true;
            this.writableCheckBox.CheckedChanged += new System.EventHandler(this.writableCheckBox_CheckedChanged);
            // 
            // inputAssemblySize
            // 
            resources.ApplyResources(this.inputAssemblySize, "inputAssemblySize");
            this.inputAssemblySize.DataBindings.Add(new System.Windows.Forms.Binding("Value", this.modbusTCPSlaveModelBindingSource, "InputAssemblySize", true, System.Windows.Forms.DataSourceUpdateMode.OnPropertyChanged));
            this.inputAssemblySize.Name = "inputAssemblySize";
            // 
            // panel6
            // 
            this.panel6.Controls.Add(this.inputUnitLabel);
            this.panel6.Controls.Add(this.outputAssemblySize);
            resources.ApplyResources(this.panel6, "panel6");
            this.panel6.Name = "panel6";
            // 
            // inputUnitLabel
            // 
            resources.ApplyResources(this.inputUnitLabel, "inputUnitLabel");
            this.inputUnitLabel.Name = "inputUnitLabel";
            // 
            // outputAssemblySize
            // 
            resources.ApplyResources(this.outputAssemblySize, "outputAssemblySize");
            this.outputAssemblySize.DataBindings.Add(new System.Windows.Forms.Binding("Value", this.modbusTCPSlaveModelBindingSource, "OutputAssemblySize", true, System.Windows.Forms.DataSourceUpdateMode.OnPropertyChanged));
            this.outputAssemblySize.Name = "outputAssemblySize";
            // 
            // panel7
            // 
            this.panel7.Controls.Add(this.bindPortCheckBox);
            this.panel7.Controls.Add(this.slavePortNumericUpDown);
            resources.ApplyResources(this.panel7, "panel7");
            this.panel7.Name = "panel7";
            // 
            // bindPortCheckBox
            // 
            resources.ApplyResources(this.bindPortCheckBox, "bindPortCheckBox");
            this.bindPortCheckBox.DataBindings.Add(new System.Windows.Forms.Binding("Checked", this.modbusTCPSlaveModelBindingSource, "BindPort", true, System.Windows.Forms.DataSourceUpdateMode.OnPropertyChanged));
            this.bindPortCheckBox.DataBindings.Add(new System.Windows.Forms.Binding("Enabled", this.modbusTCPSlaveModelBindingSource, "BindPortEditable", true));
            this.bindPortCheckBox.Name = "bindPortCheckBox";
            this.bindPortCheckBox.UseVisualStyleBackColor = true;
            // 
            // slavePortNumericUpDown
            // 
            resources.ApplyResources(this.slavePortNumericUpDown, "slavePortNumericUpDown");
            this.slavePortNumericUpDown.DataBindings.Add(new System.Windows.Forms.Binding("Value", this.modbusTCPSlaveModelBindingSource, "Port", true, System.Windows.Forms.DataSourceUpdateMode.OnPropertyChanged));
            this.slavePortNumericUpDown.DataBindings.Add(new System.Windows.Forms.Binding("Enabled", this.modbusTCPSlaveModelBindingSource, "PortEditable", true, System.Windows.Forms.DataSourceUpdateMode.OnPropertyChanged));
            this.slavePortNumericUpDown.Maximum = new decimal(new int[] {
            65535,
            0,
            0,
            0});
            this.slavePortNumericUpDown.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.slavePortNumericUpDown.Name = "slavePortNumericUpDown";
            this.slavePortNumericUpDown.Value = new decimal(new int[] {
            502,
            0,
            0,
            0});
            // 
            // DiscreteBitAreasCheckBox
            // 
            resources.ApplyResources(this.DiscreteBitAreasCheckBox, "DiscreteBitAreasCheckBox");
            this.DiscreteBitAreasCheckBox.DataBindings.Add(new System.Windows.Forms.Binding("Checked", this.modbusTCPSlaveModelBindingSource, "DistinctBitAreas", true, System.Windows.Forms.DataSourceUpdateMode.OnPropertyChanged));
            this.DiscreteBitAreasCheckBox.DataBindings.Add(new System.Windows.Forms.Binding("Enabled", this.modbusTCPSlaveModelBindingSource, "DistinctBitAreasEditable", true, System.Windows.Forms.DataSourceUpdateMode.OnPropertyChanged));
            this.DiscreteBitAreasCheckBox.Name = "DiscreteBitAreasCheckBox";
            this.DiscreteBitAreasCheckBox.UseVisualStyleBackColor = true;
            // 
            // panel8
            // 
            this.panel8.Controls.Add(this.coilsUnitLabel);
            this.panel8.Controls.Add(this.CoilNumericUpDown);
            resources.ApplyResources(this.panel8, "panel8");
            this.panel8.Name = "panel8";
            // 
            // coilsUnitLabel
            // 
            resources.ApplyResources(this.coilsUnitLabel, "coilsUnitLabel");
            this.coilsUnitLabel.Name = "coilsUnitLabel";
            // 
            // CoilNumericUpDown
            // 
            resources.ApplyResources(this.CoilNumericUpDown, "CoilNumericUpDown");
            this.CoilNumericUpDown.DataBindings.Add(new System.Windows.Forms.Binding("Value", this.modbusTCPSlaveModelBindingSource, "CoilSize", true, System.Windows.Forms.DataSourceUpdateMode.OnPropertyChanged));
            this.CoilNumericUpDown.DataBindings.Add(new System.Windows.Forms.Binding("Enabled", this.modbusTCPSlaveModelBindingSource, "BitAreasEnabled", true, System.Windows.Forms.DataSourceUpdateMode.OnPropertyChanged));
            this.CoilNumericUpDown.Maximum = new decimal(new int[] {
            65535,
            0,
            0,
            0});
            this.CoilNumericUpDown.Name = "CoilNumericUpDown";
            // 
            // panel9
            // 
            this.panel9.Controls.Add(this.label7);
            this.panel9.Controls.Add(this.DiscreteInputsnumericUpDown);
            resources.ApplyResources(this.panel9, "panel9");
            this.panel9.Name = "panel9";
            // 
            // label7
            // 
            resources.ApplyResources(this.label7, "label7");
            this.label7.Name = "label7";
            // 
            // DiscreteInputsnumericUpDown
            // 
            resources.ApplyResources(this.DiscreteInputsnumericUpDown, "DiscreteInputsnumericUpDown");
            this.DiscreteInputsnumericUpDown.DataBindings.Add(new System.Windows.Forms.Binding("Value", this.modbusTCPSlaveModelBindingSource, "DiscreteInputsSize", true, System.Windows.Forms.DataSourceUpdateMode.OnPropertyChanged));
            this.DiscreteInputsnumericUpDown.DataBindings.Add(new System.Windows.Forms.Binding("Enabled", this.modbusTCPSlaveModelBindingSource, "BitAreasEnabled", true, System.Windows.Forms.DataSourceUpdateMode.OnPropertyChanged));
            this.DiscreteInputsnumericUpDown.Maximum = new decimal(new int[] {
            65535,
            0,
            0,
            0});
            this.DiscreteInputsnumericUpDown.Name = "DiscreteInputsnumericUpDown";
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.tableLayoutPanel1);
            resources.ApplyResources(this.groupBox1, "groupBox1");
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.TabStop = false;
            // 
            // groupBox2
            // 
            resources.ApplyResources(this.groupBox2, "groupBox2");
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.TabStop = false;
            // 
            // tableLayoutPanel2
            // 
            resources.ApplyResources(this.tableLayoutPanel2, "tableLayoutPanel2");
            this.tableLayoutPanel2.Controls.Add(label1, 0, 7);
            this.tableLayoutPanel2.Controls.Add(this.numericUpDown1, 0, 7);
            this.tableLayoutPanel2.Name = "tableLayoutPanel2";
            // 
            // numericUpDown1
            // 
            resources.ApplyResources(this.numericUpDown1, "numericUpDown1");
            this.numericUpDown1.DataBindings.Add(new System.Windows.Forms.Binding("Value", this.modbusTCPSlaveModelBindingSource, "OutputAssemblySize", true, System.Windows.Forms.DataSourceUpdateMode.OnPropertyChanged));
            this.numericUpDown1.Name = "numericUpDown1";
            // 
            // statusPanel
            // 
            this.statusPanel.Controls.Add(this.tableLayoutPanel3);
            resources.ApplyResources(this.statusPanel, "statusPanel");
            this.statusPanel.Name = "statusPanel";
            this.statusPanel.TabStop = false;
            // 
            // tableLayoutPanel3
            // 
            resources.ApplyResources(this.tableLayoutPanel3, "tableLayoutPanel3");
            this.tableLayoutPanel3.Controls.Add(label3, 0, 7);
            this.tableLayoutPanel3.Controls.Add(label4, 0, 6);
            this.tableLayoutPanel3.Controls.Add(this.UnitIDStatusTextBox, 1, 4);
            this.tableLayoutPanel3.Controls.Add(label6, 0, 4);
            this.tableLayoutPanel3.Controls.Add(this.IOScannerStatusCheckBox, 0, 2);
            this.tableLayoutPanel3.Controls.Add(this.ipMasterStatus, 1, 0);
            this.tableLayoutPanel3.Controls.Add(this.IPMasterStatusLabel, 0, 0);
            this.tableLayoutPanel3.Controls.Add(this.label8, 0, 3);
            this.tableLayoutPanel3.Controls.Add(this.panel2, 1, 2);
            this.tableLayoutPanel3.Controls.Add(this.SlavePortStatusTextBox, 1, 3);
            this.tableLayoutPanel3.Controls.Add(this.InputSizeStatusTextBox, 1, 6);
            this.tableLayoutPanel3.Controls.Add(this.OutputSizeStatusTextBox, 1, 7);
            this.tableLayoutPanel3.Controls.Add(this.TimeOutStatusLabel, 0, 1);
            this.tableLayoutPanel3.Controls.Add(this.panel4, 1, 1);
            this.tableLayoutPanel3.Name = "tableLayoutPanel3";
            // 
            // UnitIDStatusTextBox
            // 
            resources.ApplyResources(this.UnitIDStatusTextBox, "UnitIDStatusTextBox");
            this.UnitIDStatusTextBox.DataBindings.Add(new System.Windows.Forms.Binding("Text", this.modbusTCPSlaveStatusModelBindingSource, "UnitID", true));
            this.UnitIDStatusTextBox.Name = "UnitIDStatusTextBox";
            this.UnitIDStatusTextBox.ReadOnly = true;
            // 
            // modbusTCPSlaveStatusModelBindingSource
            // 
            this.modbusTCPSlaveStatusModelBindingSource.DataSource = typeof(ModbusTCPSlaveStatusModel);
            // 
            // IOScannerStatusCheckBox
            // 
            resources.ApplyResources(this.IOScannerStatusCheckBox, "IOScannerStatusCheckBox");
            this.IOScannerStatusCheckBox.DataBindings.Add(new System.Windows.Forms.Binding("Checked", this.modbusTCPSlaveStatusModelBindingSource, "IOScannerActivity", true, System.Windows.Forms.DataSourceUpdateMode.OnPropertyChanged));
            this.IOScannerStatusCheckBox.Name = "IOScannerStatusCheckBox";
            this.IOScannerStatusCheckBox.UseVisualStyleBackColor = true;
            // 
            // ipMasterStatus
            // 
            this.ipMasterStatus.AddressBytes = new byte[4];
            resources.ApplyResources(this.ipMasterStatus, "ipMasterStatus");
            this.ipMasterStatus.BackColor = System.Drawing.SystemColors.Window;
            this.ipMasterStatus.DataBindings.Add(new System.Windows.Forms.Binding("AddressBytes", this.modbusTCPSlaveStatusModelBindingSource, "IPMasterAddress", true, System.Windows.Forms.DataSourceUpdateMode.OnPropertyChanged));
            this.ipMasterStatus.Name = "ipMasterStatus";
            this.ipMasterStatus.ReadOnly = true;
            // 
            // IPMasterStatusLabel
            // 
            resources.ApplyResources(this.IPMasterStatusLabel, "IPMasterStatusLabel");
            this.IPMasterStatusLabel.Name = "IPMasterStatusLabel";
            // 
            // label8
            // 
            resources.ApplyResources(this.label8, "label8");
            this.label8.Name = "label8";
            // 
            // panel2
            // 
            resources.ApplyResources(this.panel2, "panel2");
            this.panel2.Name = "panel2";
            // 
            // SlavePortStatusTextBox
            // 
            this.SlavePortStatusTextBox.DataBindings.Add(new System.Windows.Forms.Binding("Text", this.modbusTCPSlaveStatusModelBindingSource, "Port", true, System.Windows.Forms.DataSourceUpdateMode.OnPropertyChanged));
            resources.ApplyResources(this.SlavePortStatusTextBox, "SlavePortStatusTextBox");
            this.SlavePortStatusTextBox.Name = "SlavePortStatusTextBox";
            this.SlavePortStatusTextBox.ReadOnly = true;
            // 
            // InputSizeStatusTextBox
            // 
            this.InputSizeStatusTextBox.DataBindings.Add(new System.Windows.Forms.Binding("Text", this.modbusTCPSlaveStatusModelBindingSource, "InputAssemblySize", true));
            resources.ApplyResources(this.InputSizeStatusTextBox, "InputSizeStatusTextBox");
            this.InputSizeStatusTextBox.Name = "InputSizeStatusTextBox";
            this.InputSizeStatusTextBox.ReadOnly = true;
            // 
            // OutputSizeStatusTextBox
            // 
            this.OutputSizeStatusTextBox.DataBindings.Add(new System.Windows.Forms.Binding("Text", this.modbusTCPSlaveStatusModelBindingSource, "OutputAssemblySize", true));
            resources.ApplyResources(this.OutputSizeStatusTextBox, "OutputSizeStatusTextBox");
            this.OutputSizeStatusTextBox.Name = "OutputSizeStatusTextBox";
            this.OutputSizeStatusTextBox.ReadOnly = true;
            // 
            // TimeOutStatusLabel
            // 
            resources.ApplyResources(this.TimeOutStatusLabel, "TimeOutStatusLabel");
            this.TimeOutStatusLabel.Name = "TimeOutStatusLabel";
            // 
            // panel4
            // 
            this.panel4.Controls.Add(this.TimeoutUnitOnlineLabel);
            this.panel4.Controls.Add(this.TimeoutStatusTextBox);
            resources.ApplyResources(this.panel4, "panel4");
            this.panel4.Name = "panel4";
            // 
            // TimeoutUnitOnlineLabel
            // 
            resources.ApplyResources(this.TimeoutUnitOnlineLabel, "TimeoutUnitOnlineLabel");
            this.TimeoutUnitOnlineLabel.Name = "TimeoutUnitOnlineLabel";
            // 
            // TimeoutStatusTextBox
            // 
            this.TimeoutStatusTextBox.DataBindings.Add(new System.Windows.Forms.Binding("Text", this.modbusTCPSlaveStatusModelBindingSource, "TimeOut", true, System.Windows.Forms.DataSourceUpdateMode.OnPropertyChanged));
            resources.ApplyResources(this.TimeoutStatusTextBox, "TimeoutStatusTextBox");
            this.TimeoutStatusTextBox.Name = "TimeoutStatusTextBox";
            this.TimeoutStatusTextBox.ReadOnly = true;
            // 
            // errorProvider
            // 
            this.errorProvider.ContainerControl = this;
            this.errorProvider.DataSource = this.modbusTCPSlaveModelBindingSource;
            // 
            // DataModelGroupBox
            // 
            this.DataModelGroupBox.Controls.Add(this.modbusDataModelControl);
            resources.ApplyResources(this.DataModelGroupBox, "DataModelGroupBox");
            this.DataModelGroupBox.Name = "DataModelGroupBox";
            this.DataModelGroupBox.TabStop = false;
            // 
            // modbusDataModelControl
            // 
            resources.ApplyResources(this.modbusDataModelControl, "modbusDataModelControl");
            this.modbusDataModelControl.Name = "modbusDataModelControl";
            // 
            // ConfigPage
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
            resources.ApplyResources(this, "$this");
            this.Controls.Add(this.DataModelGroupBox);
            this.Controls.Add(this.statusPanel);
            this.Controls.Add(this.groupBox1);
            this.Name = "ConfigPage";
            this.tableLayoutPanel1.ResumeLayout(false);
            this.tableLayoutPanel1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.modbusTCPSlaveModelBindingSource)).EndInit();
            this.panel3.ResumeLayout(false);
            this.panel3.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.timeOut)).EndInit();
            this.panel5.ResumeLayout(false);
            this.panel5.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.inputAssemblySize)).EndInit();
            this.panel6.ResumeLayout(false);
            this.panel6.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.outputAssemblySize)).EndInit();
            this.panel7.ResumeLayout(false);
            this.panel7.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.slavePortNumericUpDown)).EndInit();
            this.panel8.ResumeLayout(false);
            this.panel8.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.CoilNumericUpDown)).EndInit();
            this.panel9.ResumeLayout(false);
            this.panel9.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.DiscreteInputsnumericUpDown)).EndInit();
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.tableLayoutPanel2.ResumeLayout(false);
            this.tableLayoutPanel2.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDown1)).EndInit();
            this.statusPanel.ResumeLayout(false);
            this.statusPanel.PerformLayout();
            this.tableLayoutPanel3.ResumeLayout(false);
            this.tableLayoutPanel3.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.modbusTCPSlaveStatusModelBindingSource)).EndInit();
            this.panel4.ResumeLayout(false);
            this.panel4.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider)).EndInit();
            this.DataModelGroupBox.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.BindingSource modbusTCPSlaveModelBindingSource;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
        private PELTELOR.ElreVia.Controls.Controls.IPAddressControl IPMasterAddress;
        private System.Windows.Forms.CheckBox enableTimeOut;
        private System.Windows.Forms.NumericUpDown timeOut;
        private System.Windows.Forms.CheckBox ioScanner;
        private System.Windows.Forms.Label slavePortLabel;
        private System.Windows.Forms.NumericUpDown slavePortNumericUpDown;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.TextBox unitIDTextBox;
        private System.Windows.Forms.NumericUpDown outputAssemblySize;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.Label iPMasterAddressLabel;
        private System.Windows.Forms.GroupBox groupBox2;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel2;
        private System.Windows.Forms.NumericUpDown numericUpDown1;
        private System.Windows.Forms.GroupBox statusPanel;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel3;
        private System.Windows.Forms.TextBox UnitIDStatusTextBox;
        private System.Windows.Forms.CheckBox IOScannerStatusCheckBox;
        private PELTELOR.ElreVia.Controls.Controls.IPAddressControl ipMasterStatus;
        private System.Windows.Forms.Label IPMasterStatusLabel;
        private System.Windows.Forms.Label label8;
        private System.Windows.Forms.Panel panel2;
        private System.Windows.Forms.TextBox TimeoutStatusTextBox;
        private System.Windows.Forms.TextBox SlavePortStatusTextBox;
        private System.Windows.Forms.TextBox InputSizeStatusTextBox;
        private System.Windows.Forms.TextBox OutputSizeStatusTextBox;
        private System.Windows.Forms.Label TimeOutStatusLabel;
        private System.Windows.Forms.BindingSource modbusTCPSlaveStatusModelBindingSource;
        private System.Windows.Forms.ErrorProvider errorProvider;
        private System.Windows.Forms.Panel panel3;
        private System.Windows.Forms.Label TimeOutUnitLabel;
        private System.Windows.Forms.Panel panel4;
        private System.Windows.Forms.Label TimeoutUnitOnlineLabel;
        private System.Windows.Forms.GroupBox DataModelGroupBox;
        private ModbusDataModelControl modbusDataModelControl;
        private System.Windows.Forms.Panel panel5;
        private System.Windows.Forms.CheckBox writableCheckBox;
        private System.Windows.Forms.NumericUpDown inputAssemblySize;
        private System.Windows.Forms.Label holdingUnitLabel;
        private System.Windows.Forms.Panel panel6;
        private System.Windows.Forms.Label inputUnitLabel;
        private System.Windows.Forms.Panel panel7;
        private System.Windows.Forms.CheckBox bindPortCheckBox;
        private System.Windows.Forms.CheckBox DiscreteBitAreasCheckBox;
        private System.Windows.Forms.Panel panel8;
        private System.Windows.Forms.Label coilsUnitLabel;
        private System.Windows.Forms.NumericUpDown CoilNumericUpDown;
        private System.Windows.Forms.Panel panel9;
        private System.Windows.Forms.Label label7;
        private System.Windows.Forms.NumericUpDown DiscreteInputsnumericUpDown;
        private System.Windows.Forms.Label unitIDLabel;
        private System.Windows.Forms.CheckBox CloseTCPsocket;
    }
}

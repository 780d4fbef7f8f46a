using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.DeviceEditor;
using PELTELOR.ElreVia.DeviceEditor.Util;
using System;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Windows.Forms;

namespace PELTELOR.ElreVia.DeviceEditorJ1939
{
    [SuppressMessage("Microsoft.Usage", "CA2237:MarkISerializableTypesWithSerializable")]
    public partial class ECUEditorPage
    {
        #region Designer code ------------------------------------------------

        private IContainer components = null;
        private CheckBox _ckLocalDevice;
        private Label label1;
        private NumericUpDown _numAddress;
        private ExpandableGroupBox _gbECUName;
        private CheckBox _ckArbitraryAddress;
        private Label label3;
        private ComboBox _cbIndustryGroup;
        private Label label2;
        private NumericUpDown _numVehicleSystemInstance;
        private Label label4;
        private NumericUpDown _numVehicleSystem;
        private Label label5;
        private Label label6;
        private Label label7;
        private CheckBox _ckReserved;
        private NumericUpDown _numECUInstance;
        private NumericUpDown _numFunctionInstance;
        private Label label8;
        private NumericUpDown _numFunction;
        private NumericUpDown _numIdentityNumber;
        private NumericUpDown _numManufacturerCode;
        private Label label11;
        private Label label10;
        private Label label9;
        private TableLayoutPanel tableLayoutPanel1;
        private Label label22;
        private Label label24;
        private ExpandableGroupBox _gbGeneral;
        private BindingSource _slaveConfigBindingSource;
        private TextBox _tbName;
        private NumericUpDown _numCommunicationWatchdog;
        private Label label12;
        private ExpandableGroupBox _grpECUSupervision;
        private CheckBox _ckEnableWatchdog;
        private Label label13;
        private TableLayoutPanel tableLayoutPanel2;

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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ECUEditorPage));
            this._ckLocalDevice = new System.Windows.Forms.CheckBox();
            this._slaveConfigBindingSource = new System.Windows.Forms.BindingSource(this.components);
            this.label1 = new System.Windows.Forms.Label();
            this._numAddress = new System.Windows.Forms.NumericUpDown();
            this._gbECUName = new PELTELOR.ElreVia.Controls.Controls.ExpandableGroupBox();
            this._tbName = new System.Windows.Forms.TextBox();
            this.label22 = new System.Windows.Forms.Label();
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this.label11 = new System.Windows.Forms.Label();
            this._numIdentityNumber = new System.Windows.Forms.NumericUpDown();
            this.label3 = new System.Windows.Forms.Label();
            this._numManufacturerCode = new System.Windows.Forms.NumericUpDown();
            this.label10 = new System.Windows.Forms.Label();
            this._cbIndustryGroup = new System.Windows.Forms.ComboBox();
            this._ckArbitraryAddress = new System.Windows.Forms.CheckBox();
            this.label2 = new System.Windows.Forms.Label();
            this.label9 = new System.Windows.Forms.Label();
            this.label4 = new System.Windows.Forms.Label();
            this._numECUInstance = new System.Windows.Forms.NumericUpDown();
            this._numVehicleSystemInstance = new System.Windows.Forms.NumericUpDown();
            this.label8 = new System.Windows.Forms.Label();
            this._numFunctionInstance = new System.Windows.Forms.NumericUpDown();
            this.label5 = new System.Windows.Forms.Label();
            this._numVehicleSystem = new System.Windows.Forms.NumericUpDown();
            this._numFunction = new System.Windows.Forms.NumericUpDown();
            this.label6 = new System.Windows.Forms.Label();
            this._ckReserved = new System.Windows.Forms.CheckBox();
            this.label7 = new System.Windows.Forms.Label();
            this.label24 = new System.Windows.Forms.Label();
            this._gbGeneral = new PELTELOR.ElreVia.Controls.Controls.ExpandableGroupBox();
            this.label13 = new System.Windows.Forms.Label();
            this._numCommunicationWatchdog = new System.Windows.Forms.NumericUpDown();
            this.label12 = new System.Windows.Forms.Label();
            this._grpECUSupervision = new PELTELOR.ElreVia.Controls.Controls.ExpandableGroupBox();
            this._ckEnableWatchdog = new System.Windows.Forms.CheckBox();
            this.tableLayoutPanel2 = new System.Windows.Forms.TableLayoutPanel();
            ((System.ComponentModel.ISupportInitialize)(this._slaveConfigBindingSource)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._numAddress)).BeginInit();
            this._gbECUName.SuspendLayout();
            this.tableLayoutPanel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this._numIdentityNumber)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._numManufacturerCode)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._numECUInstance)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._numVehicleSystemInstance)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._numFunctionInstance)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._numVehicleSystem)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._numFunction)).BeginInit();
            this._gbGeneral.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this._numCommunicationWatchdog)).BeginInit();
            this._grpECUSupervision.SuspendLayout();
            this.tableLayoutPanel2.SuspendLayout();
            this.SuspendLayout();
            // 
            // _ckLocalDevice
            // 
            resources.ApplyResources(this._ckLocalDevice, "_ckLocalDevice");
            this._ckLocalDevice.DataBindings.Add(new System.Windows.Forms.Binding("Checked", this._slaveConfigBindingSource, "bLocalDevice", true, System.Windows.Forms.DataSourceUpdateMode.OnPropertyChanged));
            this._ckLocalDevice.DataBindings.Add(new System.Windows.Forms.Binding("Enabled", this._slaveConfigBindingSource, "bLocalDeviceCtrlEnabled", true, System.Windows.Forms.DataSourceUpdateMode.OnPropertyChanged));
            this._ckLocalDevice.Name = "_ckLocalDevice";
            this._ckLocalDevice.UseVisualStyleBackColor = true;
            this._ckLocalDevice.CheckStateChanged += new System.EventHandler(this._ckLocalDevice_CheckStateChanged);
            // 
            // _slaveConfigBindingSource
            // 
            this._slaveConfigBindingSource.DataSource = typeof(PELTELOR.ElreVia.DeviceEditorJ1939.ECUConfigModel);
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // _numAddress
            // 
            this._numAddress.DataBindings.Add(new System.Windows.Forms.Binding("Value", this._slaveConfigBindingSource, "byAddress", true, System.Windows.Forms.DataSourceUpdateMode.OnPropertyChanged));
            this._numAddress.DataBindings.Add(new System.Windows.Forms.Binding("Enabled", this._slaveConfigBindingSource, "bAddressCtrlEnabled", true));
            resources.ApplyResources(this._numAddress, "_numAddress");
            this._numAddress.Maximum = new decimal(new int[] {
            253,
            0,
            0,
            0});
            this._numAddress.Name = "_numAddress";
            // 
            // _gbECUName
            // 
            this._gbECUName.BackColor = System.Drawing.Color.Transparent;
            this._gbECUName.Collapsed = true;
            this._gbECUName.Collapsible = true;
            this._gbECUName.Controls.Add(this._tbName);
            this._gbECUName.Controls.Add(this.label22);
            this._gbECUName.Controls.Add(this.tableLayoutPanel1);
            this._gbECUName.DataBindings.Add(new System.Windows.Forms.Binding("Enabled", this._slaveConfigBindingSource, "bNameCtrlEnabled", true, System.Windows.Forms.DataSourceUpdateMode.OnPropertyChanged));
            this._gbECUName.ExpandedHeight = 316;
            resources.ApplyResources(this._gbECUName, "_gbECUName");
            this._gbECUName.HeaderTooltip = null;
            this._gbECUName.Name = "_gbECUName";
            // 
            // _tbName
            // 
            this._tbName.DataBindings.Add(new System.Windows.Forms.Binding("Text", this._slaveConfigBindingSource, "ulName", true, System.Windows.Forms.DataSourceUpdateMode.OnPropertyChanged, null, "X"));
            resources.ApplyResources(this._tbName, "_tbName");
            this._tbName.Name = "_tbName";
            // 
            // label22
            // 
            resources.ApplyResources(this.label22, "label22");
            this.label22.Name = "label22";
            // 
            // tableLayoutPanel1
            // 
            resources.ApplyResources(this.tableLayoutPanel1, "tableLayoutPanel1");
            this.tableLayoutPanel1.Controls.Add(this.label11, 0, 9);
            this.tableLayoutPanel1.Controls.Add(this._numIdentityNumber, 1, 9);
            this.tableLayoutPanel1.Controls.Add(this.label3, 0, 0);
            this.tableLayoutPanel1.Controls.Add(this._numManufacturerCode, 1, 8);
            this.tableLayoutPanel1.Controls.Add(this.label10, 0, 8);
            this.tableLayoutPanel1.Controls.Add(this._cbIndustryGroup, 1, 1);
            this.tableLayoutPanel1.Controls.Add(this._ckArbitraryAddress, 1, 0);
            this.tableLayoutPanel1.Controls.Add(this.label2, 0, 1);
            this.tableLayoutPanel1.Controls.Add(this.label9, 0, 7);
            this.tableLayoutPanel1.Controls.Add(this.label4, 0, 2);
            this.tableLayoutPanel1.Controls.Add(this._numECUInstance, 1, 7);
            this.tableLayoutPanel1.Controls.Add(this._numVehicleSystemInstance, 1, 2);
            this.tableLayoutPanel1.Controls.Add(this.label8, 0, 6);
            this.tableLayoutPanel1.Controls.Add(this._numFunctionInstance, 1, 6);
            this.tableLayoutPanel1.Controls.Add(this.label5, 0, 3);
            this.tableLayoutPanel1.Controls.Add(this._numVehicleSystem, 1, 3);
            this.tableLayoutPanel1.Controls.Add(this._numFunction, 1, 5);
            this.tableLayoutPanel1.Controls.Add(this.label6, 0, 4);
            this.tableLayoutPanel1.Controls.Add(this._ckReserved, 1, 4);
            this.tableLayoutPanel1.Controls.Add(this.label7, 0, 5);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            // 
            // label11
            // 
            resources.ApplyResources(this.label11, "label11");
            this.label11.Name = "label11";
            // 
            // _numIdentityNumber
            // 
            this._numIdentityNumber.DataBindings.Add(new System.Windows.Forms.Binding("Value", this._slaveConfigBindingSource, "uiIdentityNumber", true, System.Windows.Forms.DataSourceUpdateMode.OnPropertyChanged));
            resources.ApplyResources(this._numIdentityNumber, "_numIdentityNumber");
            this._numIdentityNumber.Maximum = new decimal(new int[] {
            2097151,
            0,
            0,
            0});
            this._numIdentityNumber.Name = "_numIdentityNumber";
            // 
            // label3
            // 
            resources.ApplyResources(this.label3, "label3");
            this.label3.Name = "label3";
            // 
            // _numManufacturerCode
            // 
            this._numManufacturerCode.DataBindings.Add(new System.Windows.Forms.Binding("Value", this._slaveConfigBindingSource, "usManufacturerCode", true, System.Windows.Forms.DataSourceUpdateMode.OnPropertyChanged));
            resources.ApplyResources(this._numManufacturerCode, "_numManufacturerCode");
            this._numManufacturerCode.Maximum = new decimal(new int[] {
            2047,
            0,
            0,
            0});
            this._numManufacturerCode.Name = "_numManufacturerCode";
            // 
            // label10
            // 
            resources.ApplyResources(this.label10, "label10");
            this.label10.Name = "label10";
            // 
            // _cbIndustryGroup
            // 
            this._cbIndustryGroup.DataBindings.Add(new System.Windows.Forms.Binding("SelectedValue", this._slaveConfigBindingSource, "byIndustryGroup", true, System.Windows.Forms.DataSourceUpdateMode.OnPropertyChanged));
            this._cbIndustryGroup.DisplayMember = "Key";
            resources.ApplyResources(this._cbIndustryGroup, "_cbIndustryGroup");
            this._cbIndustryGroup.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this._cbIndustryGroup.FormattingEnabled = true;
            this._cbIndustryGroup.Name = "_cbIndustryGroup";
            this._cbIndustryGroup.ValueMember = "Key";
            // 
            // _ckArbitraryAddress
            // 
            resources.ApplyResources(this._ckArbitraryAddress, "_ckArbitraryAddress");
            this._ckArbitraryAddress.DataBindings.Add(new System.Windows.Forms.Binding("Checked", this._slaveConfigBindingSource, "bArbitraryAddress", true, System.Windows.Forms.DataSourceUpdateMode.OnPropertyChanged));
            this._ckArbitraryAddress.Name = "_ckArbitraryAddress";
            this._ckArbitraryAddress.UseVisualStyleBackColor = true;
            // 
            // label2
            // 
            resources.ApplyResources(this.label2, "label2");
            this.label2.Name = "label2";
            // 
            // label9
            // 
            resources.ApplyResources(this.label9, "label9");
            this.label9.Name = "label9";
            // 
            // label4
            // 
            resources.ApplyResources(this.label4, "label4");
            this.label4.Name = "label4";
            // 
            // _numECUInstance
            // 
            this._numECUInstance.DataBindings.Add(new System.Windows.Forms.Binding("Value", this._slaveConfigBindingSource, "byECUInstance", true, System.Windows.Forms.DataSourceUpdateMode.OnPropertyChanged));
            resources.ApplyResources(this._numECUInstance, "_numECUInstance");
            this._numECUInstance.Maximum = new decimal(new int[] {
            7,
            0,
            0,
            0});
            this._numECUInstance.Name = "_numECUInstance";
            // 
            // _numVehicleSystemInstance
            // 
            this._numVehicleSystemInstance.DataBindings.Add(new System.Windows.Forms.Binding("Value", this._slaveConfigBindingSource, "byVehicleSystemInstance", true, System.Windows.Forms.DataSourceUpdateMode.OnPropertyChanged));
            resources.ApplyResources(this._numVehicleSystemInstance, "_numVehicleSystemInstance");
            this._numVehicleSystemInstance.Maximum = new decimal(new int[] {
            15,
            0,
            0,
            0});
            this._numVehicleSystemInstance.Name = "_numVehicleSystemInstance";
            // 
            // label8
            // 
            resources.ApplyResources(this.label8, "label8");
            this.label8.Name = "label8";
            // 
            // _numFunctionInstance
            // 
            this._numFunctionInstance.DataBindings.Add(new System.Windows.Forms.Binding("Value", this._slaveConfigBindingSource, "byFunctionInstance", true, System.Windows.Forms.DataSourceUpdateMode.OnPropertyChanged));
            resources.ApplyResources(this._numFunctionInstance, "_numFunctionInstance");
            this._numFunctionInstance.Maximum = new decimal(new int[] {
            31,
            0,
            0,
            0});
            this._numFunctionInstance.Name = "_numFunctionInstance";
            // 
            // label5
            // 
            resources.ApplyResources(this.label5, "label5");
            this.label5.Name = "label5";
            // 
            // _numVehicleSystem
            // 
            this._numVehicleSystem.DataBindings.Add(new System.Windows.Forms.Binding("Value", this._slaveConfigBindingSource, "byVehicleSystem", true, System.Windows.Forms.DataSourceUpdateMode.OnPropertyChanged));
            resources.ApplyResources(this._numVehicleSystem, "_numVehicleSystem");
            this._numVehicleSystem.Maximum = new decimal(new int[] {
            127,
            0,
            0,
            0});
            this._numVehicleSystem.Name = "_numVehicleSystem";
            // 
            // _numFunction
            // 
            this._numFunction.DataBindings.Add(new System.Windows.Forms.Binding("Value", this._slaveConfigBindingSource, "byFunction", true, System.Windows.Forms.DataSourceUpdateMode.OnPropertyChanged));
            resources.ApplyResources(this._numFunction, "_numFunction");
            this._numFunction.Maximum = new decimal(new int[] {
            255,
            0,
            0,
            0});
            this._numFunction.Name = "_numFunction";
            // 
            // label6
            // 
            resources.ApplyResources(this.label6, "label6");
            this.label6.Name = "label6";
            // 
            // _ckReserved
            // 
            resources.ApplyResources(this._ckReserved, "_ckReserved");
            this._ckReserved.DataBindings.Add(new System.Windows.Forms.Binding("Checked", this._slaveConfigBindingSource, "bReserved", true, System.Windows.Forms.DataSourceUpdateMode.OnPropertyChanged));
            this._ckReserved.Name = "_ckReserved";
            this._ckReserved.UseVisualStyleBackColor = true;
            // 
            // label7
            // 
            resources.ApplyResources(this.label7, "label7");
            this.label7.Name = "label7";
            // 
            // label24
            // 
            resources.ApplyResources(this.label24, "label24");
            this.label24.BackColor = System.Drawing.Color.Transparent;
            this.label24.ForeColor = System.Drawing.Color.FromArgb(192, 0, 0);
            this.label24.Name = "label24";
            // 
            // _gbGeneral
            // 
            this._gbGeneral.BackColor = System.Drawing.Color.Transparent;
            this._gbGeneral.Controls.Add(this.label13);
            this._gbGeneral.Controls.Add(this._numAddress);
            this._gbGeneral.Controls.Add(this.label24);
            this._gbGeneral.Controls.Add(this.label1);
            this._gbGeneral.Controls.Add(this._ckLocalDevice);
            this._gbGeneral.ExpandedHeight = 83;
            resources.ApplyResources(this._gbGeneral, "_gbGeneral");
            this._gbGeneral.HeaderTooltip = null;
            this._gbGeneral.Name = "_gbGeneral";
            // 
            // label13
            // 
            resources.ApplyResources(this.label13, "label13");
            this.label13.BackColor = System.Drawing.Color.Transparent;
            this.label13.ForeColor = System.Drawing.Color.Black;
            this.label13.Name = "label13";
            // 
            // _numCommunicationWatchdog
            // 
            this._numCommunicationWatchdog.DataBindings.Add(new System.Windows.Forms.Binding("Value", this._slaveConfigBindingSource, "uiLifeTime", true, System.Windows.Forms.DataSourceUpdateMode.OnPropertyChanged));
            this._numCommunicationWatchdog.DataBindings.Add(new System.Windows.Forms.Binding("Enabled", this._slaveConfigBindingSource, "bECULifeTimeEnabled", true, System.Windows.Forms.DataSourceUpdateMode.OnPropertyChanged));
            resources.ApplyResources(this._numCommunicationWatchdog, "_numCommunicationWatchdog");
            this._numCommunicationWatchdog.Maximum = new decimal(new int[] {
            65535,
            0,
            0,
            0});
            this._numCommunicationWatchdog.Name = "_numCommunicationWatchdog";
            // 
            // label12
            // 
            resources.ApplyResources(this.label12, "label12");
            this.label12.Name = "label12";
            // 
            // _grpECUSupervision
            // 
            this._grpECUSupervision.BackColor = System.Drawing.Color.Transparent;
            this._grpECUSupervision.Collapsed = true;
            this._grpECUSupervision.Collapsible = true;
            this._grpECUSupervision.Controls.Add(this._ckEnableWatchdog);
            this._grpECUSupervision.Controls.Add(this.label12);
            this._grpECUSupervision.Controls.Add(this._numCommunicationWatchdog);
            this._grpECUSupervision.ExpandedHeight = 94;
            resources.ApplyResources(this._grpECUSupervision, "_grpECUSupervision");
            this._grpECUSupervision.HeaderTooltip = null;
            this._grpECUSupervision.Name = "_grpECUSupervision";
            // 
            // _ckEnableWatchdog
            // 
            resources.ApplyResources(this._ckEnableWatchdog, "_ckEnableWatchdog");
            this._ckEnableWatchdog.DataBindings.Add(new System.Windows.Forms.Binding("Checked", this._slaveConfigBindingSource, "bECUSupervisionEnabled", true, System.Windows.Forms.DataSourceUpdateMode.OnPropertyChanged));
            this._ckEnableWatchdog.DataBindings.Add(new System.Windows.Forms.Binding("Enabled", this._slaveConfigBindingSource, "bECUSupervisionCheckboxEnabled", true, System.Windows.Forms.DataSourceUpdateMode.OnPropertyChanged));
            this._ckEnableWatchdog.Name = "_ckEnableWatchdog";
            this._ckEnableWatchdog.UseVisualStyleBackColor = true;
            // 
            // tableLayoutPanel2
            // 
            resources.ApplyResources(this.tableLayoutPanel2, "tableLayoutPanel2");
            this.tableLayoutPanel2.Controls.Add(this._gbGeneral, 0, 0);
            this.tableLayoutPanel2.Controls.Add(this._gbECUName, 0, 1);
            this.tableLayoutPanel2.Controls.Add(this._grpECUSupervision, 0, 2);
            this.tableLayoutPanel2.Name = "tableLayoutPanel2";
            // 
            // ECUEditorPage
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
            resources.ApplyResources(this, "$this");
            this.Controls.Add(this.tableLayoutPanel2);
            this.Name = "ECUEditorPage";
            ((System.ComponentModel.ISupportInitialize)(this._slaveConfigBindingSource)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._numAddress)).EndInit();
            this._gbECUName.ResumeLayout(false);
            this._gbECUName.PerformLayout();
            this.tableLayoutPanel1.ResumeLayout(false);
            this.tableLayoutPanel1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this._numIdentityNumber)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._numManufacturerCode)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._numECUInstance)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._numVehicleSystemInstance)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._numFunctionInstance)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._numVehicleSystem)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._numFunction)).EndInit();
            this._gbGeneral.ResumeLayout(false);
            this._gbGeneral.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this._numCommunicationWatchdog)).EndInit();
            this._grpECUSupervision.ResumeLayout(false);
            this._grpECUSupervision.PerformLayout();
            this.tableLayoutPanel2.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion
        #endregion
    }
}

namespace PELTELOR.ElreVia.DeviceEditorCANbusDevice.Safety.Forms {
    partial class FormAddSafetyIORange {
        /// <summary>
        /// Erforderliche Designervariable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Verwendete Ressourcen bereinigen.
        /// </summary>
        /// <param name="disposing">True, wenn verwaltete Ressourcen gelöscht werden sollen; andernfalls False.</param>
        protected override void Dispose(bool disposing) {
            if (disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Vom Windows Form-Designer generierter Code

        /// <summary>
        /// Erforderliche Methode für die Designerunterstützung.
        /// Der Inhalt der Methode darf nicht mit dem Code-Editor geändert werden.
        /// </summary>
        private void InitializeComponent() {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FormAddSafetyIORange));
            this._lblIoType = new System.Windows.Forms.Label();
            this._rbInput = new System.Windows.Forms.RadioButton();
            this._rbOutput = new System.Windows.Forms.RadioButton();
            this._lblRangeName = new System.Windows.Forms.Label();
            this._tbRangeName = new System.Windows.Forms.TextBox();
            this._lblCount = new System.Windows.Forms.Label();
            this._numCount = new System.Windows.Forms.NumericUpDown();
            this._lblDatatype = new System.Windows.Forms.Label();
            this._cbDatatype = new System.Windows.Forms.ComboBox();
            this._ckbForceNewSRDO = new System.Windows.Forms.CheckBox();
            this._btOK = new System.Windows.Forms.Button();
            this._btCancel = new System.Windows.Forms.Button();
            this.errorProvider1 = new System.Windows.Forms.ErrorProvider(this.components);
            this.ObjIndex = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this.flowLayoutPanel1 = new System.Windows.Forms.FlowLayoutPanel();
            this._numInverseObjectIndex = new PELTELOR.ElreVia.CANopenCommon.Controls.NumericalHexControl();
            this._numPlainObjectIndex = new PELTELOR.ElreVia.CANopenCommon.Controls.NumericalHexControl();
            ((System.ComponentModel.ISupportInitialize)(this._numCount)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider1)).BeginInit();
            this.tableLayoutPanel1.SuspendLayout();
            this.flowLayoutPanel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this._numInverseObjectIndex)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._numPlainObjectIndex)).BeginInit();
            this.SuspendLayout();
            // 
            // _lblIoType
            // 
            resources.ApplyResources(this._lblIoType, "_lblIoType");
            this._lblIoType.Name = "_lblIoType";
            // 
            // _rbInput
            // 
            resources.ApplyResources(this._rbInput, "_rbInput");
            this._rbInput.Name = "_rbInput";
            this._rbInput.TabStop = true;
            this._rbInput.UseVisualStyleBackColor = false;
            this._rbInput.CheckedChanged += new System.EventHandler(this._rbInput_CheckedChanged);
            // 
            // _rbOutput
            // 
            resources.ApplyResources(this._rbOutput, "_rbOutput");
            this._rbOutput.Name = "_rbOutput";
            this._rbOutput.TabStop = true;
            this._rbOutput.UseVisualStyleBackColor = false;
            this._rbOutput.CheckedChanged += new System.EventHandler(this._rbOutput_CheckedChanged);
            // 
            // _lblRangeName
            // 
            resources.ApplyResources(this._lblRangeName, "_lblRangeName");
            this._lblRangeName.Name = "_lblRangeName";
            // 
            // _tbRangeName
            // 
            this._tbRangeName.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(130)))));
            resources.ApplyResources(this._tbRangeName, "_tbRangeName");
            this._tbRangeName.Name = "_tbRangeName";
            this._tbRangeName.TextChanged += new System.EventHandler(this._tbRangeName_TextChanged);
            // 
            // _lblCount
            // 
            resources.ApplyResources(this._lblCount, "_lblCount");
            this._lblCount.Name = "_lblCount";
            // 
            // _numCount
            // 
            this._numCount.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(130)))));
            resources.ApplyResources(this._numCount, "_numCount");
            this._numCount.Maximum = new decimal(new int[] {
            254,
            0,
            0,
            0});
            this._numCount.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this._numCount.Name = "_numCount";
            this._numCount.Value = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this._numCount.ValueChanged += new System.EventHandler(this._numCount_ValueChanged);
            // 
            // _lblDatatype
            // 
            resources.ApplyResources(this._lblDatatype, "_lblDatatype");
            this._lblDatatype.Name = "_lblDatatype";
            // 
            // _cbDatatype
            // 
            this._cbDatatype.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(130)))));
            this._cbDatatype.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this._cbDatatype.FormattingEnabled = true;
            resources.ApplyResources(this._cbDatatype, "_cbDatatype");
            this._cbDatatype.Name = "_cbDatatype";
            this._cbDatatype.SelectedIndexChanged += new System.EventHandler(this._cbDatatype_SelectedIndexChanged);
            // 
            // _ckbForceNewSRDO
            // 
            resources.ApplyResources(this._ckbForceNewSRDO, "_ckbForceNewSRDO");
            this._ckbForceNewSRDO.BackColor = System.Drawing.SystemColors.Control;
            this._ckbForceNewSRDO.Checked = true;
            this._ckbForceNewSRDO.CheckState = System.Windows.Forms.CheckState.Checked;
            this._ckbForceNewSRDO.Name = "_ckbForceNewSRDO";
            this._ckbForceNewSRDO.UseVisualStyleBackColor = false;
            this._ckbForceNewSRDO.CheckedChanged += new System.EventHandler(this._ckbForceNewPDO_CheckedChanged);
            // 
            // _btOK
            // 
            this._btOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            resources.ApplyResources(this._btOK, "_btOK");
            this._btOK.Name = "_btOK";
            this._btOK.UseVisualStyleBackColor = true;
            this._btOK.Click += new System.EventHandler(this._btOK_Click);
            // 
            // _btCancel
            // 
            this._btCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            resources.ApplyResources(this._btCancel, "_btCancel");
            this._btCancel.Name = "_btCancel";
            this._btCancel.UseVisualStyleBackColor = true;
            // 
            // errorProvider1
            // 
            this.errorProvider1.ContainerControl = this;
            // 
            // ObjIndex
            // 
            resources.ApplyResources(this.ObjIndex, "ObjIndex");
            this.ObjIndex.Name = "ObjIndex";
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // tableLayoutPanel1
            // 
            resources.ApplyResources(this.tableLayoutPanel1, "tableLayoutPanel1");
            this.tableLayoutPanel1.Controls.Add(this.flowLayoutPanel1, 1, 0);
            this.tableLayoutPanel1.Controls.Add(this.label1, 0, 3);
            this.tableLayoutPanel1.Controls.Add(this._numInverseObjectIndex, 1, 3);
            this.tableLayoutPanel1.Controls.Add(this._ckbForceNewSRDO, 1, 6);
            this.tableLayoutPanel1.Controls.Add(this._lblIoType, 0, 0);
            this.tableLayoutPanel1.Controls.Add(this._cbDatatype, 1, 5);
            this.tableLayoutPanel1.Controls.Add(this._lblRangeName, 0, 1);
            this.tableLayoutPanel1.Controls.Add(this._lblDatatype, 0, 5);
            this.tableLayoutPanel1.Controls.Add(this.ObjIndex, 0, 2);
            this.tableLayoutPanel1.Controls.Add(this._numCount, 1, 4);
            this.tableLayoutPanel1.Controls.Add(this._numPlainObjectIndex, 1, 2);
            this.tableLayoutPanel1.Controls.Add(this._lblCount, 0, 4);
            this.tableLayoutPanel1.Controls.Add(this._tbRangeName, 1, 1);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            // 
            // flowLayoutPanel1
            // 
            resources.ApplyResources(this.flowLayoutPanel1, "flowLayoutPanel1");
            this.flowLayoutPanel1.Controls.Add(this._rbInput);
            this.flowLayoutPanel1.Controls.Add(this._rbOutput);
            this.flowLayoutPanel1.Name = "flowLayoutPanel1";
            // 
            // _numInverseObjectIndex
            // 
            this._numInverseObjectIndex.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(130)))));
            this._numInverseObjectIndex.Hexadecimal = true;
            resources.ApplyResources(this._numInverseObjectIndex, "_numInverseObjectIndex");
            this._numInverseObjectIndex.Maximum = new decimal(new int[] {
            65535,
            0,
            0,
            0});
            this._numInverseObjectIndex.Minimum = new decimal(new int[] {
            8192,
            0,
            0,
            0});
            this._numInverseObjectIndex.Name = "_numInverseObjectIndex";
            this._numInverseObjectIndex.Value = new decimal(new int[] {
            8192,
            0,
            0,
            0});
            this._numInverseObjectIndex.ValueChanged += new System.EventHandler(this.IndexValueChanged);
            // 
            // _numPlainObjectIndex
            // 
            this._numPlainObjectIndex.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(130)))));
            this._numPlainObjectIndex.Hexadecimal = true;
            resources.ApplyResources(this._numPlainObjectIndex, "_numPlainObjectIndex");
            this._numPlainObjectIndex.Maximum = new decimal(new int[] {
            65535,
            0,
            0,
            0});
            this._numPlainObjectIndex.Minimum = new decimal(new int[] {
            8192,
            0,
            0,
            0});
            this._numPlainObjectIndex.Name = "_numPlainObjectIndex";
            this._numPlainObjectIndex.Value = new decimal(new int[] {
            8192,
            0,
            0,
            0});
            this._numPlainObjectIndex.ValueChanged += new System.EventHandler(this.IndexValueChanged);
            // 
            // FormAddSafetyIORange
            // 
            this.AcceptButton = this._btOK;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this._btCancel;
            this.Controls.Add(this.tableLayoutPanel1);
            this.Controls.Add(this._btCancel);
            this.Controls.Add(this._btOK);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FormAddSafetyIORange";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.Shown += new System.EventHandler(this.FormAddIORange_Shown);
            ((System.ComponentModel.ISupportInitialize)(this._numCount)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider1)).EndInit();
            this.tableLayoutPanel1.ResumeLayout(false);
            this.tableLayoutPanel1.PerformLayout();
            this.flowLayoutPanel1.ResumeLayout(false);
            this.flowLayoutPanel1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this._numInverseObjectIndex)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._numPlainObjectIndex)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.Label _lblIoType;
        private System.Windows.Forms.RadioButton _rbInput;
        private System.Windows.Forms.RadioButton _rbOutput;
        private System.Windows.Forms.Label _lblRangeName;
        private System.Windows.Forms.TextBox _tbRangeName;
        private System.Windows.Forms.Label _lblCount;
        private System.Windows.Forms.NumericUpDown _numCount;
        private System.Windows.Forms.Label _lblDatatype;
        private System.Windows.Forms.ComboBox _cbDatatype;
        private System.Windows.Forms.CheckBox _ckbForceNewSRDO;
        private System.Windows.Forms.Button _btOK;
        private System.Windows.Forms.Button _btCancel;
        private System.Windows.Forms.ErrorProvider errorProvider1;
        private System.Windows.Forms.Label ObjIndex;
        private ElreVia.CANopenCommon.Controls.NumericalHexControl _numPlainObjectIndex;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
        private System.Windows.Forms.FlowLayoutPanel flowLayoutPanel1;
        private System.Windows.Forms.Label label1;
        private ElreVia.CANopenCommon.Controls.NumericalHexControl _numInverseObjectIndex;
    }
}

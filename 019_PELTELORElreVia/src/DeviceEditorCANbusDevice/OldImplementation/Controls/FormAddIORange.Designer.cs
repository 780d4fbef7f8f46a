namespace PELTELOR.ElreVia.DeviceEditorCANbusDevice.OldImplementation.Controls
{
    partial class FormAddIORange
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

        /// <summary>
        /// Required method for Designer support.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FormAddIORange));
            this._lblIoType = new System.Windows.Forms.Label();
            this._rbInput = new System.Windows.Forms.RadioButton();
            this._rbOutput = new System.Windows.Forms.RadioButton();
            this._lblRangeName = new System.Windows.Forms.Label();
            this._tbRangeName = new System.Windows.Forms.TextBox();
            this._lblCount = new System.Windows.Forms.Label();
            this._numCount = new System.Windows.Forms.NumericUpDown();
            this._lblDatatype = new System.Windows.Forms.Label();
            this._cbDatatype = new System.Windows.Forms.ComboBox();
            this._ckbForceNewPDO = new System.Windows.Forms.CheckBox();
            this._btOK = new System.Windows.Forms.Button();
            this._btCancel = new System.Windows.Forms.Button();
            this.errorProvider1 = new System.Windows.Forms.ErrorProvider(this.components);
            ((System.ComponentModel.ISupportInitialize)(this._numCount)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider1)).BeginInit();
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
            this._rbInput.UseVisualStyleBackColor = true;
            this._rbInput.CheckedChanged += new System.EventHandler(this._rbInput_CheckedChanged);
            // 
            // _rbOutput
            // 
            resources.ApplyResources(this._rbOutput, "_rbOutput");
            this._rbOutput.Name = "_rbOutput";
            this._rbOutput.TabStop = true;
            this._rbOutput.UseVisualStyleBackColor = true;
            this._rbOutput.CheckedChanged += new System.EventHandler(this._rbOutput_CheckedChanged);
            // 
            // _lblRangeName
            // 
            resources.ApplyResources(this._lblRangeName, "_lblRangeName");
            this._lblRangeName.Name = "_lblRangeName";
            // 
            // _tbRangeName
            // 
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
            resources.ApplyResources(this._numCount, "_numCount");
            this._numCount.Maximum = new decimal(new int[] { 254, 0, 0, 0 });
            this._numCount.Minimum = new decimal(new int[] { 1, 0, 0, 0 });
            this._numCount.Name = "_numCount";
            this._numCount.Value = new decimal(new int[] { 1, 0, 0, 0 });
            this._numCount.ValueChanged += new System.EventHandler(this._numCount_ValueChanged);
            // 
            // _lblDatatype
            // 
            resources.ApplyResources(this._lblDatatype, "_lblDatatype");
            this._lblDatatype.Name = "_lblDatatype";
            // 
            // _cbDatatype
            // 
            this._cbDatatype.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this._cbDatatype.FormattingEnabled = true;
            resources.ApplyResources(this._cbDatatype, "_cbDatatype");
            this._cbDatatype.Name = "_cbDatatype";
            this._cbDatatype.SelectedIndexChanged += new System.EventHandler(this._cbDatatype_SelectedIndexChanged);
            // 
            // _ckbForceNewPDO
            // 
            resources.ApplyResources(this._ckbForceNewPDO, "_ckbForceNewPDO");
            this._ckbForceNewPDO.Checked = true;
            this._ckbForceNewPDO.CheckState = System.Windows.Forms.CheckState.Checked;
            this._ckbForceNewPDO.Name = "_ckbForceNewPDO";
            this._ckbForceNewPDO.UseVisualStyleBackColor = true;
            this._ckbForceNewPDO.CheckedChanged += new System.EventHandler(this._ckbForceNewPDO_CheckedChanged);
            // 
            // _btOK
            // 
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
            // FormAddIORange
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this._btCancel;
            this.Controls.Add(this._btCancel);
            this.Controls.Add(this._btOK);
            this.Controls.Add(this._ckbForceNewPDO);
            this.Controls.Add(this._cbDatatype);
            this.Controls.Add(this._lblDatatype);
            this.Controls.Add(this._numCount);
            this.Controls.Add(this._lblCount);
            this.Controls.Add(this._tbRangeName);
            this.Controls.Add(this._lblRangeName);
            this.Controls.Add(this._rbOutput);
            this.Controls.Add(this._rbInput);
            this.Controls.Add(this._lblIoType);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FormAddIORange";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.Shown += new System.EventHandler(this.FormAddIORange_Shown);
            ((System.ComponentModel.ISupportInitialize)(this._numCount)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider1)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private System.Windows.Forms.Label _lblIoType;
        private System.Windows.Forms.RadioButton _rbInput;
        private System.Windows.Forms.RadioButton _rbOutput;
        private System.Windows.Forms.Label _lblRangeName;
        private System.Windows.Forms.TextBox _tbRangeName;
        private System.Windows.Forms.Label _lblCount;
        private System.Windows.Forms.NumericUpDown _numCount;
        private System.Windows.Forms.Label _lblDatatype;
        private System.Windows.Forms.ComboBox _cbDatatype;
        private System.Windows.Forms.CheckBox _ckbForceNewPDO;
        private System.Windows.Forms.Button _btOK;
        private System.Windows.Forms.Button _btCancel;
        private System.Windows.Forms.ErrorProvider errorProvider1;
    }
}

using PELTELOR.ElreVia.DeviceEditorCANbus.Controls;
namespace PELTELOR.ElreVia.DeviceEditorCANbus
{
    partial class BusEditorPage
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
            if(disposing && (components != null))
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(BusEditorPage));
            this._errorProvider1 = new System.Windows.Forms.ErrorProvider(this.components);
            this._grbGeneral = new PELTELOR.ElreVia.Controls.Controls.ExpandableGroupBox();
            this._lbBaudrate = new System.Windows.Forms.Label();
            this._numNetID = new System.Windows.Forms.NumericUpDown();
            this._lblNetId = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this._cbbBaudrate = new System.Windows.Forms.ComboBox();
            this._ckbBlockSdo = new System.Windows.Forms.CheckBox();
            this._grbFDT = new PELTELOR.ElreVia.Controls.Controls.ExpandableGroupBox();
            this.pictureBox1 = new PELTELOR.ElreVia.DeviceEditorCANbus.Controls.HighQualitySmoothPictureBox();
            ((System.ComponentModel.ISupportInitialize)(this._errorProvider1)).BeginInit();
            this._grbGeneral.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this._numNetID)).BeginInit();
            this._grbFDT.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
            this.SuspendLayout();
            // 
            // _errorProvider1
            // 
            this._errorProvider1.ContainerControl = this;
            // 
            // _grbGeneral
            // 
            this._grbGeneral.BackColor = System.Drawing.Color.Transparent;
            this._grbGeneral.Controls.Add(this._lbBaudrate);
            this._grbGeneral.Controls.Add(this.pictureBox1);
            this._grbGeneral.Controls.Add(this._numNetID);
            this._grbGeneral.Controls.Add(this._lblNetId);
            this._grbGeneral.Controls.Add(this.label1);
            this._grbGeneral.Controls.Add(this._cbbBaudrate);
            this._grbGeneral.ExpandedHeight = 95;
            resources.ApplyResources(this._grbGeneral, "_grbGeneral");
            this._grbGeneral.HeaderFont = new System.Drawing.Font("Tahoma", 9.75F);
            this._grbGeneral.HeaderTooltip = null;
            this._grbGeneral.Name = "_grbGeneral";
            // 
            // _lbBaudrate
            // 
            resources.ApplyResources(this._lbBaudrate, "_lbBaudrate");
            this._lbBaudrate.Name = "_lbBaudrate";
            // 
            // _numNetID
            // 
            resources.ApplyResources(this._numNetID, "_numNetID");
            this._numNetID.Maximum = new decimal(new int[] {
            63,
            0,
            0,
            0});
            this._numNetID.Name = "_numNetID";
            this._numNetID.ValueChanged += new System.EventHandler(this._numNetID_ValueChanged);
            // 
            // _lblNetId
            // 
            resources.ApplyResources(this._lblNetId, "_lblNetId");
            this._lblNetId.Name = "_lblNetId";
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // _cbbBaudrate
            // 
            this._cbbBaudrate.Items.AddRange(new object[] {
            resources.GetString("_cbbBaudrate.Items"),
            resources.GetString("_cbbBaudrate.Items1"),
            resources.GetString("_cbbBaudrate.Items2"),
            resources.GetString("_cbbBaudrate.Items3"),
            resources.GetString("_cbbBaudrate.Items4"),
            resources.GetString("_cbbBaudrate.Items5"),
            resources.GetString("_cbbBaudrate.Items6"),
            resources.GetString("_cbbBaudrate.Items7"),
            resources.GetString("_cbbBaudrate.Items8")});
            resources.ApplyResources(this._cbbBaudrate, "_cbbBaudrate");
            this._cbbBaudrate.Name = "_cbbBaudrate";
            this._cbbBaudrate.SelectedValueChanged += new System.EventHandler(this._cbbBaudrate_SelectedValueChanged);
            this._cbbBaudrate.TextChanged += new System.EventHandler(this._cbbBaudrate_TextChanged);
            this._cbbBaudrate.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this._cbbBaudrate_KeyPress);
            // 
            // _ckbBlockSdo
            // 
            resources.ApplyResources(this._ckbBlockSdo, "_ckbBlockSdo");
            this._ckbBlockSdo.Name = "_ckbBlockSdo";
            this._ckbBlockSdo.UseVisualStyleBackColor = true;
            this._ckbBlockSdo.CheckedChanged += new System.EventHandler(this._ckbBlockSdo_CheckedChanged);
            // 
            // _grbFDT
            // 
            this._grbFDT.BackColor = System.Drawing.Color.Transparent;
            this._grbFDT.Collapsible = true;
            this._grbFDT.Controls.Add(this._ckbBlockSdo);
            this._grbFDT.ExpandedHeight = 66;
            resources.ApplyResources(this._grbFDT, "_grbFDT");
            this._grbFDT.HeaderFont = new System.Drawing.Font("Tahoma", 9.75F);
            this._grbFDT.HeaderTooltip = null;
            this._grbFDT.Name = "_grbFDT";
            // 
            // pictureBox1
            // 
            this.pictureBox1.Image = global::PELTELOR.ElreVia.DeviceEditorCANbus.Strings.CAN;
            resources.ApplyResources(this.pictureBox1, "pictureBox1");
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.TabStop = false;
            // 
            // BusEditorPage
            // 
            resources.ApplyResources(this, "$this");
            this.Controls.Add(this._grbGeneral);
            this.Controls.Add(this._grbFDT);
            this.Name = "BusEditorPage";
            ((System.ComponentModel.ISupportInitialize)(this._errorProvider1)).EndInit();
            this._grbGeneral.ResumeLayout(false);
            this._grbGeneral.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this._numNetID)).EndInit();
            this._grbFDT.ResumeLayout(false);
            this._grbFDT.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.ComboBox _cbbBaudrate;
        private System.Windows.Forms.ErrorProvider _errorProvider1;
        private PELTELOR.ElreVia.Controls.Controls.ExpandableGroupBox _grbFDT;
        private System.Windows.Forms.CheckBox _ckbBlockSdo;
        private System.Windows.Forms.NumericUpDown _numNetID;
        private System.Windows.Forms.Label _lblNetId;
        private PELTELOR.ElreVia.Controls.Controls.ExpandableGroupBox _grbGeneral;
        private HighQualitySmoothPictureBox pictureBox1;
        private System.Windows.Forms.Label _lbBaudrate;
    }
}

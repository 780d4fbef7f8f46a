namespace PELTELOR.ElreVia.DeviceEditorCANbus.Safety
{
   partial class SRDOPropertiesForm
   {
      /// <summary> 
      /// Required designer variable.
      /// </summary>
      private System.ComponentModel.IContainer components = null;

      private System.Windows.Forms.Button _btCancel;
      private System.Windows.Forms.Button _btOK;
      private System.Windows.Forms.ErrorProvider _errorProvider;
      private System.Windows.Forms.GroupBox _grCOBID;
      private PELTELOR.ElreVia.CANopenCommon.Controls.NumericalHexControl _numCOBID1;
      private PELTELOR.ElreVia.CANopenCommon.Controls.NumericalHexControl _numCOBID2;
      private System.Windows.Forms.NumericUpDown _numRefreshTime;
      private System.Windows.Forms.NumericUpDown _numSCT;
      private System.Windows.Forms.NumericUpDown _numSRVT;
      private System.Windows.Forms.Label label1;
      private System.Windows.Forms.Label label2;
      private System.Windows.Forms.Label label4;
      private System.Windows.Forms.Label label5;
      private System.Windows.Forms.Label label6;
      private System.Windows.Forms.GroupBox groupBox1;
      private System.Windows.Forms.ToolTip _toolTip;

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

      #region Windows Form Designer generated code

      /// <summary>
      /// Required method for Designer support - do not modify
      /// the contents of this method with the code editor.
      /// </summary>
      private void InitializeComponent()
      {
         this.components = new System.ComponentModel.Container();
         System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SRDOPropertiesForm));
         this._btOK = new System.Windows.Forms.Button();
         this._btCancel = new System.Windows.Forms.Button();
         this.label1 = new System.Windows.Forms.Label();
         this.label4 = new System.Windows.Forms.Label();
         this.label5 = new System.Windows.Forms.Label();
         this._numSCT = new System.Windows.Forms.NumericUpDown();
         this._numSRVT = new System.Windows.Forms.NumericUpDown();
         this._numRefreshTime = new System.Windows.Forms.NumericUpDown();
         this._errorProvider = new System.Windows.Forms.ErrorProvider(this.components);
         this.label6 = new System.Windows.Forms.Label();
         this._grCOBID = new System.Windows.Forms.GroupBox();
         this._numCOBID2 = new PELTELOR.ElreVia.CANopenCommon.Controls.NumericalHexControl();
         this.label2 = new System.Windows.Forms.Label();
         this._numCOBID1 = new PELTELOR.ElreVia.CANopenCommon.Controls.NumericalHexControl();
         this.groupBox1 = new System.Windows.Forms.GroupBox();
         this._toolTip = new System.Windows.Forms.ToolTip(this.components);
         ((System.ComponentModel.ISupportInitialize)(this._numSCT)).BeginInit();
         ((System.ComponentModel.ISupportInitialize)(this._numSRVT)).BeginInit();
         ((System.ComponentModel.ISupportInitialize)(this._numRefreshTime)).BeginInit();
         ((System.ComponentModel.ISupportInitialize)(this._errorProvider)).BeginInit();
         this._grCOBID.SuspendLayout();
         ((System.ComponentModel.ISupportInitialize)(this._numCOBID2)).BeginInit();
         ((System.ComponentModel.ISupportInitialize)(this._numCOBID1)).BeginInit();
         this.groupBox1.SuspendLayout();
         this.SuspendLayout();
         // 
         // _btOK
         // 
         this._btOK.DialogResult = System.Windows.Forms.DialogResult.OK;
         resources.ApplyResources(this._btOK, "_btOK");
         this._btOK.Name = "_btOK";
         this._btOK.Click += new System.EventHandler(this._btOK_Click);
         // 
         // _btCancel
         // 
         this._btCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
         resources.ApplyResources(this._btCancel, "_btCancel");
         this._btCancel.Name = "_btCancel";
         // 
         // label1
         // 
         this.label1.AutoEllipsis = true;
         resources.ApplyResources(this.label1, "label1");
         this.label1.Name = "label1";
         // 
         // label4
         // 
         resources.ApplyResources(this.label4, "label4");
         this.label4.Name = "label4";
         // 
         // label5
         // 
         resources.ApplyResources(this.label5, "label5");
         this.label5.Name = "label5";
         // 
         // _numSCT
         // 
         this._numSCT.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(130)))));
         resources.ApplyResources(this._numSCT, "_numSCT");
         this._numSCT.Maximum = new decimal(new int[] {
            65535,
            0,
            0,
            0});
         this._numSCT.Name = "_numSCT";
         this._numSCT.Value = new decimal(new int[] {
            1,
            0,
            0,
            0});
         this._numSCT.ValueChanged += new System.EventHandler(this._numSCT_ValueChanged);
         // 
         // _numSRVT
         // 
         this._numSRVT.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(130)))));
         resources.ApplyResources(this._numSRVT, "_numSRVT");
         this._numSRVT.Maximum = new decimal(new int[] {
            255,
            0,
            0,
            0});
         this._numSRVT.Name = "_numSRVT";
         this._numSRVT.Value = new decimal(new int[] {
            1,
            0,
            0,
            0});
         this._numSRVT.ValueChanged += new System.EventHandler(this._numSRVT_ValueChanged);
         // 
         // _numRefreshTime
         // 
         this._numRefreshTime.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(130)))));
         resources.ApplyResources(this._numRefreshTime, "_numRefreshTime");
         this._numRefreshTime.Maximum = new decimal(new int[] {
            65535,
            0,
            0,
            0});
         this._numRefreshTime.Name = "_numRefreshTime";
         this._numRefreshTime.Value = new decimal(new int[] {
            1,
            0,
            0,
            0});
         this._numRefreshTime.ValueChanged += new System.EventHandler(this._numRefreshTime_ValueChanged);
         // 
         // _errorProvider
         // 
         this._errorProvider.BlinkStyle = System.Windows.Forms.ErrorBlinkStyle.NeverBlink;
         this._errorProvider.ContainerControl = this;
         // 
         // label6
         // 
         this.label6.AutoEllipsis = true;
         resources.ApplyResources(this.label6, "label6");
         this.label6.Name = "label6";
         // 
         // _grCOBID
         // 
         this._grCOBID.Controls.Add(this._numCOBID2);
         this._grCOBID.Controls.Add(this.label2);
         this._grCOBID.Controls.Add(this.label1);
         this._grCOBID.Controls.Add(this._numRefreshTime);
         this._grCOBID.Controls.Add(this._numCOBID1);
         this._grCOBID.Controls.Add(this.label6);
         resources.ApplyResources(this._grCOBID, "_grCOBID");
         this._grCOBID.Name = "_grCOBID";
         this._grCOBID.TabStop = false;
         // 
         // _numCOBID2
         // 
         this._numCOBID2.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(130)))));
         this._numCOBID2.Hexadecimal = true;
         resources.ApplyResources(this._numCOBID2, "_numCOBID2");
         this._numCOBID2.Maximum = new decimal(new int[] {
            384,
            0,
            0,
            0});
         this._numCOBID2.Name = "_numCOBID2";
         this._numCOBID2.ReadOnly = true;
         this._numCOBID2.TabStop = false;
         // 
         // label2
         // 
         resources.ApplyResources(this.label2, "label2");
         this.label2.Name = "label2";
         // 
         // _numCOBID1
         // 
         this._numCOBID1.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(130)))));
         this._numCOBID1.Hexadecimal = true;
         resources.ApplyResources(this._numCOBID1, "_numCOBID1");
         this._numCOBID1.Maximum = new decimal(new int[] {
            383,
            0,
            0,
            0});
         this._numCOBID1.Name = "_numCOBID1";
         this._numCOBID1.Value = new decimal(new int[] {
            257,
            0,
            0,
            0});
         this._numCOBID1.ValueChanged += new System.EventHandler(this._numCobId1_ValueChanged);
         // 
         // groupBox1
         // 
         this.groupBox1.Controls.Add(this.label4);
         this.groupBox1.Controls.Add(this._numSCT);
         this.groupBox1.Controls.Add(this.label5);
         this.groupBox1.Controls.Add(this._numSRVT);
         resources.ApplyResources(this.groupBox1, "groupBox1");
         this.groupBox1.Name = "groupBox1";
         this.groupBox1.TabStop = false;
         // 
         // _toolTip
         // 
         this._toolTip.AutoPopDelay = 32766;
         this._toolTip.InitialDelay = 500;
         this._toolTip.IsBalloon = true;
         this._toolTip.ReshowDelay = 100;
         this._toolTip.ShowAlways = true;
         this._toolTip.ToolTipIcon = System.Windows.Forms.ToolTipIcon.Info;
         this._toolTip.ToolTipTitle = "Description";
         // 
         // SRDOPropertiesForm
         // 
         this.AcceptButton = this._btOK;
         resources.ApplyResources(this, "$this");
         this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
         this.CancelButton = this._btCancel;
         this.Controls.Add(this.groupBox1);
         this.Controls.Add(this._grCOBID);
         this.Controls.Add(this._btCancel);
         this.Controls.Add(this._btOK);
         this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
         this.MaximizeBox = false;
         this.MinimizeBox = false;
         this.Name = "SRDOPropertiesForm";
         this.ShowIcon = false;
         this.ShowInTaskbar = false;
         ((System.ComponentModel.ISupportInitialize)(this._numSCT)).EndInit();
         ((System.ComponentModel.ISupportInitialize)(this._numSRVT)).EndInit();
         ((System.ComponentModel.ISupportInitialize)(this._numRefreshTime)).EndInit();
         ((System.ComponentModel.ISupportInitialize)(this._errorProvider)).EndInit();
         this._grCOBID.ResumeLayout(false);
         this._grCOBID.PerformLayout();
         ((System.ComponentModel.ISupportInitialize)(this._numCOBID2)).EndInit();
         ((System.ComponentModel.ISupportInitialize)(this._numCOBID1)).EndInit();
         this.groupBox1.ResumeLayout(false);
         this.ResumeLayout(false);

      }

      #endregion
   }
}

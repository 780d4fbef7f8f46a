namespace PELTELOR.ElreVia.DeviceEditorCANbus.Safety
{
	partial class CRCEditorPage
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(CRCEditorPage));
            this._CRCView = new PELTELOR.ElreVia.Controls.Controls.TreeTableView();
            this._btFixAllCRCs = new System.Windows.Forms.Button();
            this._ErrorPanel = new System.Windows.Forms.Panel();
            this._pictureBox = new System.Windows.Forms.PictureBox();
            this._lblError = new System.Windows.Forms.Label();
            this._ErrorPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this._pictureBox)).BeginInit();
            this.SuspendLayout();
            // 
            // _CRCView
            // 
            this._CRCView.AllowColumnReorder = false;
            resources.ApplyResources(this._CRCView, "_CRCView");
            this._CRCView.AutoRestoreSelection = false;
            this._CRCView.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(130)))));
            this._CRCView.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this._CRCView.DoNotShrinkColumnsAutomatically = false;
            this._CRCView.ForceFocusOnClick = true;
            this._CRCView.GridLines = false;
            this._CRCView.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Clickable;
            this._CRCView.ImmediateEdit = true;
            this._CRCView.Indent = 20;
            this._CRCView.KeepColumnWidthsAdjusted = true;
            this._CRCView.Model = null;
            this._CRCView.MultiSelect = false;
            this._CRCView.Name = "_CRCView";
            this._CRCView.NoSearchStrings = true;
            this._CRCView.OnlyWhenFocused = false;
            this._CRCView.OpenEditOnDblClk = true;
            this._CRCView.ReadOnly = false;
            this._CRCView.Scrollable = true;
            this._CRCView.ShowLines = true;
            this._CRCView.ShowPlusMinus = true;
            this._CRCView.ShowRootLines = false;
            this._CRCView.ToggleOnDblClk = false;
            this._CRCView.AfterEditAccepted += new PELTELOR.ElreVia.Controls.Controls.TreeTableViewEditEventHandler(this._CRCView_AfterEditAccepted);
            // 
            // _btFixAllCRCs
            // 
            resources.ApplyResources(this._btFixAllCRCs, "_btFixAllCRCs");
            this._btFixAllCRCs.Name = "_btFixAllCRCs";
            this._btFixAllCRCs.UseVisualStyleBackColor = true;
            this._btFixAllCRCs.Click += new System.EventHandler(this._btFixAllCRCs_Click);
            // 
            // _ErrorPanel
            // 
            resources.ApplyResources(this._ErrorPanel, "_ErrorPanel");
            this._ErrorPanel.Controls.Add(this._pictureBox);
            this._ErrorPanel.Controls.Add(this._lblError);
            this._ErrorPanel.Name = "_ErrorPanel";
            // 
            // _pictureBox
            // 
            resources.ApplyResources(this._pictureBox, "_pictureBox");
            this._pictureBox.Name = "_pictureBox";
            this._pictureBox.TabStop = false;
            // 
            // _lblError
            // 
            resources.ApplyResources(this._lblError, "_lblError");
            this._lblError.Name = "_lblError";
            // 
            // CRCEditorPage
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
            this.Controls.Add(this._btFixAllCRCs);
            this.Controls.Add(this._ErrorPanel);
            this.Controls.Add(this._CRCView);
            resources.ApplyResources(this, "$this");
            this.Name = "CRCEditorPage";
            this._ErrorPanel.ResumeLayout(false);
            this._ErrorPanel.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this._pictureBox)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

		}

		#endregion
        private PELTELOR.ElreVia.Controls.Controls.TreeTableView _CRCView;
        private System.Windows.Forms.Button _btFixAllCRCs;
        private System.Windows.Forms.Panel _ErrorPanel;
        private System.Windows.Forms.PictureBox _pictureBox;
        private System.Windows.Forms.Label _lblError;

    }
}

namespace PELTELOR.ElreVia.DeviceEditorCANbus.Safety
{
    partial class SRDOMappingForm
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

        #region Vom Windows Form-Designer generierter Code

        /// <summary>
        /// Erforderliche Methode für die Designerunterstützung.
        /// Der Inhalt der Methode darf nicht mit dem Code-Editor geändert werden.
        /// </summary>
        private void InitializeComponent()
        {
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SRDOMappingForm));
			this._btOK = new System.Windows.Forms.Button();
			this._btCancel = new System.Windows.Forms.Button();
			this._MappingView = new PELTELOR.ElreVia.Controls.Controls.TreeTableView();
			this._lbText = new System.Windows.Forms.Label();
			this._ErrorPanel = new System.Windows.Forms.Panel();
			this._pictureBox = new System.Windows.Forms.PictureBox();
			this._lblError = new System.Windows.Forms.Label();
			this._ErrorPanel.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this._pictureBox)).BeginInit();
			this.SuspendLayout();
			// 
			// _btOK
			// 
			resources.ApplyResources(this._btOK, "_btOK");
			this._btOK.DialogResult = System.Windows.Forms.DialogResult.OK;
			this._btOK.Name = "_btOK";
			// 
			// _btCancel
			// 
			resources.ApplyResources(this._btCancel, "_btCancel");
			this._btCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this._btCancel.Name = "_btCancel";
			// 
			// _MappingView
			// 
			this._MappingView.AllowColumnReorder = false;
			resources.ApplyResources(this._MappingView, "_MappingView");
			this._MappingView.AutoRestoreSelection = false;
			this._MappingView.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(130)))));
			this._MappingView.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this._MappingView.DoNotShrinkColumnsAutomatically = false;
			this._MappingView.ForceFocusOnClick = false;
			this._MappingView.GridLines = true;
			this._MappingView.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
			this._MappingView.HideSelection = false;
			this._MappingView.ImmediateEdit = false;
			this._MappingView.Indent = 20;
			this._MappingView.KeepColumnWidthsAdjusted = true;
			this._MappingView.Model = null;
			this._MappingView.MultiSelect = false;
			this._MappingView.Name = "_MappingView";
			this._MappingView.NoSearchStrings = false;
			this._MappingView.OnlyWhenFocused = false;
			this._MappingView.OpenEditOnDblClk = true;
			this._MappingView.ReadOnly = false;
			this._MappingView.Scrollable = true;
			this._MappingView.ShowLines = false;
			this._MappingView.ShowPlusMinus = true;
			this._MappingView.ShowRootLines = false;
			this._MappingView.ToggleOnDblClk = false;
			this._MappingView.AfterEditAccepted += new PELTELOR.ElreVia.Controls.Controls.TreeTableViewEditEventHandler(this._MappingView_AfterEditAccepted);
			this._MappingView.BeforeCollapse += new PELTELOR.ElreVia.Controls.Controls.TreeTableViewCancelEventHandler(this._MappingView_BeforeCollapse);
			this._MappingView.KeyDown += new System.Windows.Forms.KeyEventHandler(this._MappingView_KeyDown);
			// 
			// _lbText
			// 
			resources.ApplyResources(this._lbText, "_lbText");
			this._lbText.Name = "_lbText";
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
			// SRDOMappingForm
			// 
			this.AcceptButton = this._btOK;
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.CancelButton = this._btCancel;
			this.Controls.Add(this._lbText);
			this.Controls.Add(this._MappingView);
			this.Controls.Add(this._btCancel);
			this.Controls.Add(this._btOK);
			this.Controls.Add(this._ErrorPanel);
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "SRDOMappingForm";
			this.ShowIcon = false;
			this.ShowInTaskbar = false;
			this._ErrorPanel.ResumeLayout(false);
			this._ErrorPanel.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this._pictureBox)).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.Button _btOK;
        private System.Windows.Forms.Button _btCancel;
		private PELTELOR.ElreVia.Controls.Controls.TreeTableView _MappingView;
        private System.Windows.Forms.Label _lbText;
        private System.Windows.Forms.Panel _ErrorPanel;
        private System.Windows.Forms.PictureBox _pictureBox;
        private System.Windows.Forms.Label _lblError;
    }
}

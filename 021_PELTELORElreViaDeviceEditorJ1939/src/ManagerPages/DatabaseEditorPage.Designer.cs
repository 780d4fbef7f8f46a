namespace PELTELOR.ElreVia.DeviceEditorJ1939.ManagerPages
{
    partial class DatabaseEditorPage
    {
        #region " Component Designer generated code "
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        private PELTELOR.ElreVia.Controls.Controls.ExpandableGroupBox _gbDatabase;
        private System.Windows.Forms.BindingSource _managerConfigBindingSource;
        private System.Windows.Forms.BindingSource databaseListBindingSource;
        private System.Windows.Forms.ToolStrip _toolStrip;
        private System.Windows.Forms.ToolStripButton _btInstall;
        private System.Windows.Forms.ToolStripButton _btUninstall; 

        /// <summary>
        /// Disposes the resources of this class.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
	            if (components != null) 
	            {
		            components.Dispose();
	            }
            }
            base.Dispose(disposing);
        }

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DatabaseEditorPage));
            this._managerConfigBindingSource = new System.Windows.Forms.BindingSource(this.components);
            this.databaseListBindingSource = new System.Windows.Forms.BindingSource(this.components);
            this._gbDatabase = new PELTELOR.ElreVia.Controls.Controls.ExpandableGroupBox();
            this._databaseListBox = new System.Windows.Forms.ListBox();
            this._toolStrip = new System.Windows.Forms.ToolStrip();
            this._btInstall = new System.Windows.Forms.ToolStripButton();
            this._btUninstall = new System.Windows.Forms.ToolStripButton();
            this._btSetAsDefault = new System.Windows.Forms.ToolStripButton();
            this._databaseView = new PELTELOR.ElreVia.Controls.Controls.TreeTableView();
            this._openFileDialog = new System.Windows.Forms.OpenFileDialog();
            ((System.ComponentModel.ISupportInitialize)(this._managerConfigBindingSource)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.databaseListBindingSource)).BeginInit();
            this._gbDatabase.SuspendLayout();
            this._toolStrip.SuspendLayout();
            this.SuspendLayout();
            // 
            // _managerConfigBindingSource
            // 
            this._managerConfigBindingSource.DataSource = typeof(PELTELOR.ElreVia.DeviceEditorJ1939.ManagerConfigModel);
            // 
            // databaseListBindingSource
            // 
            this.databaseListBindingSource.AllowNew = true;
            this.databaseListBindingSource.DataSource = this._managerConfigBindingSource;
            this.databaseListBindingSource.DataMember = "DatabaseList";
            // 
            // _gbDatabase
            // 
            resources.ApplyResources(this._gbDatabase, "_gbDatabase");
            this._gbDatabase.BackColor = System.Drawing.Color.Transparent;
            this._gbDatabase.Controls.Add(this._databaseListBox);
            this._gbDatabase.Controls.Add(this._toolStrip);
            this._gbDatabase.ExpandedHeight = 480;
            this._gbDatabase.HeaderTooltip = null;
            this._gbDatabase.Name = "_gbDatabase";
            // 
            // _databaseListBox
            // 
            this._databaseListBox.DataSource = this.databaseListBindingSource;
            this._databaseListBox.DisplayMember = "DisplayName";
            resources.ApplyResources(this._databaseListBox, "_databaseListBox");
            this._databaseListBox.FormattingEnabled = true;
            this._databaseListBox.Name = "_databaseListBox";
            this._databaseListBox.SelectionMode = System.Windows.Forms.SelectionMode.MultiExtended;
            this._databaseListBox.SelectedIndexChanged += new System.EventHandler(this._databaseListBox_SelectedIndexChanged);
            this._databaseListBox.DoubleClick += new System.EventHandler(this._databaseListBox_DoubleClick);
            // 
            // _toolStrip
            // 
            this._toolStrip.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
            this._toolStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this._btInstall,
            this._btUninstall,
            this._btSetAsDefault});
            resources.ApplyResources(this._toolStrip, "_toolStrip");
            this._toolStrip.Name = "_toolStrip";
            this._toolStrip.RenderMode = System.Windows.Forms.ToolStripRenderMode.Professional;
            this._toolStrip.TabStop = true;
            // 
            // _btInstall
            // 
            this._btInstall.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            resources.ApplyResources(this._btInstall, "_btInstall");
            this._btInstall.Name = "_btInstall";
            this._btInstall.Click += new System.EventHandler(this.OnInstallClick);
            // 
            // _btUninstall
            // 
            this._btUninstall.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            resources.ApplyResources(this._btUninstall, "_btUninstall");
            this._btUninstall.Name = "_btUninstall";
            this._btUninstall.Click += new System.EventHandler(this.OnUninstallClick);
            // 
            // _btSetAsDefault
            // 
            this._btSetAsDefault.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            resources.ApplyResources(this._btSetAsDefault, "_btSetAsDefault");
            this._btSetAsDefault.Name = "_btSetAsDefault";
            this._btSetAsDefault.Click += new System.EventHandler(this.SetAsDefaultClick);
            // 
            // _databaseView
            // 
            this._databaseView.AllowColumnReorder = false;
            resources.ApplyResources(this._databaseView, "_databaseView");
            this._databaseView.AutoRestoreSelection = true;
            this._databaseView.BackColor = System.Drawing.SystemColors.Window;
            this._databaseView.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this._databaseView.DoNotShrinkColumnsAutomatically = true;
            this._databaseView.ForceFocusOnClick = false;
            this._databaseView.GridLines = false;
            this._databaseView.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
            this._databaseView.ImmediateEdit = true;
            this._databaseView.Indent = 20;
            this._databaseView.KeepColumnWidthsAdjusted = true;
            this._databaseView.Model = null;
            this._databaseView.MultiSelect = true;
            this._databaseView.Name = "_databaseView";
            this._databaseView.NoSearchStrings = false;
            this._databaseView.OnlyWhenFocused = false;
            this._databaseView.OpenEditOnDblClk = false;
            this._databaseView.ReadOnly = false;
            this._databaseView.Scrollable = true;
            this._databaseView.ShowLines = false;
            this._databaseView.ShowPlusMinus = true;
            this._databaseView.ShowRootLines = true;
            this._databaseView.ToggleOnDblClk = false;
            // 
            // _openFileDialog
            // 
            resources.ApplyResources(this._openFileDialog, "_openFileDialog");
            this._openFileDialog.Multiselect = true;
            // 
            // DatabaseEditorPage
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
            resources.ApplyResources(this, "$this");
            this.Controls.Add(this._gbDatabase);
            this.Name = "DatabaseEditorPage";
            ((System.ComponentModel.ISupportInitialize)(this._managerConfigBindingSource)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.databaseListBindingSource)).EndInit();
            this._gbDatabase.ResumeLayout(false);
            this._gbDatabase.PerformLayout();
            this._toolStrip.ResumeLayout(false);
            this._toolStrip.PerformLayout();
            this.ResumeLayout(false);

        }
        #endregion

        private PELTELOR.ElreVia.Controls.Controls.TreeTableView _databaseView;
        private System.Windows.Forms.OpenFileDialog _openFileDialog;
        private System.Windows.Forms.ListBox _databaseListBox;
        private System.Windows.Forms.ToolStripButton _btSetAsDefault;
    }
}

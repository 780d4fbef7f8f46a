namespace PELTELOR.ElreVia.Redundancy
{
    partial class SelectNetworkAdapterDialog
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

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SelectNetworkAdapterDialog));
            this._cancelButton = new System.Windows.Forms.Button();
            this._okButton = new System.Windows.Forms.Button();
            this._adapterTree = new PELTELOR.ElreVia.Controls.Controls.TreeTableView();
            this.SuspendLayout();
            // 
            // _cancelButton
            // 
            resources.ApplyResources(this._cancelButton, "_cancelButton");
            this._cancelButton.DialogResult = System.Windows.Forms.DialogResult.Abort;
            this._cancelButton.Name = "_cancelButton";
            this._cancelButton.Click += new System.EventHandler(this.OnCancelButtonClick);
            // 
            // _okButton
            // 
            resources.ApplyResources(this._okButton, "_okButton");
            this._okButton.DialogResult = System.Windows.Forms.DialogResult.OK;
            this._okButton.Name = "_okButton";
            // 
            // _adapterTree
            // 
            this._adapterTree.AllowColumnReorder = false;
            resources.ApplyResources(this._adapterTree, "_adapterTree");
            this._adapterTree.AutoRestoreSelection = false;
            this._adapterTree.BackColor = System.Drawing.SystemColors.Window;
            this._adapterTree.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this._adapterTree.DoNotShrinkColumnsAutomatically = false;
            this._adapterTree.ForceFocusOnClick = false;
            this._adapterTree.GridLines = false;
            this._adapterTree.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Clickable;
            this._adapterTree.ImmediateEdit = false;
            this._adapterTree.Indent = 20;
            this._adapterTree.KeepColumnWidthsAdjusted = false;
            this._adapterTree.Model = null;
            this._adapterTree.MultiSelect = true;
            this._adapterTree.Name = "_adapterTree";
            this._adapterTree.NoSearchStrings = false;
            this._adapterTree.OpenEditOnDblClk = false;
            this._adapterTree.ReadOnly = false;
            this._adapterTree.Scrollable = true;
            this._adapterTree.ShowLines = true;
            this._adapterTree.ShowPlusMinus = true;
            this._adapterTree.ShowRootLines = true;
            this._adapterTree.ToggleOnDblClk = false;
            this._adapterTree.SelectionChanged += new System.EventHandler(this.OnAdapterTreeSelectionChanged);
            this._adapterTree.DoubleClick += new System.EventHandler(this.OnAdapterTreeDoubleClick);
            // 
            // SelectNetworkAdapterDialog
            // 
            this.AcceptButton = this._okButton;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this._cancelButton;
            this.ControlBox = false;
            this.Controls.Add(this._adapterTree);
            this.Controls.Add(this._okButton);
            this.Controls.Add(this._cancelButton);
            this.Name = "SelectNetworkAdapterDialog";
            this.ResumeLayout(false);
        }

        #endregion

        private System.Windows.Forms.Button _cancelButton;
        private System.Windows.Forms.Button _okButton;
        private PELTELOR.ElreVia.Controls.Controls.TreeTableView _adapterTree;
    }
}

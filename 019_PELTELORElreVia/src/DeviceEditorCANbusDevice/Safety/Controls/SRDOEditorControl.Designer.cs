namespace PELTELOR.ElreVia.DeviceEditorCANbusDevice.Safety.Controls
{
    partial class SRDOEditorControl
    {
        private System.ComponentModel.IContainer components;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SRDOEditorControl));
            this._toolStrip = new System.Windows.Forms.ToolStrip();
            this._btAddSRDO = new System.Windows.Forms.ToolStripButton();
            this._btAddMapping = new System.Windows.Forms.ToolStripButton();
            this._btEdit = new System.Windows.Forms.ToolStripButton();
            this._btDelete = new System.Windows.Forms.ToolStripButton();
            this._btMoveUp = new System.Windows.Forms.ToolStripButton();
            this._btMoveDown = new System.Windows.Forms.ToolStripButton();
            this._contextMenuStrip = new System.Windows.Forms.ContextMenuStrip(this.components);
            this._editToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this._deleteToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this._MoveSeperator = new System.Windows.Forms.ToolStripSeparator();
            this._moveUpToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this._moveDownToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this._AddSeperator = new System.Windows.Forms.ToolStripSeparator();
            this._addSRDOToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this._addMappingToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this._SRDOView = new PELTELOR.ElreVia.CANopenCommon.Controls.MultiCheckedListView();
            this.columnName = new System.Windows.Forms.ColumnHeader();
            this.columnObject = new System.Windows.Forms.ColumnHeader();
            this.columnInverseObject = new System.Windows.Forms.ColumnHeader();
            this.columnBitLength = new System.Windows.Forms.ColumnHeader();
            this._toolStrip.SuspendLayout();
            this._contextMenuStrip.SuspendLayout();
            this.SuspendLayout();
            // 
            // _toolStrip
            // 
            this._toolStrip.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
            this._toolStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this._btAddSRDO,
            this._btAddMapping,
            this._btEdit,
            this._btDelete,
            this._btMoveUp,
            this._btMoveDown});
            resources.ApplyResources(this._toolStrip, "_toolStrip");
            this._toolStrip.Name = "_toolStrip";
            this._toolStrip.TabStop = true;
            // 
            // _btAddSRDO
            // 
            resources.ApplyResources(this._btAddSRDO, "_btAddSRDO");
            this._btAddSRDO.Name = "_btAddSRDO";
            this._btAddSRDO.Click += new System.EventHandler(this._btAddSRDO_Click);
            // 
            // _btAddMapping
            // 
            resources.ApplyResources(this._btAddMapping, "_btAddMapping");
            this._btAddMapping.Name = "_btAddMapping";
            this._btAddMapping.Click += new System.EventHandler(this._btAddMapping_Click);
            // 
            // _btEdit
            // 
            this._btEdit.Image = Icons.Edit;
            resources.ApplyResources(this._btEdit, "_btEdit");
            this._btEdit.Name = "_btEdit";
            this._btEdit.Click += new System.EventHandler(this._btEdit_Click);
            // 
            // _btDelete
            // 
            resources.ApplyResources(this._btDelete, "_btDelete");
            this._btDelete.Name = "_btDelete";
            this._btDelete.Click += new System.EventHandler(this._btDelete_Click);
            // 
            // _btMoveUp
            // 
            this._btMoveUp.Image = Icons.Up;
            resources.ApplyResources(this._btMoveUp, "_btMoveUp");
            this._btMoveUp.Name = "_btMoveUp";
            this._btMoveUp.Click += new System.EventHandler(this._btMoveUp_Click);
            // 
            // _btMoveDown
            // 
            this._btMoveDown.Image = Icons.Down;
            resources.ApplyResources(this._btMoveDown, "_btMoveDown");
            this._btMoveDown.Name = "_btMoveDown";
            this._btMoveDown.Click += new System.EventHandler(this._btMoveDown_Click);
            // 
            // _contextMenuStrip
            // 
            this._contextMenuStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this._editToolStripMenuItem,
            this._deleteToolStripMenuItem,
            this._MoveSeperator,
            this._moveUpToolStripMenuItem,
            this._moveDownToolStripMenuItem,
            this._AddSeperator,
            this._addSRDOToolStripMenuItem,
            this._addMappingToolStripMenuItem});
            this._contextMenuStrip.Name = "contextMenuStrip1";
            resources.ApplyResources(this._contextMenuStrip, "_contextMenuStrip");
            // 
            // _editToolStripMenuItem
            // 
            this._editToolStripMenuItem.Image = Icons.Edit;
            this._editToolStripMenuItem.Name = "_editToolStripMenuItem";
            resources.ApplyResources(this._editToolStripMenuItem, "_editToolStripMenuItem");
            this._editToolStripMenuItem.Click += new System.EventHandler(this._editToolStripMenuItem_Click);
            // 
            // _deleteToolStripMenuItem
            // 
            this._deleteToolStripMenuItem.Image = Icons.Delete;
            this._deleteToolStripMenuItem.Name = "_deleteToolStripMenuItem";
            resources.ApplyResources(this._deleteToolStripMenuItem, "_deleteToolStripMenuItem");
            this._deleteToolStripMenuItem.Click += new System.EventHandler(this._deleteToolStripMenuItem_Click);
            // 
            // _MoveSeperator
            // 
            this._MoveSeperator.Name = "_MoveSeperator";
            resources.ApplyResources(this._MoveSeperator, "_MoveSeperator");
            // 
            // _moveUpToolStripMenuItem
            // 
            this._moveUpToolStripMenuItem.Image = Icons.Up;
            this._moveUpToolStripMenuItem.Name = "_moveUpToolStripMenuItem";
            resources.ApplyResources(this._moveUpToolStripMenuItem, "_moveUpToolStripMenuItem");
            this._moveUpToolStripMenuItem.Click += new System.EventHandler(this._moveUpToolStripMenuItem_Click);
            // 
            // _moveDownToolStripMenuItem
            // 
            this._moveDownToolStripMenuItem.Image = Icons.Down;
            this._moveDownToolStripMenuItem.Name = "_moveDownToolStripMenuItem";
            resources.ApplyResources(this._moveDownToolStripMenuItem, "_moveDownToolStripMenuItem");
            this._moveDownToolStripMenuItem.Click += new System.EventHandler(this._moveDownToolStripMenuItem_Click);
            // 
            // _AddSeperator
            // 
            this._AddSeperator.Name = "_AddSeperator";
            resources.ApplyResources(this._AddSeperator, "_AddSeperator");
            // 
            // _addSRDOToolStripMenuItem
            // 
            this._addSRDOToolStripMenuItem.Image = Icons.Add;
            this._addSRDOToolStripMenuItem.Name = "_addSRDOToolStripMenuItem";
            resources.ApplyResources(this._addSRDOToolStripMenuItem, "_addSRDOToolStripMenuItem");
            this._addSRDOToolStripMenuItem.Click += new System.EventHandler(this._addSRDOToolStripMenuItem_Click);
            // 
            // _addMappingToolStripMenuItem
            // 
            this._addMappingToolStripMenuItem.Image = Icons.Add;
            this._addMappingToolStripMenuItem.Name = "_addMappingToolStripMenuItem";
            resources.ApplyResources(this._addMappingToolStripMenuItem, "_addMappingToolStripMenuItem");
            this._addMappingToolStripMenuItem.Click += new System.EventHandler(this._addMappingToolStripMenuItem_Click);
            // 
            // _SRDOView
            // 
            resources.ApplyResources(this._SRDOView, "_SRDOView");
            this._SRDOView.BackColor = System.Drawing.Color.FromArgb(255, 255, 130);
            this._SRDOView.CheckOnClick = true;
            this._SRDOView.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.columnName,
            this.columnObject,
            this.columnInverseObject,
            this.columnBitLength});
            this._SRDOView.ContextMenuStrip = this._contextMenuStrip;
            this._SRDOView.FullRowSelect = true;
            this._SRDOView.GridLines = true;
            this._SRDOView.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
            this._SRDOView.HideSelection = false;
            this._SRDOView.Name = "_SRDOView";
            this._SRDOView.OwnerDraw = true;
            this._SRDOView.ReadOnly = false;
            this._SRDOView.ShowItemToolTips = true;
            this._SRDOView.UseCompatibleStateImageBehavior = false;
            this._SRDOView.View = System.Windows.Forms.View.Details;
            this._SRDOView.ItemCheck += new System.Windows.Forms.ItemCheckEventHandler(this._SRDOView_ItemCheck);
            this._SRDOView.SelectedIndexChanged += new System.EventHandler(this._SRDOView_SelectedIndexChanged);
            this._SRDOView.DoubleClick += new System.EventHandler(this._SRDOView_DoubleClick);
            this._SRDOView.KeyDown += new System.Windows.Forms.KeyEventHandler(this._SRDOView_KeyDown);
            this._SRDOView.Leave += new System.EventHandler(this._SRDOView_Leave);
            // 
            // columnName
            // 
            resources.ApplyResources(this.columnName, "columnName");
            // 
            // columnObject
            // 
            resources.ApplyResources(this.columnObject, "columnObject");
            // 
            // columnInverseObject
            // 
            resources.ApplyResources(this.columnInverseObject, "columnInverseObject");
            // 
            // columnBitLength
            // 
            resources.ApplyResources(this.columnBitLength, "columnBitLength");
            // 
            // SRDOEditorControl
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
            this.Controls.Add(this._SRDOView);
            this.Controls.Add(this._toolStrip);
            resources.ApplyResources(this, "$this");
            this.Name = "SRDOEditorControl";
            this.Load += new System.EventHandler(this.SRDOEditorControl_Load);
            this._toolStrip.ResumeLayout(false);
            this._toolStrip.PerformLayout();
            this._contextMenuStrip.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private System.Windows.Forms.ToolStrip _toolStrip;
        private System.Windows.Forms.ToolStripButton _btAddSRDO;
        private System.Windows.Forms.ToolStripButton _btAddMapping;
        private System.Windows.Forms.ToolStripButton _btEdit;
        private System.Windows.Forms.ToolStripButton _btDelete;
        private PELTELOR.ElreVia.CANopenCommon.Controls.MultiCheckedListView _SRDOView;
        private System.Windows.Forms.ColumnHeader columnName;
        private System.Windows.Forms.ColumnHeader columnInverseObject;
        private System.Windows.Forms.ColumnHeader columnBitLength;
        private System.Windows.Forms.ColumnHeader columnObject;
        private System.Windows.Forms.ToolStripButton _btMoveUp;
        private System.Windows.Forms.ToolStripButton _btMoveDown;
        private System.Windows.Forms.ContextMenuStrip _contextMenuStrip;
        private System.Windows.Forms.ToolStripMenuItem _addSRDOToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem _addMappingToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem _editToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem _deleteToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem _moveUpToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem _moveDownToolStripMenuItem;
        private System.Windows.Forms.ToolStripSeparator _MoveSeperator;
        private System.Windows.Forms.ToolStripSeparator _AddSeperator;
    }
}

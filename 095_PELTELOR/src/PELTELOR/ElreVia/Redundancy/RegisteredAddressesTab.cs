/*
 * Shows a redundancy object's address areas in a two-column tree table and lets the user add, edit
 * and delete them through RegisterAddressesDialog. Each change is written first to the redundancy
 * object taken from the editor frame and then mirrored into RegisteredAddressesTreeTableModel,
 * which lists default areas as non-modifiable rows and ordinary areas as modifiable ones. Reads
 * fetch the object with GetRedundancyObject() or GetRedundancyObject(false), while each write
 * fetches it with true. The tab subscribes to DefaultRedundantAreasChanged in OnLoad, unsubscribes
 * in OnHandleDestroyed, and rebuilds the whole list when the event fires.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using PELTELOR.ElreVia.Controls.Collections;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Controls.Utilities;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Application;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.Core.Project;
using PELTELOR.ElreVia.Core.Unit;
using PELTELOR.ElreVia.Redundancy.Properties;
using PELTELOR.ElreVia.Core.Session;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.UndoManager;

namespace PELTELOR.ElreVia.Redundancy
{
    /// <summary>
    /// Creates a tab representing the redundancy areas.
    /// </summary>
    public class RegisteredAddressesTab : UserControl
    {
        /// <summary>
        /// The redundancy editor frame.
        /// </summary>
        private IRedundancyEditorFrame _editorFrame;
        
        /// <summary>
        /// The TreeTable-model for all redundancy areas.
        /// </summary>
        private RegisteredAddressesTreeTableModel _areasModel;

        /// <summary>
        /// Required designer variable.
        /// </summary>
        private IContainer components = null;
        /// <summary>
        /// Designer-created controls; InitializeComponent wires each button's Click and the view's
        /// SelectionChanged and DoubleClick to the handlers below.
        /// </summary>
        private TreeTableView _areasView;
        private Button _deleteAreaButton;
        private Button _editAreaButton;
        private Button _addAreaButton;
        private Button _deleteDefaultButton;
        private Button _addDefaultButton;
        private Button _deleteAllButton;

        /// <summary>
        /// Creates an instance of a RegisteredAddressesTab.
        /// </summary>
        /// <param name="editorFrame">The frame for the redundancy editor.</param>
        public RegisteredAddressesTab(IRedundancyEditorFrame editorFrame)
        {
            // Must run before the model is built, because the model is constructed with _areasView
            // and later uses it to map view nodes back to model nodes.
            InitializeComponent();

            _editorFrame = editorFrame;
            // The model starts with no rows; rows appear only when Reload runs, either through
            // this tab's Reload or the DefaultRedundantAreasChanged handler.
            _areasModel = new RegisteredAddressesTreeTableModel(_editorFrame, _areasView);
            _areasView.Model = _areasModel;
            
            // These three default-area buttons are hidden unconditionally, and nothing in this
            // class shows them again.
            _addDefaultButton.Hide();
            _deleteDefaultButton.Hide();
            _deleteAllButton.Hide();

            // if PLC is running => only display the registered areas and make them readonly
            if (editorFrame.GetRedundancyObject(false).LocatedReadonly)
            {
                _addAreaButton.Hide();
                _editAreaButton.Hide();
                _deleteAreaButton.Hide();
            }
            else
            {
                // Edit and Delete stay disabled until OnSelectionChanged sees a selected row whose
                // area Id is not -1.
                _editAreaButton.Enabled = false;
                _deleteAreaButton.Enabled = false;
            }
        }

        /// <summary>
        /// Ensures the columns will always be resized with the size of the control.
        /// </summary>
        /// <param name="e">Some event args.</param>
        protected override void OnSizeChanged(EventArgs e)
        {
            base.OnSizeChanged(e);
            // Splits the view width minus 5 pixels evenly with integer division; for example a
            // 405-pixel view with the two columns Start and Size gives each column 200 pixels.
            for (int n = 0; n < _areasView.Columns.Count; n++)
                _areasView.Columns[n].Width = (_areasView.Width - 5) / _areasView.Columns.Count;
        }

        /// <summary>
        /// Gets the DefaultRedundantAreasChanged-Event within the IRedundancyEditorFrame.
        /// </summary>
        /// <param name="e">Some event args.</param>
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            IRedundancyObject redObj = _editorFrame.GetRedundancyObject();
            // If the frame has no redundancy object at load time, no handler is attached and
            // default-area changes will not reload the list.
            if (redObj != null)
                redObj.DefaultRedundantAreasChanged += new DefaultRedundantAreasChangedEventHandler(OnDefaultRedundantAreasChanged);
        }

        /// <summary>
        /// Disconnectst the event handler.
        /// </summary>
        /// <param name="e">Some event args.</param>
        protected override void OnHandleDestroyed(EventArgs e)
        {
            // Removal is wrapped in a catch so that a failure to reach the redundancy object
            // during teardown is only logged and base.OnHandleDestroyed still runs.
            try
            {
                IRedundancyObject redObj = _editorFrame.GetRedundancyObject();
                if (redObj != null)
                    redObj.DefaultRedundantAreasChanged -= new DefaultRedundantAreasChangedEventHandler(OnDefaultRedundantAreasChanged);
            }
            catch (Exception ex)
            {
                Debug.WriteStackTrace(ex);
            }

            base.OnHandleDestroyed(e);
        }

        /// <summary>
        /// Processes shortcuts.
        /// </summary>
        /// <param name="keyData">The pressed keys.</param>
        /// <returns></returns>
        protected override bool ProcessDialogKey(Keys keyData)
        {
            // Acts only while the view has an active control and a selection; afterwards the key
            // is always handed to the base, so handling Delete here does not consume it.
            if (_areasView.ActiveControl != null && _areasView.SelectedNodes.Count > 0)
            {
                TreeTableViewNode node;
                RegisteredAddressesTreeTableNode taNode;

                switch (keyData)
                {
                    // delete the selected redundancy area
                    case Keys.Back:
                    // Back, Delete and Clear all trigger the same deletion of the first selected
                    // row.
                    case Keys.Delete:
                    case Keys.Clear:
                        node = _areasView.SelectedNodes[0];
                        taNode = _areasView.GetModelNode(node) as RegisteredAddressesTreeTableNode;
                        // Deletion needs a modifiable row, an area Id other than -1, a writable
                        // object and a Yes answer; the conditions short-circuit, so the prompt
                        // appears only when the other checks have passed.
                        if (taNode.Modifyable && taNode.Area.Id != -1 && !_editorFrame.GetRedundancyObject(false).LocatedReadonly &&
                            APEnvironment.MessageService.Prompt(Resources.PromptDeleteArea, 
                            PromptChoice.YesNo, PromptResult.Yes, "PromptDeleteArea") == PromptResult.Yes)
                        {
                            // The area is unregistered from the object first, then the matching
                            // row is removed from the model by its Id.
                            _editorFrame.GetRedundancyObject(true).UnregisterRedundantArea(taNode.Area.Id);
                            _areasModel.RemoveItem(taNode.Area);
                        }
                        break;
                }
            }

            return base.ProcessDialogKey(keyData);
        }

        /// <summary>
        /// Accesses the redundancy editor frame.
        /// </summary>
        internal IRedundancyEditorFrame EditorFrame
        {
            get { return _editorFrame; }
        }

        /// <summary>
        /// Reloads all redundancy areas in the model.
        /// </summary>
        internal void Reload()
        {
            // Discards all rows and rebuilds them from the redundancy object, default areas first.
            _areasModel.Reload();
        }

        /// <summary>
        /// Reloads the model when the DefaultRedudantAreas have been changed.
        /// </summary>
        /// <param name="sender">The sender of the event.</param>
        /// <param name="e">Some event args.</param>
        private void OnDefaultRedundantAreasChanged(object sender, EventArgs e)
        {
            _areasModel.Reload();
        }

        /// <summary>
        /// Adds a new area.
        /// </summary>
        /// <param name="sender">The sender of the event.</param>
        /// <param name="e">Some event args.</param>
        private void OnAddButtonClick(object sender, EventArgs e)
        {
            IRedundancyObject redObj = _editorFrame.GetRedundancyObject();
            Guid guidRedObject = redObj.MetaObject.ParentObjectGuid;

            // The dialog opens without an initial range, and nothing is written unless it closes
            // with OK.
            RegisterAddressesDialog dlg = new RegisterAddressesDialog();
            dlg.Text = Resources.DialogNameRegisterAddressRange;
            if (dlg.ShowDialog(APEnvironment.FrameForm) == DialogResult.OK)
            {
                // RegisterRedundantArea returns the new area's Id, which is used to read back the
                // stored area and add it as a modifiable row (true).
                IRedundancyObject redObj2 = _editorFrame.GetRedundancyObject(true);
                long Id = redObj2.RegisterRedundantArea(dlg.StartAddress, dlg.AreaSize);
                IRedundantArea area = redObj2.GetRedundantArea(Id);
                _areasModel.AddItem(area, true);
            }
        }

        /// <summary>
        /// Edits the selected area.
        /// </summary>
        /// <param name="sender">The sender of the event.</param>
        /// <param name="e">Some event args.</param>
        private void OnEditButtonClick(object sender, EventArgs e)
        {
            if (_areasView.SelectedNodes.Count > 0)
            {
                IRedundancyObject redObj = _editorFrame.GetRedundancyObject();
                Guid guidRedObject = redObj.MetaObject.ParentObjectGuid;
                RegisteredAddressesTreeTableNode taNode = _areasView.GetModelNode(_areasView.SelectedNodes[0]) as RegisteredAddressesTreeTableNode;
                // The dialog is prefilled with the stored Start and Size of the selected area,
                // looked up by its Id.
                IRedundantArea existingArea = redObj.GetRedundantArea(taNode.Area.Id);
                RegisterAddressesDialog dlg = new RegisterAddressesDialog(existingArea.Start, existingArea.Size);
                dlg.Text = Properties.Resources.DialogNameEditAddressRange;
                if (dlg.ShowDialog(APEnvironment.FrameForm) == DialogResult.OK)
                {
                    // After OK the area is looked up again through GetRedundancyObject(true) and
                    // changed in place; the row is then refreshed by passing the selected node's
                    // position among the view's top-level nodes to ModifyItem, which raises a
                    // change event for it.
                    existingArea = _editorFrame.GetRedundancyObject(true).GetRedundantArea(taNode.Area.Id);
                    existingArea.Start = dlg.StartAddress;
                    existingArea.Size = dlg.AreaSize;
                    _areasModel.ModifyItem(_areasView.Nodes.IndexOf(_areasView.SelectedNodes[0]));
                }
            }
        }

        /// <summary>
        /// Deletes the selected area.
        /// </summary>
        /// <param name="sender">The sender of the event.</param>
        /// <param name="e">Some event args.</param>
        private void OnDeleteButtonClick(object sender, EventArgs e)
        {
            // Unlike the key path, this removes every selected row without a prompt and without
            // checking Modifyable; the button is enabled only when the first selected area's Id is
            // not -1.
            if (_areasView.SelectedNodes.Count > 0)
            {
                IRedundancyObject redObj = _editorFrame.GetRedundancyObject(true);
                if (redObj != null)
                {
                    foreach (TreeTableViewNode node in _areasView.SelectedNodes)
                    {
                        RegisteredAddressesTreeTableNode taNode = _areasView.GetModelNode(node) as RegisteredAddressesTreeTableNode;
                        redObj.UnregisterRedundantArea(taNode.Area.Id);
                        _areasModel.RemoveItem(taNode.Area);
                    }
                }
            }
        }

        /// <summary>
        /// Sets the visibility of the Edit- and Delete button.
        /// </summary>
        /// <param name="sender">The sender of the event.</param>
        /// <param name="e">Some event args.</param>
        private void OnSelectionChanged(object sender, EventArgs e)
        {
            // Both buttons are enabled only when the first selected row's area Id is not -1; for
            // example an area with Id 3 enables them and one with Id -1 disables them. Modifyable
            // is not checked here.
            bool bEnabled = false;
            if (_areasView.SelectedNodes.Count > 0)
            {
                TreeTableViewNode node = _areasView.SelectedNodes[0];
                RegisteredAddressesTreeTableNode taNode = _areasView.GetModelNode(node) as RegisteredAddressesTreeTableNode;
                bEnabled = taNode.Area.Id != -1;
            }
            _editAreaButton.Enabled = _areasView.SelectedNodes.Count > 0 && bEnabled;
            _deleteAreaButton.Enabled = _areasView.SelectedNodes.Count > 0 && bEnabled;
        }

        /// <summary>
        /// Opens the edit dialog for the selected item when double clicked on an item.
        /// </summary>
        /// <param name="sender">The sender of the event.</param>
        /// <param name="e">Some event args.</param>
        private void OnDoubleClick(object sender, EventArgs e)
        {
            if (_areasView.SelectedNodes.Count > 0)
            {
                TreeTableViewNode node = _areasView.SelectedNodes[0];
                RegisteredAddressesTreeTableNode taNode = _areasView.GetModelNode(node) as RegisteredAddressesTreeTableNode;
                // Opens the editor only for a modifiable row while the object is writable; the
                // area Id is not checked on this path.
                if (taNode.Modifyable && !_editorFrame.GetRedundancyObject(false).LocatedReadonly)
                {
                    OnEditButtonClick(sender, e);
                }
            }
        }

        /// <summary>
        /// Deletes the selected default area.
        /// </summary>
        /// <param name="sender">The sender of the event.</param>
        /// <param name="e">Some event args.</param>
        private void OnDeleteDefaultButtonClick(object sender, EventArgs e)
        {
            if (_areasView.SelectedNodes.Count > 0)
            {
                TreeTableViewNode node = _areasView.SelectedNodes[0];
                RegisteredAddressesTreeTableNode taNode = _areasView.GetModelNode(node) as RegisteredAddressesTreeTableNode;
                // Acts only on a non-modifiable row, that is a default area, and removes it with
                // UnregisterDefaultRedundantArea; only the first selected row is handled.
                if (!taNode.Modifyable)
                {
                    IRedundancyObject redObj = _editorFrame.GetRedundancyObject(true);
                    if (redObj != null)
                    {
                        redObj.UnregisterDefaultRedundantArea(taNode.Area.Id);
                        _areasModel.RemoveItem(taNode.Area);
                    }
                }
            }
        }

        /// <summary>
        /// Adds a new default area.
        /// </summary>
        /// <param name="sender">The sender of the event.</param>
        /// <param name="e">Some event args.</param>
        private void OnAddDefaultButtonClick(object sender, EventArgs e)
        {
            IRedundancyObject redObj = _editorFrame.GetRedundancyObject();
            Guid guidRedObject = redObj.MetaObject.ParentObjectGuid;

            RegisterAddressesDialog dlg = new RegisterAddressesDialog();
            dlg.Text = Resources.DialogNameRegisterAddressRange;
            if (dlg.ShowDialog(APEnvironment.FrameForm) == DialogResult.OK)
            {
                // Mirrors OnAddButtonClick but registers a default area and adds its row as
                // non-modifiable (false).
                IRedundancyObject redObj2 = _editorFrame.GetRedundancyObject(true);
                long Id = redObj2.RegisterDefaultRedundantArea(dlg.StartAddress, dlg.AreaSize);
                IRedundantArea area = redObj2.GetDefaultRedundantArea(Id);
                _areasModel.AddItem(area, false);
            }
        }

        /// <summary>
        /// Deletes all default areas.
        /// </summary>
        /// <param name="sender">The sender of the event.</param>
        /// <param name="e">Some event args.</param>
        private void OnDeleteAllButtonClick(object sender, EventArgs e)
        {
            IRedundancyObject redObj = _editorFrame.GetRedundancyObject(true);
            // All default areas are removed at once, so the list is rebuilt from the object
            // instead of removing rows one by one.
            redObj.UnregisterAllDefaultRedundantAreas();
            _areasModel.Reload();
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
                components.Dispose();
            base.Dispose(disposing);
        }

        /// <summary>
        /// Required method for Designer support.
        /// </summary>
        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(RegisteredAddressesTab));
            this._areasView = new TreeTableView();
            this._deleteAreaButton = new Button();
            this._editAreaButton = new Button();
            this._addAreaButton = new Button();
            this._deleteDefaultButton = new Button();
            this._addDefaultButton = new Button();
            this._deleteAllButton = new Button();
            this.SuspendLayout();
            // 
            // _areasView
            // 
            this._areasView.AllowColumnReorder = false;
            resources.ApplyResources(this._areasView, "_areasView");
            this._areasView.AutoRestoreSelection = false;
            this._areasView.BackColor = SystemColors.Window;
            this._areasView.BorderStyle = BorderStyle.Fixed3D;
            this._areasView.DoNotShrinkColumnsAutomatically = false;
            this._areasView.ForceFocusOnClick = false;
            this._areasView.GridLines = false;
            this._areasView.HeaderStyle = ColumnHeaderStyle.Nonclickable;
            this._areasView.ImmediateEdit = false;
            this._areasView.Indent = 20;
            this._areasView.KeepColumnWidthsAdjusted = false;
            this._areasView.Model = null;
            this._areasView.MultiSelect = false;
            this._areasView.Name = "_areasView";
            this._areasView.NoSearchStrings = false;
            this._areasView.OpenEditOnDblClk = false;
            this._areasView.ReadOnly = false;
            this._areasView.Scrollable = true;
            this._areasView.ShowLines = true;
            this._areasView.ShowPlusMinus = false;
            this._areasView.ShowRootLines = false;
            this._areasView.SmallImageList = null;
            this._areasView.ToggleOnDblClk = false;
            this._areasView.SelectionChanged += new EventHandler(this.OnSelectionChanged);
            this._areasView.DoubleClick += new EventHandler(this.OnDoubleClick);
            // 
            // _deleteAreaButton
            // 
            resources.ApplyResources(this._deleteAreaButton, "_deleteAreaButton");
            this._deleteAreaButton.Name = "_deleteAreaButton";
            this._deleteAreaButton.UseVisualStyleBackColor = true;
            this._deleteAreaButton.Click += new EventHandler(this.OnDeleteButtonClick);
            // 
            // _editAreaButton
            // 
            resources.ApplyResources(this._editAreaButton, "_editAreaButton");
            this._editAreaButton.Name = "_editAreaButton";
            this._editAreaButton.UseVisualStyleBackColor = true;
            this._editAreaButton.Click += new EventHandler(this.OnEditButtonClick);
            // 
            // _addAreaButton
            // 
            resources.ApplyResources(this._addAreaButton, "_addAreaButton");
            this._addAreaButton.Name = "_addAreaButton";
            this._addAreaButton.UseVisualStyleBackColor = true;
            this._addAreaButton.Click += new EventHandler(this.OnAddButtonClick);
            // 
            // _deleteDefaultButton
            // 
            resources.ApplyResources(this._deleteDefaultButton, "_deleteDefaultButton");
            this._deleteDefaultButton.Name = "_deleteDefaultButton";
            this._deleteDefaultButton.UseVisualStyleBackColor = true;
            this._deleteDefaultButton.Click += new EventHandler(this.OnDeleteDefaultButtonClick);
            // 
            // _addDefaultButton
            // 
            resources.ApplyResources(this._addDefaultButton, "_addDefaultButton");
            this._addDefaultButton.Name = "_addDefaultButton";
            this._addDefaultButton.UseVisualStyleBackColor = true;
            this._addDefaultButton.Click += new EventHandler(this.OnAddDefaultButtonClick);
            // 
            // _deleteAllButton
            // 
            resources.ApplyResources(this._deleteAllButton, "_deleteAllButton");
            this._deleteAllButton.Name = "_deleteAllButton";
            this._deleteAllButton.UseVisualStyleBackColor = true;
            this._deleteAllButton.Click += new EventHandler(this.OnDeleteAllButtonClick);
            // 
            // RegisteredAddressesTab
            // 
            this.AutoScaleMode = AutoScaleMode.Inherit;
            resources.ApplyResources(this, "$this");
            this.Controls.Add(this._deleteAllButton);
            this.Controls.Add(this._deleteDefaultButton);
            this.Controls.Add(this._addDefaultButton);
            this.Controls.Add(this._deleteAreaButton);
            this.Controls.Add(this._editAreaButton);
            this.Controls.Add(this._addAreaButton);
            this.Controls.Add(this._areasView);
            this.MinimumSize = new Size(738, 200);
            this.Name = "RegisteredAddressesTab";
            this.ResumeLayout(false);
        }
    }
}

/*
 * Lets the user view and edit the ordered list of SDO entries that a CANopen remote device is
 * configured with, along with the SDO timeout, the explicit PDO deactivation flag, the
 * create-all-SDOs flag and the write-all-SRDO flag. Reload takes a read-only device object from
 * the connector editor frame and wraps it in an SDOHelper, whose SDOList backs the list.
 * ShowSDOList then builds a fresh tree model from that list and gives the rows 1-based line
 * numbers. Insert, move, edit and delete change the helper list and the tree model together,
 * renumber the rows and set the changed flag through SetProjectChange. Save(true) later writes the
 * list and the timeout and create-all settings to a writable device object. The checkbox handlers
 * work differently: they write their parameter at once, regenerate the SDOs and ask the editor to
 * save. Reload only does work when a reload is pending, and while it fills the controls,
 * _bReloadActive makes the change handlers ignore the programmatic updates.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;
using System.Collections;
using PELTELOR.ElreVia;
using PELTELOR.ElreVia.Controls;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.DeviceEditor;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.DeviceEditorCANbus.EditorPages;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.Core.Objects.ParameterChannels;
using PELTELOR.ElreVia.Controls.Common;

namespace PELTELOR.ElreVia.DeviceEditorCANbus
{
    /// <summary>
    /// Links the page to two topics in the CAN configuration editor help file.
    /// </summary>
    [AssociatedOnlineHelpTopic("core_canbus_configuration_editor.chm::/_can_edt_canopen_remote_device_sdos.htm")]
    [AssociatedOnlineHelpTopic("core_canbus_configuration_editor.chm::/service_data_object_can.htm")]
    public class RemoteDeviceSDOPage : CANEditorPageBase, IEditorPageAppearance3, ICommands, IVisibleEditor
    {
        #region FIELDS ***********************************************************************

        /// <summary>
        /// One row per visible SDO entry; its Model is replaced on every ShowSDOList call, so row
        /// objects don't survive a reload.
        /// </summary>
        private TreeTableView _parametersTree;
        /// <summary>
        /// Owns the context menu strip, which InitializeComponent creates with this container, and
        /// is disposed in Dispose.
        /// </summary>
        private System.ComponentModel.IContainer components;
        /// <summary>
        /// Shows the timeout in seconds while the parameter stores milliseconds: Reload divides by
        /// 1000 and Save multiplies by 1000. The range is 1 to 4294967 seconds, so the largest
        /// value, 4294967000 ms, still fits in a UInt32.
        /// </summary>
        private NumericUpDown _numSDOTimeout;
        private Label _lblSDOTimeout;
        /// <summary>
        /// Bound to the explicit PDO deactivation parameter; its CheckedChanged is wired to
        /// _chkExplicitDeactivatePDOs_CheckedChanged.
        /// </summary>
        private CheckBox _chkWriteAllPDOObjects;
        /// <summary>
        /// Holds the toolbar and the tree; it fills the page in normal mode and is positioned by
        /// hand above _SettingsPanel in expert mode.
        /// </summary>
        private Panel _SDOPanel;
        private ToolStrip _toolStrip;
        private ToolStripButton _btNew;
        private ToolStripButton _btEdit;
        private ToolStripButton _btDelete;
        private ToolStripButton _btMoveUp;
        private ToolStripButton _btMoveDown;
        private ContextMenuStrip _contextMenuStrip;
        private ToolStripMenuItem _editToolStripMenuItem;
        private ToolStripMenuItem _deleteToolStripMenuItem;
        private ToolStripSeparator toolStripSeparator1;
        private ToolStripMenuItem _moveUpToolStripMenuItem;
        private ToolStripMenuItem _moveDownToolStripMenuItem;
        private ToolStripSeparator toolStripSeparator2;
        private ToolStripMenuItem _addSDOToolStripMenuItem;
        /// <summary>
        /// Part of the page only in expert mode; Reload adds or removes it from the control
        /// collection.
        /// </summary>
        private FlowLayoutPanel _SettingsPanel;
        /// <summary>
        /// Bound to the create-all-SDOs sub-element of the general options parameter.
        /// </summary>
        private CheckBox _ckbCreateAllSDO;
        /// <summary>
        /// Bound to parameter 0 of the safety connector and shown only for CANopen Safety remote
        /// devices.
        /// </summary>
        private CheckBox _chkWriteAllSRDOObjects;

        /// <summary>
        /// Backing field for ConnectorEditorFrame; while it is set, the page listens to the frame's
        /// ParameterChanged event.
        /// </summary>
        private IConnectorEditorFrame _ParentFrame;
        /// <summary>
        /// Set at the end of the first complete Reload; until then, making the page visible forces
        /// a reload.
        /// </summary>
        private bool _bFirstReloadDone = false;
        /// <summary>
        /// Gate for Reload. It is set by the frame's ParameterChanged event and by the first
        /// unhide, and cleared when Reload starts and after a committing Save.
        /// </summary>
        private bool _bNeedsReload = false;
        /// <summary>
        /// True while Reload writes values into the controls, so that SetProjectChange and the
        /// checkbox handlers treat those programmatic changes as no-ops instead of user edits.
        /// </summary>
        private bool _bReloadActive = false;
        /// <summary>
        /// Tree model rebuilt by every ShowSDOList call; its nodes wrap the same ODObject instances
        /// held in _sdohelper.SDOList.
        /// </summary>
        private RemoteDeviceSDOConfigModel _model;
        /// <summary>
        /// Device object fetched without write intent in Reload; used for the node ID in the SDO
        /// dialogs and for the device type check.
        /// </summary>
        private IDeviceObject _readdevice;
        /// <summary>
        /// Set by SetProjectChange once a connector is found; Save(true) writes anything back only
        /// while this is set.
        /// </summary>
        private bool _bChanged = false;
        /// <summary>
        /// Holds the SDO list that is the source for the tree; the checkbox handlers replace it
        /// whenever they regenerate the SDOs.
        /// </summary>
        private SDOHelper _sdohelper;

        /// <summary>
        /// Assigning null or a different frame removes the handler from the old frame before the
        /// handler is added to the new one. The frame must also implement IParameterSetEditorFrame,
        /// because the explicit cast throws InvalidCastException otherwise.
        /// </summary>
        public IConnectorEditorFrame ConnectorEditorFrame
        {
            get { return _ParentFrame; }
            set
            {
                if (value == null || !object.Equals(_ParentFrame, value))
                {
                    if (_ParentFrame != null)
                        ((IParameterSetEditorFrame)_ParentFrame).ParameterChanged -= _ehParameterChanged;
                }
                _ParentFrame = value;
                if (_ParentFrame != null)
                    ((IParameterSetEditorFrame)_ParentFrame).ParameterChanged += _ehParameterChanged;
            }
        }

        /// <summary>
        /// Clearing the frame here removes the ParameterChanged subscription, so the frame's event
        /// no longer references this page after its handle is gone.
        /// </summary>
        protected override void OnHandleDestroyed(EventArgs e)
        {
            ConnectorEditorFrame = null;
            base.OnHandleDestroyed(e);
        }

        /// <summary>
        /// Gets the connector Id.
        /// </summary>
        public int ConnectorId { get; set; }
        #endregion *******************************************************************************

        #region CONSTRUCTION / INITIALIZATION ************************************************************************

        /// <summary>
        /// Attaches the context menu to the tree so that right-click opens the SDO commands; the
        /// designer code does not wire it up.
        /// </summary>
        public RemoteDeviceSDOPage()
        {
            InitializeComponent();
            _toolStrip.Renderer = new ProfessionalToolStripRenderer();
            ((Control)_parametersTree).ContextMenuStrip = _contextMenuStrip;
            ((Control)_parametersTree).Focus();
        }

        /// <summary>
        /// Disposes the designer container, and with it the context menu it owns, before the base
        /// class disposes the controls.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer-style setup: most sizes, texts and positions come from the resource file. The
        /// timeout field is limited to 1..4294967 with a default of 1000, and every toolbar button
        /// and menu item is wired to its click handler here.
        /// </summary>
        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(RemoteDeviceSDOPage));
            _parametersTree = new TreeTableView();
            _numSDOTimeout = new NumericUpDown();
            _lblSDOTimeout = new Label();
            _chkWriteAllPDOObjects = new CheckBox();
            _SDOPanel = new Panel();
            _toolStrip = new ToolStrip();
            _btNew = new ToolStripButton();
            _btEdit = new ToolStripButton();
            _btDelete = new ToolStripButton();
            _btMoveUp = new ToolStripButton();
            _btMoveDown = new ToolStripButton();
            _contextMenuStrip = new ContextMenuStrip(components);
            _editToolStripMenuItem = new ToolStripMenuItem();
            _deleteToolStripMenuItem = new ToolStripMenuItem();
            toolStripSeparator1 = new ToolStripSeparator();
            _moveUpToolStripMenuItem = new ToolStripMenuItem();
            _moveDownToolStripMenuItem = new ToolStripMenuItem();
            toolStripSeparator2 = new ToolStripSeparator();
            _addSDOToolStripMenuItem = new ToolStripMenuItem();
            _SettingsPanel = new FlowLayoutPanel();
            _ckbCreateAllSDO = new CheckBox();
            _chkWriteAllSRDOObjects = new CheckBox();
            ((System.ComponentModel.ISupportInitialize)_numSDOTimeout).BeginInit();
            _SDOPanel.SuspendLayout();
            _toolStrip.SuspendLayout();
            _contextMenuStrip.SuspendLayout();
            _SettingsPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // _parametersTree
            // 
            _parametersTree.AllowColumnReorder = false;
            resources.ApplyResources(_parametersTree, "_parametersTree");
            _parametersTree.AutoRestoreSelection = true;
            ((Control)_parametersTree).BackColor = SystemColors.Window;
            _parametersTree.BorderStyle = BorderStyle.Fixed3D;
            _parametersTree.DoNotShrinkColumnsAutomatically = false;
            _parametersTree.ForceFocusOnClick = true;
            _parametersTree.GridLines = true;
            _parametersTree.HeaderStyle = ColumnHeaderStyle.Nonclickable;
            _parametersTree.HideSelection = false;
            _parametersTree.ImmediateEdit = true;
            _parametersTree.Indent = 20;
            _parametersTree.KeepColumnWidthsAdjusted = false;
            _parametersTree.Model = null;
            _parametersTree.MultiSelect = true;
            ((Control)_parametersTree).Name = "_parametersTree";
            _parametersTree.NoSearchStrings = false;
            _parametersTree.OnlyWhenFocused = false;
            _parametersTree.OpenEditOnDblClk = true;
            _parametersTree.ReadOnly = false;
            _parametersTree.Scrollable = true;
            _parametersTree.ShowLines = false;
            _parametersTree.ShowPlusMinus = true;
            _parametersTree.ShowRootLines = false;
            _parametersTree.ToggleOnDblClk = false;
            _parametersTree.AfterEditAccepted += new TreeTableViewEditEventHandler(_parametersTree_AfterEditAccepted);
            _parametersTree.SelectionChanged += new EventHandler(_parametersTree_SelectionChanged);
            ((Control)_parametersTree).DoubleClick += new EventHandler(_parametersTree_DoubleClick);
            ((Control)_parametersTree).KeyDown += new KeyEventHandler(_parametersTree_KeyDown);
            // 
            // _numSDOTimeout
            // 
            resources.ApplyResources(_numSDOTimeout, "_numSDOTimeout");
            _numSDOTimeout.Maximum = new decimal(new int[] { 4294967, 0, 0, 0 });
            _numSDOTimeout.Minimum = new decimal(new int[] { 1, 0, 0, 0 });
            _numSDOTimeout.Name = "_numSDOTimeout";
            _numSDOTimeout.Value = new decimal(new int[] { 1000, 0, 0, 0 });
            _numSDOTimeout.ValueChanged += new EventHandler(_numSDOTimeout_ValueChanged);
            // 
            // _lblSDOTimeout
            // 
            resources.ApplyResources(_lblSDOTimeout, "_lblSDOTimeout");
            _lblSDOTimeout.Name = "_lblSDOTimeout";
            // 
            // _chkWriteAllPDOObjects
            // 
            resources.ApplyResources(_chkWriteAllPDOObjects, "_chkWriteAllPDOObjects");
            _chkWriteAllPDOObjects.Name = "_chkWriteAllPDOObjects";
            _chkWriteAllPDOObjects.UseVisualStyleBackColor = true;
            _chkWriteAllPDOObjects.CheckedChanged += new EventHandler(_chkExplicitDeactivatePDOs_CheckedChanged);
            // 
            // _SDOPanel
            // 
            resources.ApplyResources(_SDOPanel, "_SDOPanel");
            _SDOPanel.Controls.Add(_toolStrip);
            _SDOPanel.Controls.Add((Control)_parametersTree);
            _SDOPanel.Name = "_SDOPanel";
            // 
            // _toolStrip
            // 
            resources.ApplyResources(_toolStrip, "_toolStrip");
            _toolStrip.GripStyle = ToolStripGripStyle.Hidden;
            _toolStrip.Items.AddRange(new ToolStripItem[] { _btNew, _btEdit, _btDelete, _btMoveUp, _btMoveDown });
            _toolStrip.Name = "_toolStrip";
            _toolStrip.TabStop = true;
            // 
            // _btNew
            // 
            _btNew.Image = Strings.Add;
            _btNew.Name = "_btNew";
            resources.ApplyResources(_btNew, "_btNew");
            _btNew.Click += new EventHandler(_btNew_Click);
            // 
            // _btEdit
            // 
            _btEdit.Image = Strings.Edit;
            resources.ApplyResources(_btEdit, "_btEdit");
            _btEdit.Name = "_btEdit";
            _btEdit.Click += new EventHandler(_btEdit_Click);
            // 
            // _btDelete
            // 
            _btDelete.Image = Strings.Delete;
            resources.ApplyResources(_btDelete, "_btDelete");
            _btDelete.Name = "_btDelete";
            _btDelete.Click += new EventHandler(_btDelete_Click);
            // 
            // _btMoveUp
            // 
            resources.ApplyResources(_btMoveUp, "_btMoveUp");
            _btMoveUp.Name = "_btMoveUp";
            _btMoveUp.Click += new EventHandler(_btMoveUp_Click);
            // 
            // _btMoveDown
            // 
            resources.ApplyResources(_btMoveDown, "_btMoveDown");
            _btMoveDown.Name = "_btMoveDown";
            _btMoveDown.Click += new EventHandler(_btMoveDown_Click);
            // 
            // _contextMenuStrip
            // 
            resources.ApplyResources(_contextMenuStrip, "_contextMenuStrip");
            _contextMenuStrip.Items.AddRange(new ToolStripItem[] { _editToolStripMenuItem, _deleteToolStripMenuItem, toolStripSeparator1, _moveUpToolStripMenuItem, _moveDownToolStripMenuItem, toolStripSeparator2, _addSDOToolStripMenuItem });
            _contextMenuStrip.Name = "_contextMenuStrip";
            _contextMenuStrip.Opening += new System.ComponentModel.CancelEventHandler(_contextMenuStrip_Opening);
            // 
            // _editToolStripMenuItem
            // 
            _editToolStripMenuItem.Image = Strings.Edit;
            _editToolStripMenuItem.Name = "_editToolStripMenuItem";
            resources.ApplyResources(_editToolStripMenuItem, "_editToolStripMenuItem");
            _editToolStripMenuItem.Click += new EventHandler(_editToolStripMenuItem_Click);
            // 
            // _deleteToolStripMenuItem
            // 
            _deleteToolStripMenuItem.Image = Strings.Delete;
            _deleteToolStripMenuItem.Name = "_deleteToolStripMenuItem";
            resources.ApplyResources(_deleteToolStripMenuItem, "_deleteToolStripMenuItem");
            _deleteToolStripMenuItem.Click += new EventHandler(_deleteToolStripMenuItem_Click);
            // 
            // toolStripSeparator1
            // 
            toolStripSeparator1.Name = "toolStripSeparator1";
            resources.ApplyResources(toolStripSeparator1, "toolStripSeparator1");
            // 
            // _moveUpToolStripMenuItem
            // 
            _moveUpToolStripMenuItem.Image = Strings.MoveUp;
            _moveUpToolStripMenuItem.Name = "_moveUpToolStripMenuItem";
            resources.ApplyResources(_moveUpToolStripMenuItem, "_moveUpToolStripMenuItem");
            _moveUpToolStripMenuItem.Click += new EventHandler(_moveUpToolStripMenuItem_Click);
            // 
            // _moveDownToolStripMenuItem
            // 
            _moveDownToolStripMenuItem.Image = Strings.MoveDown;
            _moveDownToolStripMenuItem.Name = "_moveDownToolStripMenuItem";
            resources.ApplyResources(_moveDownToolStripMenuItem, "_moveDownToolStripMenuItem");
            _moveDownToolStripMenuItem.Click += new EventHandler(_moveDownToolStripMenuItem_Click);
            // 
            // toolStripSeparator2
            // 
            toolStripSeparator2.Name = "toolStripSeparator2";
            resources.ApplyResources(toolStripSeparator2, "toolStripSeparator2");
            // 
            // _addSDOToolStripMenuItem
            // 
            _addSDOToolStripMenuItem.Image = Strings.Add;
            _addSDOToolStripMenuItem.Name = "_addSDOToolStripMenuItem";
            resources.ApplyResources(_addSDOToolStripMenuItem, "_addSDOToolStripMenuItem");
            _addSDOToolStripMenuItem.Click += new EventHandler(_addSDOToolStripMenuItem_Click);
            // 
            // _SettingsPanel
            // 
            resources.ApplyResources(_SettingsPanel, "_SettingsPanel");
            _SettingsPanel.Controls.Add(_lblSDOTimeout);
            _SettingsPanel.Controls.Add(_numSDOTimeout);
            _SettingsPanel.Controls.Add(_ckbCreateAllSDO);
            _SettingsPanel.Controls.Add(_chkWriteAllPDOObjects);
            _SettingsPanel.Controls.Add(_chkWriteAllSRDOObjects);
            _SettingsPanel.Name = "_SettingsPanel";
            // 
            // _ckbCreateAllSDO
            // 
            resources.ApplyResources(_ckbCreateAllSDO, "_ckbCreateAllSDO");
            _ckbCreateAllSDO.Name = "_ckbCreateAllSDO";
            _ckbCreateAllSDO.CheckedChanged += new EventHandler(_ckbCreateAllSDO_CheckedChanged);
            // 
            // _chkWriteAllSRDOObjects
            // 
            resources.ApplyResources(_chkWriteAllSRDOObjects, "_chkWriteAllSRDOObjects");
            _chkWriteAllSRDOObjects.Name = "_chkWriteAllSRDOObjects";
            _chkWriteAllSRDOObjects.UseVisualStyleBackColor = true;
            _chkWriteAllSRDOObjects.CheckedChanged += new EventHandler(_chkWriteAllSRDOObjects_CheckedChanged);
            // 
            // RemoteDeviceSDOPage
            // 
            resources.ApplyResources(this, "$this");
            this.Controls.Add(_SDOPanel);
            this.Controls.Add(_SettingsPanel);
            this.Name = "RemoteDeviceSDOPage";
            ((System.ComponentModel.ISupportInitialize)_numSDOTimeout).EndInit();
            _SDOPanel.ResumeLayout(false);
            _SDOPanel.PerformLayout();
            _toolStrip.ResumeLayout(false);
            _toolStrip.PerformLayout();
            _contextMenuStrip.ResumeLayout(false);
            _SettingsPanel.ResumeLayout(false);
            _SettingsPanel.PerformLayout();
            this.ResumeLayout(false);
        }

        /// <summary>
        /// Refits the last column of the tree table view.
        /// </summary>
        private void AdjustColumnWidths()
        {
            // BeginUpdate and EndUpdate sit in try/finally so that tree drawing resumes even if
            // sizing a column throws.
            try
            {
                _parametersTree.BeginUpdate();

                // Adjust width of all columns.
                for (int i = 0; i < _parametersTree.Columns.Count; i++)
                    _parametersTree.AdjustColumnWidth(i, true);
            }
            finally
            {
                _parametersTree.EndUpdate();
            }
        }
        #endregion ***************************************************************************************************

        /// <summary>
        /// Starts as true so that the first IsHidden = false counts as a hidden-to-visible change
        /// and triggers the initial load.
        /// </summary>
        private bool _bIsHidden = true;

        /// <summary>
        /// Handles the ParameterChanged event of the parent frame.
        /// </summary>
        private void _ehParameterChanged(object sender, ParameterChangedEventArgs e)
        {
            // Only marks the page as stale; the reload itself happens the next time Reload is
            // called, for example when the page becomes visible.
            _bNeedsReload = true;
        }

        /// <summary>
        /// Supplies the expert-mode flag, stack features, object dictionary and EDS helper. Reload
        /// uses it before any null check, so it must be set before the page is shown.
        /// </summary>
        public CANopenRemoteDeviceConnectorEditor Editor { get; set; }
        /// <summary>
        /// Reload the device information from configuration.
        /// </summary>
        public void Reload()
        {
            // Calls made while no reload is pending do nothing, so repeated show and hide does not
            // rebuild the list.
            if (!_bNeedsReload)
                return;
            _bNeedsReload = false;
            // Set before any control is touched, so that the ValueChanged and CheckedChanged
            // events raised below don't mark the project as changed.
            _bReloadActive = true;

            // The argument false asks for the device without write intent; Save asks again with
            // true when it has to modify it.
            _readdevice = ConnectorEditorFrame.GetAssociatedDeviceObject(false);

            //General::ExpertPDO
            if (Editor.ExpertPDOSettings)
            {
                // Expert layout stacks the two panels by hand. Example: with a display height of
                // 400 and a settings panel 60 high, the SDO panel gets 400 - 60 - 6 = 334, and the
                // settings panel starts at y = 337, leaving 3 pixels above and below it.
                int w = DisplayRectangle.Width;
                int h = DisplayRectangle.Height;

                if (!this.Controls.Contains(_SettingsPanel))
                    this.Controls.Add(_SettingsPanel);

                _SDOPanel.Dock = DockStyle.None;
                _SDOPanel.Location = new Point(0, 0);
                _SDOPanel.Width = w;
                _SDOPanel.Height = h - _SettingsPanel.Height - 6;

                _SettingsPanel.Width = _SDOPanel.Width;
                _SettingsPanel.Location = new Point(0, _SDOPanel.Height + 3);

                // The anchors keep the settings panel at the bottom and let the SDO panel stretch
                // when the page is resized after this layout.
                _SettingsPanel.Anchor = AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
                _SDOPanel.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            }
            else
            {
                // Normal mode drops the settings panel so that the SDO panel can fill the whole
                // page.
                if (this.Controls.Contains(_SettingsPanel))
                {
                    this.Controls.Remove(_SettingsPanel);
                }
                _SDOPanel.Dock = DockStyle.Fill;
            }

            //General
            _sdohelper = new SDOHelper(_readdevice, true, true, Editor.EDSHelper);

            // Relies on the helper created just above from the freshly read device.
            ShowSDOList();
            // The new model has no selection, so every edit and move command starts out disabled.
            SwitchOnOffButtons(false);

            // Converts IEC literal text from parameter values into typed values for the controls
            // below.
            var converter = APEnvironment.LanguageModelMgr.GetConverterFromIEC();

            IConnector connector = CANHelper.GetRemoteDeviceConnector(_readdevice);
            if (connector != null)
            {
                //GeneralPage::SDOTimeout
                //only visible if stack supports SDOTimeout
                if (Editor.SupportedStackFeatures.SupportsSDOTimeout && connector.HostParameterSet.Contains(CANConstants.CAN_DEVICE_SDOTIMEOUT))          
                {
                    try
                    {
                        // The stored value is in milliseconds and is shown in seconds with decimal
                        // division, so "2500" appears as 2.5. The control's enabled and visible
                        // state follows the access right: Read disables it and None hides it and
                        // its label.
                        IParameter timeoutParam = connector.HostParameterSet.GetParameter(CANConstants.CAN_DEVICE_SDOTIMEOUT);
                        converter.GetLiteralValue(timeoutParam.Value, out object timeoutObject, out TypeClass typeClass);
                        uint timeout = Convert.ToUInt32(timeoutObject);
                        _numSDOTimeout.Value = (timeout / (decimal)1000);
                        _numSDOTimeout.Enabled = (timeoutParam.GetAccessRight(false) != AccessRight.Read);
                        _numSDOTimeout.Visible = (timeoutParam.GetAccessRight(false) != AccessRight.None);
                        _lblSDOTimeout.Visible = (timeoutParam.GetAccessRight(false) != AccessRight.None);
                        
                    }
                    catch
                    {
                        // Reached on any lookup or conversion failure, including values outside
                        // the control's range. For example, 500 ms becomes 0.5, which is below the
                        // minimum of 1, so setting Value throws and this fallback is used.
                        // Visibility keeps its previous state in that case.
                        _numSDOTimeout.Value = 1000;
                    }
                }
                else
                {
                    // Hidden when the stack lacks SDO timeout support or the parameter doesn't
                    // exist yet; Save creates the parameter if it is missing.
                    _numSDOTimeout.Visible = false;
                    _lblSDOTimeout.Visible = false;
                }

                //ExpertPDO::ExplicitDeactivatePDOs
                if (connector.HostParameterSet.Contains(CANConstants.CAN_DEVICE_EXPLICITDEACTIVATEPDO))
                {
                    try
                    {
                        // Setting Checked raises CheckedChanged, whose handler returns early
                        // because _bReloadActive is set.
                        _chkWriteAllPDOObjects.Checked = converter.GetBoolean(connector.HostParameterSet.GetParameter(CANConstants.CAN_DEVICE_EXPLICITDEACTIVATEPDO).Value);
                    }
                    catch
                    {
                        _chkWriteAllPDOObjects.Checked = false;
                    }
                }

                //GeneralPage::CreateAllSDOs
                if (connector.HostParameterSet.Contains(CANConstants.CAN_DEVICE_GENERALOPTIONS))
                {
                    // The create-all-SDOs flag is a sub-element of the general options parameter
                    // rather than a parameter of its own.
                    IParameter generalOptionsParam = connector.HostParameterSet.GetParameter(CANConstants.CAN_DEVICE_GENERALOPTIONS);
                    if (generalOptionsParam != null)
                    {                        
                        try
                        {
                            // The as-cast gives null for elements of another type, which leaves
                            // the checkbox unchanged. An exception from the lookup or the
                            // conversion resets the checkbox to unchecked.
                            IDataElement6 createAllSDOs = generalOptionsParam.SubElements[CANConstants.CAN_GENERALOPTIONS_FLAG_CREATEALLSDOS] as IDataElement6;
                            if (createAllSDOs != null)
                            {
                                string value = createAllSDOs.Value;
                                _ckbCreateAllSDO.Checked = converter.GetBoolean(value);
                                _ckbCreateAllSDO.Enabled = (createAllSDOs.GetAccessRight(false) != AccessRight.Read);
                                _ckbCreateAllSDO.Visible = (createAllSDOs.GetAccessRight(false) != AccessRight.None);                                                              
                            }
                        }
                        catch
                        {
                            _ckbCreateAllSDO.Checked = false;
                        }
                    }
                }
            }

            // Some specialities for CANopenSafety: Remote Device SDOs are part of the Safety Connector

            IConnector safetyConnector = CANHelper.GetSafetyRemoteDeviceConnector(_readdevice);
            if (safetyConnector != null)
            {
                if (safetyConnector.HostParameterSet.Contains(0))
                {
                    // Parameter 0 of the safety connector holds the write-all-SRDO flag; the same
                    // ID is written in _chkWriteAllSRDOObjects_CheckedChanged.
                    _chkWriteAllSRDOObjects.Checked = converter.GetBoolean(safetyConnector.HostParameterSet.GetParameter(0).Value);
                }
                else
                {
                    // Without parameter 0 there is nothing to bind, so the checkbox is disabled.
                    _chkWriteAllSRDOObjects.Enabled = false;
                }
            }

            // Visibility depends only on the device type, regardless of whether a safety connector
            // was found above.
            CANopenDeviceType deviceType = CANHelper.GetCANopenDeviceType(_readdevice.MetaObject.ProjectHandle, _readdevice.MetaObject.ObjectGuid);
            _chkWriteAllSRDOObjects.Visible = (deviceType == CANopenDeviceType.CANOPENSAFETY_REMOTEDEVICE);

            // From here on, control events are treated as user edits again.
            _bReloadActive = false;
            _bFirstReloadDone = true;
        }

        /// <summary>
        /// Displays the SDO list in the tree view.
        /// </summary>
        private void ShowSDOList()
        {
            // Without an editor there is no stack feature information to build the model from, so
            // the tree is left as it is.
            if (Editor == null)
                return;

            // Each call creates a new model. The first flag is the inverse of expert mode, and the
            // other two pass the stack's jump-to-line and abort-if-error support.
            _model = new RemoteDeviceSDOConfigModel(_parametersTree, !Editor.ExpertPDOSettings, Editor.SupportedStackFeatures.SupportsSDOJumpToLine, Editor.SupportedStackFeatures.SupportsSDOAbortIfError);

            _parametersTree.Model = _model;
            List<ODObject> SDOList = _sdohelper.SDOList;
            bool bExpert = Editor.ExpertPDOSettings;

            // Line numbers count displayed rows only, starting at 1, so hidden automatic entries
            // take no number here.
            uint uiLine = 1;
            try
            {
                _parametersTree.BeginUpdate();

                int first = 0;
                if (!bExpert)
                {
                    //skip all mandatory SDOs
                    for (int i = first; i < SDOList.Count; i++)
                    {
                        if (SDOList[i].eSDOType == SDOType.Automatic)
                            first = i + 1;
                    }
                }


                for (int i = first; i < SDOList.Count; i++)
                {
                    // Line
                    ODObject sdo = SDOList[i];
                    // The line number is written into the shared ODObject, which the move handlers
                    // and ComparerNode later rely on.
                    sdo.uiLine = uiLine;

                    _model.AddSDONode(sdo);

                    uiLine++;
                }

                AdjustColumnWidths();
            }
            finally
            {
                _parametersTree.EndUpdate();
            }
        }

        /// <summary>
        /// Saves the SDO list to the device.
        /// </summary>
        /// <param name="deviceToModify">The device to modify.</param>
        private void SaveSDOList(IDeviceObject deviceToModify)
        {
            // Points the helper at the writable device before saving; the helper keeps that device
            // reference afterwards.
            _sdohelper.device = deviceToModify;
            _sdohelper.SaveSDOToConfig();
        }

        /// <summary>
        /// Saves the page.
        /// </summary>
        /// <param name="bCommit">if set to <c>true</c>, save current contents; otherwise, only restore reference values (undo changes).</param>
        public void Save(bool bCommit)
        {
            // Save(false) changes nothing on this page. A commit without prior edits also skips
            // the write entirely.
            if (bCommit && _bChanged)
            {
                // Cleared before writing, so an exception further down still leaves the page
                // marked as saved.
                _bChanged = false;

                // The argument true requests the device for modification, unlike the read-only
                // object fetched in Reload.
                IDeviceObject deviceToModify = ConnectorEditorFrame.GetAssociatedDeviceObject(true);
                SaveSDOList(deviceToModify);

                IConnector connector = CANHelper.GetRemoteDeviceConnector(deviceToModify);
                if (connector != null)
                {
                    IConverterToIEC converter = APEnvironment.LanguageModelMgr.GetConverterToIEC(true, true, DisplayMode.Text);
                    
                    //GeneralPage::SDOTimeout
                    IParameter sdoTimeoutParam = null;
                    // Add Timeout-Param if it is Missing
                    if (!connector.HostParameterSet.Contains(CANConstants.CAN_DEVICE_SDOTIMEOUT))
                    {
                        // A missing timeout parameter is created in the "SDOs" section as a UDINT.
                        // This needs the IParameterSet2 interface and a string table; if either is
                        // unavailable, sdoTimeoutParam stays null and the timeout is not stored.
                        IParameterSet2 parameterset = null;
                        IStringTable stringtable = null;
                        try
                        {
                            parameterset = (IParameterSet2)connector.HostParameterSet;
                            stringtable = parameterset.StringTable;
                        }
                        catch (Exception)//cast of paramset/stringtable failed
                        {
                        }
                        if (parameterset != null)
                        {
                            IParameterSection2 section = ParameterHelper.GetOrCreateSection(parameterset, null, "SDOs");
                            if (section != null && stringtable != null)
                            {
                                const string textId = CANConstants.CAN_PARAMETER_SDOTIMEOUT;
                                IStringRef sdoTimeoutDescription = stringtable.CreateStringRef("", "", "");
                                IStringRef sdoTimeoutName = stringtable.CreateStringRef("", "SDO_Timeout", textId);

                                sdoTimeoutParam = parameterset.AddParameter(CANConstants.CAN_DEVICE_SDOTIMEOUT, sdoTimeoutName, sdoTimeoutDescription, AccessRight.Read, AccessRight.ReadWrite, ChannelType.None, "std:UDINT", section);
                            }
                        }
                    }
                    else
                    {
                        sdoTimeoutParam = connector.HostParameterSet.GetParameter(CANConstants.CAN_DEVICE_SDOTIMEOUT);
                    }
                    if (sdoTimeoutParam != null)
                    {
                        // Converts seconds back to milliseconds; Convert.ToUInt32 rounds a
                        // fractional result, so 1.0005 s is stored as "1000". Download is switched
                        // off only when the control shows exactly 1000.
                        sdoTimeoutParam.Value = Convert.ToUInt32(_numSDOTimeout.Value * 1000).ToString();

                        // set PSD for Timeout-Param, so it's not downloaded if there is no need for
                        // SDO-Timeout configured value = 1sec (1000ms)
                        if (sdoTimeoutParam is IParameter4)
                            (sdoTimeoutParam as IParameter4).SetDownload(!(_numSDOTimeout.Value == 1000));   
                     }

                    // The variable is reused for the general options parameter; the flag is
                    // written only when that parameter has the create-all-SDOs sub-element.
                    sdoTimeoutParam = connector.HostParameterSet.GetParameter(CANConstants.CAN_DEVICE_GENERALOPTIONS);
                    if(sdoTimeoutParam != null && sdoTimeoutParam.SubElements.Contains(CANConstants.CAN_GENERALOPTIONS_FLAG_CREATEALLSDOS))
                    {
                        // The IEC converter turns the checkbox state into boolean literal text.
                        sdoTimeoutParam.SubElements[CANConstants.CAN_GENERALOPTIONS_FLAG_CREATEALLSDOS].Value = converter.GetBoolean(_ckbCreateAllSDO.Checked);                        
                    }
                }

                // Drops any pending reload request, including one raised while the parameters
                // above were written.
                _bNeedsReload = false;
            }
        }

        /// <summary>
        /// Sets the project changed flag and adjusts button status.
        /// </summary>
        private IConnector SetProjectChange()
        {
            // Returns null during Reload, so control changes made by Reload neither mark the page
            // as changed nor trigger an editor reload.
            if (_bReloadActive) return null;

            // If the frame is null, both calls are skipped, the result is null and the changed
            // flag stays as it was.
            IConnector connector = ConnectorEditorFrame?.GetConnector(ConnectorId, true);

            if (connector == null)
            {
                // Without a connector there is nothing to save into, so the whole editor is
                // reloaded instead of the page being marked as changed.
                ConnectorEditorFrame?.Editor.Reload();
            }
            else
            {
                _bChanged = true;
            }
            return connector;
        }
        #region IEditorPage Members

        /// <summary>
        /// The page is its own control.
        /// </summary>
        public override Control Control
        {
            get { return this; }
        }

        public override Icon Icon
        {
            // No icon; default(Icon) is null.
            get { return default(Icon); }
        }

        public override string PageName
        {
            get { return Strings.RemoteDeviceSDOPageName; }
        }

        #endregion
        #region SDO

        #region Convenience functions
        /// <summary>
        /// Gets the selected node.
        /// </summary>
        /// <returns>If nothing is selected or the node is read only node is null, otherwise the selected node.</returns>
        SDONode GetSelectedNode()
        {
            // Only the first selected row counts. A read-only node returns null, and so does a row
            // that isn't an SDONode: its null node throws on the ReadOnly access, and the catch
            // returns null.
            if (_parametersTree.SelectedNodes.Count == 0) return null;
            SDONode node;
            try
            {
                TreeTableViewNode tn = _parametersTree.SelectedNodes[0];
                node = _parametersTree.GetModelNode(tn) as SDONode;
                if (node.ReadOnly == true)
                    return null;
            }
            catch
            {
                return null;
            }
            return node;
        }

        /// <summary>
        /// Gets all selected nodes.
        /// </summary>
        /// <returns>If nothing is selected empty array, otherwise array with all selected nodes.</returns>
        SDONode[] GetSelectedNodes()
        {
            if (_parametersTree.SelectedNodes.Count == 0)
                return new SDONode[0];
            // Uses a direct cast, so every selected row must map to an SDONode; read-only rows are
            // included here, unlike in GetSelectedNode.
            SDONode[] nodes = new SDONode[_parametersTree.SelectedNodes.Count];
            for (int i = 0; i < _parametersTree.SelectedNodes.Count; i++)
                nodes[i] = (SDONode)_parametersTree.GetModelNode(_parametersTree.SelectedNodes[i]);
            return nodes;
        }

        /// <summary>
        /// Gets the node at the given index.
        /// </summary>
        /// <returns>The node at the given index, or null if it is no SDO node.</returns>
        SDONode GetNode(int iIndex)
        {
            TreeTableViewNode tn = _parametersTree.Nodes[iIndex];
            return _parametersTree.GetModelNode(tn) as SDONode;
        }

        int GetNodeCount()
        {
            // Counts top-level rows, which are the visible SDO entries that line numbers refer to.
            return _parametersTree.Nodes.Count;
        }

        /// <summary>
        /// Switches the on off buttons.
        /// </summary>
        /// <param name="bOn">if set to <c>true</c> switch buttons on.</param>
        void SwitchOnOffButtons(bool bOn)
        {
            bool bReadOnly = false;
            SDONode[] selectedNodes = GetSelectedNodes();
            uint minLine = UInt32.MaxValue;
            uint maxLine = 0;
            for (int i = 0; i < selectedNodes.Length; i++)
            {
                if (selectedNodes[i].ItemData.uiLine > maxLine)
                    maxLine = selectedNodes[i].ItemData.uiLine;
                if (selectedNodes[i].ItemData.uiLine < minLine)
                    minLine = selectedNodes[i].ItemData.uiLine;
                if (selectedNodes[i].ItemData.bReadOnly)
                    bReadOnly = true;
            }
            // Callers pass true only when GetSelectedNode found a node, so the selection is never
            // empty here. An empty selection would leave minLine at UInt32.MaxValue and maxLine at
            // 0.
            if (bOn && !bReadOnly)
            {
                _btDelete.Enabled = true;
                _btEdit.Enabled = true;
                _btMoveUp.Enabled = minLine > 1;
                _btMoveDown.Enabled = maxLine < _parametersTree.Nodes.Count;
            }
            else
            {
                this._btDelete.Enabled = false;
                this._btEdit.Enabled = false;
                this._btMoveUp.Enabled = false;
                this._btMoveDown.Enabled = false;
            }
            
            // Enable/Disable of context menu items depends on buttons
            _deleteToolStripMenuItem.Enabled = _btEdit.Enabled;
            _editToolStripMenuItem.Enabled = _btDelete.Enabled;
            _moveUpToolStripMenuItem.Enabled = _btMoveUp.Enabled;
            _moveDownToolStripMenuItem.Enabled = _btMoveDown.Enabled;

            // Show / Hide the Create Item stuff depending on the selection status
            // Editor Items
            _editToolStripMenuItem.Visible = (_parametersTree.SelectedNodes.Count > 0);
            _moveUpToolStripMenuItem.Visible = (_parametersTree.SelectedNodes.Count > 0);
            _moveDownToolStripMenuItem.Visible = (_parametersTree.SelectedNodes.Count > 0);
            _deleteToolStripMenuItem.Visible = (_parametersTree.SelectedNodes.Count > 0);
            toolStripSeparator1.Visible = (_parametersTree.SelectedNodes.Count > 0);
            // Always hide - will be handled by selecting del, edit, moveup or movedown
            toolStripSeparator2.Visible = false;
            // Create new
            _addSDOToolStripMenuItem.Visible = true;
            // The add entry is always visible and follows the New button's enabled state.
            _addSDOToolStripMenuItem.Enabled = _btNew.Enabled;
        }

        /// <summary>
        /// Selects the node.
        /// </summary>
        /// <param name="iIndex">Index of the i.</param>
        void SelectNode(int iIndex)
        {
            // Adds the row to the selection without clearing other rows; the move handlers rely on
            // this to reselect several rows. An index past the end disables the buttons instead.
            try
            {
                if (_parametersTree.Nodes.Count > iIndex)
                {
                    _parametersTree.Nodes[iIndex].Selected = true;
                    _parametersTree.Nodes[iIndex].EnsureVisible(0);
                    _parametersTree.Focus();
                }
                else
                {
                    SwitchOnOffButtons(false);
                }
            }
            catch
            {
                SwitchOnOffButtons(false);
            }
        }

        /// <summary>
        /// Renumbers the lines of all nodes.
        /// </summary>
        void ChangeLineNumbers()
        {
            // Renumbers rows 1..n in display order, closing any gaps after an insert or delete.
            // Every row must be an SDONode, or GetNode returns null and the assignment throws.
            for (int i = 0; i < GetNodeCount(); i++)
            {
                GetNode(i).ItemData.uiLine = (uint)(i + 1);
            }
            _model.Invalidate();
        }

        #endregion

        #region Insert
        /// <summary>
        /// Handles the Click event of the _btNew control.
        /// </summary>
        private void _btNew_Click(object sender, EventArgs e)
        {
            // The guard also applies when this handler is called from the context menu.
            if (!_btNew.Enabled) return;
            using (RemoteDeviceSDOSelect sdoselect = new RemoteDeviceSDOSelect())
            {
                // The device's node ID is passed to the selection dialog together with the object
                // dictionary.
                uint uiNodeId = CANConfigurationManager.GetNodeID(_readdevice);

                // Passing null opens the dialog for new entries; the edit handler passes the
                // existing ODObject instead.
                sdoselect.SetSDOWriteMode(Editor.OD, uiNodeId, null);
                if (sdoselect.ShowDialog(this) == DialogResult.OK)
                {
                    // A count of zero is treated as one, so GetFormData always gets at least one
                    // slot to fill.
                    int size = sdoselect.GetNumberSelected();
                    if (size == 0)
                        size = 1;
                    ODObject[] ods = new ODObject[size];
                    sdoselect.GetFormData(ods);

                    // New entries go after the selected row, or after the last row when nothing
                    // editable is selected, in which case firstLine equals the row count.
                    SDONode node = GetSelectedNode();
                    uint firstLine;
                    if (node == null)
                    {
                        firstLine = (uint)GetNodeCount();
                    }
                    else
                    {
                        firstLine = node.ItemData.uiLine;
                    }

                    try
                    {
                        _parametersTree.BeginUpdate();

                        //insert new SDOs
                        if (node != null && firstLine != _sdohelper.SDOList.Count)
                        {
                            // Positions in the helper list are found through IndexOf on the
                            // selected entry, not through its line number, because hidden
                            // automatic entries make the list longer than the displayed rows.
                            _sdohelper.SDOList.InsertRange(_sdohelper.SDOList.IndexOf(node.ItemData) + 1, ods);
                        }
                        else
                        {
                            _sdohelper.SDOList.AddRange(ods);
                        }

                        //add new SDOs in GUI
                        for (int i = 0; i < size; i++)
                        {
                            ods[i].uiLine = ++firstLine;
                            _model.InsertSDONode((int)ods[i].uiLine - 1, ods[i]);
                        }

                        // Called after each change to the helper list and before renumbering, as
                        // the move and delete handlers also do.
                        _sdohelper.UpdateSDOReferences();

                        // Change line numbers
                        ChangeLineNumbers();
                        _parametersTree.DeselectAll();
                        // Selects only the last inserted entry, so the user sees where the new
                        // block ends.
                        SelectNode((int)ods[size - 1].uiLine - 1);
                    }
                    finally
                    {
                        _parametersTree.EndUpdate();
                    }

                    // Runs after EndUpdate, so that the project is marked as changed only once the
                    // list and the tree agree again.
                    SetProjectChange();
                }
            }
        }
        #endregion

        #region Move
        /// <summary>
        /// Handles the Click event of the _btMoveUp control.
        /// </summary>
        private void _btMoveUp_Click(object sender, EventArgs e)
        {
            // The guard also covers calls from the context menu, where the button state decides
            // whether a move is allowed.
            if (!_btMoveUp.Enabled) return;
            try
            {
                _parametersTree.BeginUpdate();
                SDONode[] selectedNodes = GetSelectedNodes();
                // Returning inside the try block still runs the finally block, so EndUpdate is
                // always paired with BeginUpdate.
                if (selectedNodes.Length == 0)
                    return;

                ODObject od;
                for (int i = 0; i < selectedNodes.Length; i++)
                {
                    od = selectedNodes[i].ItemData;
                    if (od.uiLine > 1)
                    {
                        SDONode nodeBefore = GetNode((int)od.uiLine - 2);
                        if (nodeBefore == null) return;
                        ODObject odBefore = nodeBefore.ItemData;
                        odBefore.uiLine = odBefore.uiLine + 1;
                        od.uiLine = od.uiLine - 1;
                        _sdohelper.SDOList.Remove(od);
                        _sdohelper.SDOList.Insert(_sdohelper.SDOList.IndexOf(odBefore), od);
                    }
                    //sort
                    _model.Sort(null, true, new ComparerNode());
                }
                // Helper references and the repaint are updated once after all swaps rather than
                // once per entry.
                _sdohelper.UpdateSDOReferences();
                _model.Invalidate();

                //select moved items
                for (int i = 0; i < selectedNodes.Length; i++)
                {
                    od = selectedNodes[i].ItemData;
                    // Reselects each moved entry at its new line; SelectNode adds to the
                    // selection, so the whole block stays selected.
                    if (od != null) SelectNode((int)od.uiLine - 1);
                }

                SetProjectChange();
            }
            finally
            {
                _parametersTree.EndUpdate();
            }
        }

        /// <summary>
        /// Handles the Click event of the _btMoveDown control.
        /// </summary>
        private void _btMoveDown_Click(object sender, EventArgs e)
        {
            // Mirrors the Move Up handler but swaps each entry with the row below it.
            if (!_btMoveDown.Enabled) return;
            try
            {
                _parametersTree.BeginUpdate();
                SDONode[] selectedNodes = GetSelectedNodes();
                if (selectedNodes.Length == 0)
                    return;

                ODObject od;
                // The selection is processed from last to first, the opposite order of Move Up.
                for (int i = selectedNodes.Length - 1; i >= 0; i--)
                {
                    od = selectedNodes[i].ItemData;
                    if (od.uiLine < GetNodeCount())
                    {
                        SDONode nodeAfter = GetNode((int)od.uiLine);
                        if (nodeAfter == null) return;
                        ODObject odAfter = nodeAfter.ItemData;
                        odAfter.uiLine = odAfter.uiLine - 1;
                        od.uiLine = od.uiLine + 1;
                        _sdohelper.SDOList.Remove(od);
                        _sdohelper.SDOList.Insert(_sdohelper.SDOList.IndexOf(odAfter) + 1, od);
                        //sort
                        _model.Sort(null, true, new ComparerNode());
                    }
                }
                _sdohelper.UpdateSDOReferences();
                _model.Invalidate();

                //select moved items
                for (int i = 0; i < selectedNodes.Length; i++)
                {
                    od = selectedNodes[i].ItemData;
                    if (od != null) SelectNode((int)od.uiLine - 1);
                }

                SetProjectChange();
            }
            finally
            {
                _parametersTree.EndUpdate();
            }
        }
        /// <summary>
        /// Node comparer for nodes.
        /// </summary>
        private class ComparerNode : IComparer
        {
            #region IComparer Members

            /// <summary>
            /// Compares two Objects and returns a value indicating whether one is less than, equal to, or greater than the other.
            /// </summary>
            /// <param name="x">The first Object to compare.</param>
            /// <param name="y">The second Object to compare.</param>
            /// <returns>
            /// Less than zero	x is less than y.
            /// Zero	x equals y.
            /// Greater than zero	x is greater than y.
            /// </returns>
            public int Compare(object x, object y)
            {
                // Orders SDO nodes by line number for the move handlers' sort. A null node sorts
                // after the other one, and a failed cast counts as equal.
                try
                {
                    SDONode nx = (SDONode)x;
                    SDONode ny = (SDONode)y;
                    if (nx != null && ny != null)
                    {
                        if (nx.ItemData.uiLine == ny.ItemData.uiLine)
                            return 0;
                        else if (nx.ItemData.uiLine < ny.ItemData.uiLine)
                            return -1;
                        else
                            return 1;
                    }
                    return 1;
                }
                catch
                {
                    return 0;
                }
            }

            #endregion
        }
        #endregion

        #region Delete
        /// <summary>
        /// Handles the Click event of the _btDelete control.
        /// </summary>
        private void _btDelete_Click(object sender, EventArgs e)
        {
            // Anything other than a No answer continues with the deletion.
            if (!_btDelete.Enabled) return;
            if (APEnvironment.Engine.MessageService.Prompt(Strings.ReallyDeleteQuestion,
                    PromptChoice.YesNo, PromptResult.Yes) == PromptResult.No)
                return;
            try
            {
                _parametersTree.BeginUpdate();

                SDONode[] selectedNodes = GetSelectedNodes();
                if (selectedNodes.Length == 0)
                    return;

                // catch read-only
                bool bReadOnly = false;
                // If any selected entry is read-only, the whole deletion is cancelled, not just
                // that entry.
                for (int i = 0; i < selectedNodes.Length; i++)
                {
                    if (selectedNodes[i].ItemData.bReadOnly)
                        bReadOnly = true;
                }
                if (bReadOnly)
                    return;

                for (int i = 0; i < selectedNodes.Length; i++)
                {
                    if (!selectedNodes[i].ItemData.bReadOnly)
                    {
                        // Removes each entry from both the tree model and the helper list so that
                        // the two stay in step.
                        _model.RemoveNode(selectedNodes[i]);
                        _sdohelper.SDOList.Remove(selectedNodes[i].ItemData);
                    }
                }

                _sdohelper.UpdateSDOReferences();

                // Change line numbers
                ChangeLineNumbers();

                SetProjectChange();
            }
            finally
            {
                _parametersTree.EndUpdate();
            }
        }
        #endregion

        #region Edit
        /// <summary>
        /// Handles the Click event of the _btEdit control.
        /// </summary>
        private void _btEdit_Click(object sender, EventArgs e)
        {
            if (!_btEdit.Enabled) return;
            // Only the first selected, editable row is edited, even when several rows are
            // selected.
            SDONode node = GetSelectedNode();
            if (node == null) return;

            ODObject od = node.ItemData;
            if (od.bReadOnly)
                return;
            using (RemoteDeviceSDOSelect sdoselect = new RemoteDeviceSDOSelect())
            {
                uint uiNodeId = CANConfigurationManager.GetNodeID(_readdevice);
                // Passing the existing ODObject opens the dialog with this entry's values.
                sdoselect.SetSDOWriteMode(Editor.OD, uiNodeId, od);

                if (sdoselect.ShowDialog(this) == DialogResult.OK)
                {
                    // The dialog writes its result into the same ODObject, so the helper list
                    // needs no replacement, only a row refresh.
                    sdoselect.GetFormData(od);

                    try
                    {
                        _parametersTree.BeginUpdate();
                        _model.RaiseChanged(node);

                    }
                    finally
                    {
                        _parametersTree.EndUpdate();
                    }
                    SetProjectChange();
                }
            }
        }
        #endregion
        #endregion

        #region Parameters_Tree_Events

        private void _parametersTree_SelectionChanged(object sender, EventArgs e)
        {
            // Commands are enabled only for an editable first selection while the tree is
            // writable; IsOnline switches the tree to read-only.
            if (GetSelectedNode() != null && _parametersTree.ReadOnly == false)
                SwitchOnOffButtons(true);
            else
                SwitchOnOffButtons(false);
        }

        private void _numSDOTimeout_ValueChanged(object sender, EventArgs e)
        {          
            // Only marks the page as changed; the value is converted and stored in the next
            // committing Save.
            SetProjectChange();
        }

        private void _parametersTree_DoubleClick(object sender, EventArgs e)
        {
            // Double-click opens the edit dialog only for an editable selection; the edit handler
            // checks again itself.
            if (GetSelectedNode() != null)
                _btEdit_Click(sender, e);
        }

        private void _parametersTree_AfterEditAccepted(object sender, TreeTableViewEditEventArgs e)
        {
            // In-place edits are committed by the tree model itself, so the page only needs to
            // record that something changed.
            SetProjectChange();
        }
        #endregion

        public string PageIdentifier => "CANRemoteSDOPage";
        /// <summary>
        /// A new list is built on every read; it contains only the tree.
        /// </summary>
        public IList<Control> OnlineModeExcludeList => new List<Control>() { _parametersTree };
        /// <summary>
        /// The online state is stored entirely in the tree's ReadOnly flag.
        /// </summary>
        public bool IsOnline
        {
            get
            {
                return _parametersTree.ReadOnly;
            }
            set
            {
                _parametersTree.ReadOnly = value;
            }
        }
        public bool HasOnlineMode => false;

        public bool IsHidden
        {
            get { return _bIsHidden; }
            set
            {
                // Only a change from hidden to visible triggers Reload. Before the first load a
                // reload is forced; after that it runs only if a parameter change was reported in
                // the meantime.
                if (value == false && _bIsHidden == true)
                {
                    _bIsHidden = value;
                    if (!_bFirstReloadDone) _bNeedsReload = true;
                    Reload();
                }
                else
                {
                    _bIsHidden = value;
                }
            }
        }

        private void _chkExplicitDeactivatePDOs_CheckedChanged(object sender, EventArgs e)
        {
            // Ignores changes made by Reload itself.
            if (_bReloadActive)
                return;

            try
            {
                System.Windows.Forms.Cursor.Current = Cursors.WaitCursor;

                // Save changed SDOs
                if (_bChanged)
                {
                    // Unsaved list edits are saved first, because the regeneration below rebuilds
                    // the list from the device.
                    Editor.ConnectorEditorFrame?.Editor.Save(true);
                }

                // Marks the page as changed and supplies the connector; without one, the editor is
                // reloaded and nothing is written.
                IConnector connector = SetProjectChange();

                if (connector == null)
                    return;

                //ExpertPDO::ExplicitDeactivatePDOs
                IParameter explicitDeactivatePDOParam = null;

                IConverterToIEC converter = APEnvironment.LanguageModelMgr.GetConverterToIEC(true, true, DisplayMode.Text);

                // A missing parameter is created in the "CAN-Parameter" section as a BOOL with
                // download switched off. If the parameter set cast or the string table fails, no
                // parameter is created and only the regeneration below runs.
                if (!connector.HostParameterSet.Contains(CANConstants.CAN_DEVICE_EXPLICITDEACTIVATEPDO))
                {
                    IParameterSet2 parameterset = null;
                    IStringTable stringtable = null;
                    try
                    {
                        parameterset = (IParameterSet2)connector.HostParameterSet;
                        stringtable = parameterset.StringTable;
                    }
                    catch (Exception)//cast of paramset/stringtable failed
                    {
                    }
                    IParameterSection2 section = ParameterHelper.GetOrCreateSection(parameterset, null, "CAN-Parameter");
                    if (section != null && stringtable != null)
                    {
                        const string textId = CANConstants.CAN_PARAMETER_EXPLICITDEACTIVATEPDO;
                        var sdoTimeoutDescription = stringtable.CreateStringRef("", "", "");
                        var sdoTimeoutName = stringtable.CreateStringRef("", textId, "Explicit Deactivate PDOs");

                        explicitDeactivatePDOParam = parameterset.AddParameter(CANConstants.CAN_DEVICE_EXPLICITDEACTIVATEPDO, sdoTimeoutName, sdoTimeoutDescription, AccessRight.Read, AccessRight.ReadWrite, ChannelType.None, "std:BOOL", section);
                        // set PSD for new Parameter
                        if (explicitDeactivatePDOParam is IParameter4)
                            (explicitDeactivatePDOParam as IParameter4).SetDownload(false);
                    }
                }
                else
                {
                    explicitDeactivatePDOParam = connector.HostParameterSet.GetParameter(CANConstants.CAN_DEVICE_EXPLICITDEACTIVATEPDO);
                }
                if (explicitDeactivatePDOParam != null)
                {
                    // The IEC converter writes the checkbox state as boolean literal text.
                    explicitDeactivatePDOParam.Value = converter.GetBoolean(_chkWriteAllPDOObjects.Checked);
                }

                // Same as save button PDO-Configuration
                _sdohelper = new SDOHelper(connector.GetDeviceObject(), true, true, Editor.EDSHelper);
                // Rebuilds the helper from the connector's device, regenerates and saves the SDOs,
                // and redisplays them, so that the list reflects the new flag before the editor
                // saves.
                _sdohelper.GenerateAndSaveSDOs();
                ShowSDOList();

                Editor.ConnectorEditorFrame?.Editor.Save(true);
            }
            catch
            {
                // Any exception aborts the rest of the handler without a message; the finally
                // block still restores the cursor.
                return;
            }
            finally
            {
                System.Windows.Forms.Cursor.Current = Cursors.Arrow;
            }
        }

        private void _editToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Each context menu item forwards to its toolbar handler, so the same enabled-state
            // guards and prompts apply.
            _btEdit_Click(sender, e);
        }

        private void _deleteToolStripMenuItem_Click(object sender, EventArgs e)
        {
            _btDelete_Click(sender, e);
        }

        private void _moveUpToolStripMenuItem_Click(object sender, EventArgs e)
        {
            _btMoveUp_Click(sender, e);
        }

        private void _moveDownToolStripMenuItem_Click(object sender, EventArgs e)
        {
            _btMoveDown_Click(sender, e);
        }

        private void _addSDOToolStripMenuItem_Click(object sender, EventArgs e)
        {
            _btNew_Click(sender, e);
        }

        private void _contextMenuStrip_Opening(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // Refreshes the command states from the current selection just before the menu
            // appears.
            _parametersTree_SelectionChanged(sender, e);
        }

        private void _parametersTree_KeyDown(object sender, KeyEventArgs e)
        {
            // Enter opens the edit dialog when editing is allowed and is marked handled in either
            // case.
            if (e.KeyCode == Keys.Return)
            {
                // Open the edit params dialog
                if (_btEdit.Enabled)
                {
                    _btEdit_Click(sender, e);
                }
                e.Handled = true;
            }

            // The Apps key opens the context menu at the first selected row's top-left corner.
            if (e.KeyData == Keys.Apps && (_parametersTree.SelectedNodes.Count > 0))
            {
                System.Drawing.Point pNode = _parametersTree.SelectedNodes[0].Bounds.Location;
                _contextMenuStrip.Show(_parametersTree, pNode);
            }
        }

        private void _ckbCreateAllSDO_CheckedChanged(object sender, EventArgs e)
        {
            try
            {
                // Returning here still runs the finally block, which then leaves the cursor alone
                // because a reload is active.
                if (_bReloadActive)
                    return;

                System.Windows.Forms.Cursor.Current = Cursors.WaitCursor;

                // Save changed SDOs
                if (_bChanged)
                {
                    Editor.ConnectorEditorFrame?.Editor.Save(true);
                }

                // Create Connector
                IConnector connector = SetProjectChange();
                if (connector == null)
                    return;
                IDeviceObject deviceToModify = connector.GetDeviceObject();

                // Apply Changes to Project & Editor
                SDOHelper.CreateAllSDOs(deviceToModify, Editor.EDSHelper, _ckbCreateAllSDO.Checked);
                _sdohelper = new SDOHelper(deviceToModify, true, true, Editor.EDSHelper);
                ShowSDOList();
                SetProjectChange();

                Editor.ConnectorEditorFrame?.Editor.Save(true);
            }
            catch
            {
                return;
            }
            finally
            {
                if (!_bReloadActive)
                    System.Windows.Forms.Cursor.Current = Cursors.Arrow;
            }

        }

        /// <summary>
        /// Follows the same flush, write, regenerate and save sequence as the explicit PDO handler,
        /// but on the safety connector.
        /// </summary>
        private void _chkWriteAllSRDOObjects_CheckedChanged(object sender, EventArgs e)
        {
            try
            {
                if (_bReloadActive)
                    return;

                System.Windows.Forms.Cursor.Current = Cursors.WaitCursor;

                // Save changed SDOs
                if (_bChanged)
                {
                    Editor.ConnectorEditorFrame?.Editor.Save(true);
                }

                // Create Connector
                IConnector connector = SetProjectChange();
                if (connector == null)
                    return;

                // Now get Safety Connection from
                connector = CANHelper.GetSafetyRemoteDeviceConnector(connector.GetDeviceObject());
                IParameter generalWriteSRDOParam = connector.HostParameterSet.GetParameter(0);
                if (generalWriteSRDOParam != null)
                    generalWriteSRDOParam.Value = _chkWriteAllSRDOObjects.Checked.ToString().ToUpperInvariant();

                _sdohelper = new SDOHelper(connector.GetDeviceObject(), true, true, Editor.EDSHelper);
                _sdohelper.GenerateAndSaveSDOs();
                ShowSDOList();

                Editor.ConnectorEditorFrame?.Editor.Save(true);
            }
            catch
            {
                return;
            }
            finally
            {
                if (!_bReloadActive)
                    System.Windows.Forms.Cursor.Current = Cursors.Arrow;
            }
        }

        #region ICommands Members

        public bool CanDelete
        {
            // Mirrors the Delete button, so read-only or empty selections report false.
            get { return _btDelete.Enabled; }
        }

        public bool CanSelectAll
        {
            // Select All is offered only while focus is inside the tree.
            get { return _parametersTree.ContainsFocus; }
        }

        public void SelectAll()
        {
            try
            {
                _parametersTree.BeginUpdate();
                // Marks every top-level row as selected inside one update block.
                foreach (TreeTableViewNode item in _parametersTree.Nodes)
                    item.Selected = true;
            }
            finally
            {
                _parametersTree.EndUpdate();
            }
        }

        public void DeleteSelectedItems()
        {
            // Goes through the normal delete handler, including its enabled check and confirmation
            // prompt.
            _btDelete_Click(this, EventArgs.Empty);
        }

        #endregion
    }
}

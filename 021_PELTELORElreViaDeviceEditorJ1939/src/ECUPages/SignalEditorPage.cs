/*
 * Shows a split view for one connector's J1939 parameter groups and their signals: a tree on the
 * left and a property grid for the selection on the right. The constructor flag fixes whether the
 * page handles the transmit side or the receive side. Reload loads the groups into the helper's
 * PgList and rebuilds the tree model from that list. Toolbar buttons, property edits, clipboard
 * commands and floating data layout editors all change those same group objects and set the change
 * flag. Save writes the list back to the connector on commit. SetEditor must run before Reload or
 * Save, and Reload must run before any edit, because Reload creates the tree model.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using PELTELOR.ElreVia.Controls.Collections;
using PELTELOR.ElreVia.Controls.Common;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.DeviceEditor;
using PELTELOR.ElreVia.DeviceEditorJ1939.Controls.PropertyGridHelper;
using static PELTELOR.ElreVia.DeviceEditorJ1939.DAOLayer.Signal;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.DeviceEditorJ1939.DAOLayer;
using PELTELOR.ElreVia.DeviceEditorCANbusDevice.EditorPages;

namespace PELTELOR.ElreVia.DeviceEditorJ1939.ECUPages
{
    public class SignalEditorPage : EditorPageBase, IEditorPageAppearance3, IHasAssociatedOnlineHelpTopic2, IVisibleEditor, PELTELOR.ElreVia.DeviceEditorCANbusDevice.ICommands
    {
        /// <summary>
        /// Holds the group list that the tree shows and that Save writes back; every add and delete
        /// on this page goes through its PgList.
        /// </summary>
        private readonly J1939PGConfigHelper _pgHelper;
        /// <summary>
        /// Set once in the constructor; selects the transmit behaviour (true) or the receive
        /// behaviour (false) for filtering, flags, page name and help topic.
        /// </summary>
        private readonly bool _bTxSignals;

        /// <summary>
        /// Replaced with a new instance on every ReloadPgList, so any handler that uses it needs a
        /// reload to have run first.
        /// </summary>
        private ConfigPgSelectModel _model;

        #region IEditorPage

        /// <summary>
        /// True while Reload runs, so that SetProjectChange does not treat loading as a user edit.
        /// </summary>
        bool _bReloadActive;

        /// <summary>
        /// True while Save writes to the connector, so _ehParameterChanged ignores the parameter
        /// changes that the save itself raises.
        /// </summary>
        bool _bSaveActive;

        /// <summary>
        /// Set by SetProjectChange and cleared by a committing Save; while it is false, Save(true)
        /// writes nothing.
        /// </summary>
        bool _bChanged;

        /// <summary>
        /// Taken from the associated device in SetEditor and updated by the local-device parameter;
        /// it decides which group types are kept and which properties are hidden.
        /// </summary>
        private bool _bLocalDevice;

        public IConnectorEditor Editor
        {
            get; private set;
        }
        #endregion

        /// <summary>
        /// Starts true so the first Reload loads; after that, only a relevant parameter change sets
        /// it again.
        /// </summary>
        bool _bNeedsReload = true;

        private bool _bIsOnline;

        /// <summary>
        /// Holds at most one open layout editor per group, keyed by the group object. Entries are
        /// removed on close, on delete and when the handle is destroyed.
        /// </summary>
        private readonly Dictionary<ConfigParameterGroup, EditPg> _dataLayoutEditors = new Dictionary<ConfigParameterGroup, EditPg>();

        /// <summary>
        /// The signal whose PropertyValueChanged event is currently subscribed, so the subscription
        /// can be removed when the selection moves.
        /// </summary>
        private ConfigSignalNode _currentEditSignal;

        private IContainer components;
        private RPropertyGrid _propertyGrid;
        private SplitContainer splitContainer1;
        private TreeTableView _PGList;
        private ToolStrip _toolStrip;
        private ToolStripButton _btAddPG;
        private ToolStripButton _btAddSignal;
        private ToolStripButton _btDelete;
        private ToolStripButton _btDataLayoutEditor;

        /// <summary>
        /// Add Signal starts enabled here, but UpdateButtons takes over as soon as the selection or
        /// online state changes.
        /// </summary>
        public SignalEditorPage(bool txSignals)
        {
            InitializeComponent();
            _toolStrip.Renderer = new ProfessionalToolStripRenderer();

            _bTxSignals = txSignals;
            _btAddSignal.Enabled = true; 
            _pgHelper = new J1939PGConfigHelper(_bTxSignals);
        }

        /// <summary>
        /// Reads through Editor, so it throws a NullReferenceException until SetEditor has supplied
        /// an editor.
        /// </summary>
        public int ConnectorId { get { return Editor.ConnectorId; } }

        /// <summary>
        /// Raises a Changed event on the model for each selected node, passing its parent and its
        /// position under that parent (-1 for a top-level group). The tree rows and any open layout
        /// editor then pick up the edited value.
        /// </summary>
        private void OnPropertyValueChanged(object s, System.Windows.Forms.PropertyValueChangedEventArgs e)
        {
            foreach (TreeTableViewNode node in _PGList.SelectedNodes)
            {
                int index = -1;
                ITreeTableNode modelNode = _PGList.GetModelNode(node);

                if (modelNode.Parent != null)
                {
                    index = modelNode.Parent.GetIndex(modelNode);
                }

                _model.RaiseChanged(new TreeTableModelEventArgs(modelNode.Parent, index, modelNode));
            }
            _propertyGrid.Refresh();
            SetProjectChange();
        }

        /// <summary>
        /// Node types other than group and signal leave the grid showing its previous object.
        /// </summary>
        private void SetPropertyGrid(TreeTableViewNode node)
        {
            ITreeTableNode modelNode = _PGList.GetModelNode(node);

            if (modelNode is ConfigPgNode s)
            {
                _propertyGrid.SelectedObject = s.ItemData.PropertyList;
            }
            else if (modelNode is ConfigSignalNode sn)
            {
                _propertyGrid.SelectedObject = sn.ItemData.PropertyList;
            }
        }

        #region IEditorPage Members

        /// <summary>
        /// Passing null detaches the parameter handler and clears Editor. Any other value stores
        /// it, subscribes to parameter changes and reads the local-device flag from the associated
        /// device.
        /// </summary>
        internal void SetEditor(IConnectorEditor editor)
        {
            if (editor == null && Editor != null)
            {
                if (Editor.ConnectorEditorFrame != null)
                    Editor.ConnectorEditorFrame.ParameterChanged -= _ehParameterChanged;
                Editor = null;
            }
            else
            {
                Editor = editor;
                if (Editor?.ConnectorEditorFrame != null)
                {
                    Editor.ConnectorEditorFrame.ParameterChanged += _ehParameterChanged;
                    _bLocalDevice = J1939Helper.IsLocalDevice(Editor.ConnectorEditorFrame.GetAssociatedDeviceObject(false));
                }
            }
        }

        /// <summary>
        /// When the local-device parameter changes, the helper and the tree are rebuilt at once.
        /// Otherwise, only ids in this page's range mark the page for the next Reload. The transmit
        /// side takes ids from FIRST_TXPG_OFFLINE_ID up to FIRST_RXPG_OFFLINE_ID; the receive side
        /// takes ids from FIRST_RXPG_OFFLINE_ID upward.
        /// </summary>
        private void _ehParameterChanged(object sender, ParameterChangedEventArgs e)
        {
            // The save itself changes connector parameters; reacting to them would trigger a
            // needless reload.
            if (_bSaveActive) return;

            if (e.Parameter.Id == J1939Constants.ECU_LOCALDEVICE)
            {
                IConverterFromIEC converter = APEnvironment.LanguageModelMgr.GetConverterFromIEC();
                SetProjectChange();
                _bLocalDevice = converter.GetBoolean(e.Parameter.Value);
                _pgHelper.OnLocalDeviceChanged(Editor.ConnectorEditorFrame.GetConnector(Editor.ConnectorId, true));
                ReloadPgList();
            }
            else if (_bTxSignals)
            {
                // Ids where (id - 3) is a multiple of 4, such as 7 or 11, are skipped for both
                // directions, as are ids outside the transmit range.
                if (e.Parameter.Id < J1939Constants.FIRST_TXPG_OFFLINE_ID || e.Parameter.Id >= J1939Constants.FIRST_RXPG_OFFLINE_ID || (e.Parameter.Id - 3L) % 4 == 0) return;
            }
            else if (e.Parameter.Id < J1939Constants.FIRST_RXPG_OFFLINE_ID || (e.Parameter.Id - 3L) % 4 == 0)
            {
                return;
            }

            _bNeedsReload = true;
        }

        public override string PageName
        { get { return _bTxSignals ? Strings.DeviceTxSignalsPageName : Strings.DeviceRxSignalsPageName; } }

        /// <summary>
        /// 1 identifies the transmit page and 2 the receive page.
        /// </summary>
        public override byte EditorPageSelectionIdentifier { get { return _bTxSignals ? (byte)1 : (byte)2; } }

        /// <summary>
        /// Packs the group index into the upper 16 bits and the signal index into the lower 16
        /// bits. For example, group 3 and signal 5 give 0x00030005, and two ushort.MaxValue values
        /// give uint.MaxValue, which means nothing selected.
        /// </summary>
        internal static uint EncodePosition(ushort pgIndex, ushort signalIndex)
        {
            return (((uint)pgIndex) << 16) + (uint)(signalIndex & 0xFFFF);
        }

        /// <summary>
        /// An IndexOf result of -1 casts to 0xFFFF, so an item missing from its list encodes the
        /// same as no item.
        /// </summary>
        internal static uint EncodePosition(List<ConfigParameterGroup> parameterGroups, ConfigParameterGroup pg, ConfigSignal signal)
        {
            var iPgIndex = pg != null ? parameterGroups.IndexOf(pg) : ushort.MaxValue;
            var iSignalIndex = signal != null && pg != null ? pg.SignalList.IndexOf(signal) : ushort.MaxValue;
            return EncodePosition((ushort)iPgIndex, (ushort)iSignalIndex);
        }

        /// <summary>
        /// The inverse of EncodePosition: the upper half gives the group index and the lower half
        /// gives the signal index. The result is always true.
        /// </summary>
        internal static bool DecodePosition(uint editorPosition, out ushort pgIndex, out ushort signalIndex)
        {
            pgIndex = (ushort)(editorPosition >> 16);
            signalIndex = (ushort)(editorPosition);

            return true;
        }

        /// <summary>
        /// uint.MaxValue decodes to 0xFFFF for both indices, meaning no selection.
        /// </summary>
        private uint _editorPagePosition = uint.MaxValue;
        public override uint EditorPagePosition
        {
            // Only the first selected node is encoded. A selected group leaves the signal half at
            // 0xFFFF; a selected signal encodes its parent's index and its own index among the
            // siblings.
            get
            {
                ushort pgIndex = ushort.MaxValue;
                ushort signalIndex = ushort.MaxValue;
                TreeTableViewNode selectedNode = _PGList.SelectedNodes.Count > 0 ? _PGList.SelectedNodes[0] : null;
                if (selectedNode != null)
                {
                    ITreeTableNode modelNode = _PGList.GetModelNode(selectedNode);
                    switch (modelNode)
                    {
                        case ConfigPgNode _:
                            pgIndex = (ushort)_PGList.Nodes.IndexOf(selectedNode);
                            break;

                        case ConfigSignalNode _:
                            TreeTableViewNode pgViewNode = selectedNode.Parent;
                            pgIndex = (ushort)_PGList.Nodes.IndexOf(pgViewNode);
                            signalIndex = (ushort)pgViewNode.Nodes.IndexOf(selectedNode);
                            break;
                    }
                }

                _editorPagePosition = EncodePosition(pgIndex, signalIndex);
                return _editorPagePosition;
            }
            // Clears the selection, then selects the encoded group, or expands it and selects the
            // encoded signal. If the signal index is too large, the group is expanded but nothing
            // is selected. A group index of 0xFFFF or one past the end selects nothing.
            set
            {
                _editorPagePosition = value;
                if (_PGList == null)
                    return;

                // Unselecting item 0 removes it from SelectedNodes, so the loop ends when the
                // collection is empty.
                while (_PGList.SelectedNodes.Count > 0)
                    _PGList.SelectedNodes[0].Selected = false;

                DecodePosition(_editorPagePosition, out ushort pgIndex, out ushort signalIndex);
                if (pgIndex < ushort.MaxValue && pgIndex < _PGList.Nodes.Count)
                {
                    TreeTableViewNode pgViewNode = _PGList.Nodes[pgIndex];
                    if (signalIndex < ushort.MaxValue)
                    {
                        pgViewNode.Expand();
                        if (signalIndex < pgViewNode.Nodes.Count)
                            pgViewNode.Nodes[signalIndex].Selected = true;
                    }
                    else
                    {
                        pgViewNode.Selected = true;
                    }
                    _PGList.Focus();
                }
            }
        }

        #endregion

        #region IEditorPageAppearance Members

        public string PageIdentifier
        {
            get { return "SignalEditorPage"; }
        }

        public bool HasOnlineMode
        {
            get { return false; }
        }

        /// <summary>
        /// These controls stay usable in online mode; the IsOnline setter makes them read-only
        /// itself instead.
        /// </summary>
        public System.Collections.Generic.IList<Control> OnlineModeExcludeList
        {
            get
            {
                return new List<Control>() { _PGList, _propertyGrid, _toolStrip };
            }
        }

        public bool IsOnline
        {
            get
            {
                return _bIsOnline;
            }
            // Switching modes makes the grid, the tree and every open layout editor read-only or
            // editable. It updates the buttons and raises Changed on each top-level node with
            // index -1 so the rows repaint.
            set
            {
                if (_bIsOnline == value)
                    return;

                _bIsOnline = value;
                _propertyGrid.ReadOnly = _bIsOnline;
                _propertyGrid.Refresh();

                UpdateButtons();

                _PGList.ReadOnly = _bIsOnline;
                for (int i = 0; i < _PGList.Model.Sentinel.ChildCount; ++i)
                {
                    ITreeTableNode childNode = _PGList.Model.Sentinel.GetChild(i);
                    _PGList.Model.RaiseChanged(new TreeTableModelEventArgs(childNode.Parent, -1, childNode));
                }

                foreach (var editor in _dataLayoutEditors.Values)
                {
                    editor.Readonly = IsOnline;
                }
            }
        }
        #endregion

        #region IEditorPage Members

        /// <summary>
        /// Runs only when a reload is pending. The connector is fetched with false here, while Save
        /// uses true.
        /// </summary>
        public void Reload()
        {
            if (_bNeedsReload == false)
                return;
            _bNeedsReload = false;

            _bReloadActive = true;

            _pgHelper.LoadPGsFromConfig(Editor.ConnectorEditorFrame.GetConnector(ConnectorId, false));

            ReloadPgList();

            UpdateButtons();

            _bReloadActive = false;
        }

        /// <summary>
        /// Calls without bCommit do nothing. Clearing _bChanged before writing means a save that
        /// throws still leaves the page marked as saved.
        /// </summary>
        public void Save(bool bCommit, UniqueVariableCreator variableCreator)
        {
            if (bCommit)
            {
                if (_bChanged == false)
                    return;
                _bSaveActive = true;
                _bChanged = false;
                IConnector connector = Editor.ConnectorEditorFrame.GetConnector(ConnectorId, true);
                _pgHelper.SavePGsToConfig(connector, variableCreator);
                _bSaveActive = false;
            }
        }


        #endregion

        /// <summary>
        /// Ignored during Reload, so filling the tree does not count as a user edit.
        /// </summary>
        private void SetProjectChange()
        {
            if (!_bReloadActive)
            {
                _bChanged = true;
                Editor.ConnectorEditorFrame.GetConnector(ConnectorId, true);
            }
        }

        /// <summary>
        /// Filters the groups by device role, then adds the rest to the helper list and the tree.
        /// The local receive side drops BROADCAST groups, a non-local device drops P2P groups, and
        /// the local transmit side keeps all of them. The list passed in is modified by this
        /// filtering.
        /// </summary>
        private void AddParameterGroups(List<ConfigParameterGroup> parameterGroups)
        {
            if (_bLocalDevice && !_bTxSignals)
            {
                parameterGroups.RemoveAll(pg => pg.Type == DAOLayer.ParameterGroup.PGType.BROADCAST);
            }
            else if (!_bLocalDevice)
            {
                parameterGroups.RemoveAll(pg => pg.Type == DAOLayer.ParameterGroup.PGType.P2P);
            }

            // If nothing is left after filtering, the method returns without touching the
            // selection or marking a change.
            if (parameterGroups.Count == 0)
            {
                return;
            }

            _PGList.BeginUpdate();
            // Deselecting first means the newly added groups become the entire selection.
            _PGList.DeselectAll();

            try
            {
                foreach (var pg in parameterGroups)
                {
                    // For example, on a local transmit page SupportOtherPgTypes is true and
                    // HideTxProperties is false; on any receive page HideTxProperties is true.
                    pg.IsTxPg = _bTxSignals;
                    pg.SupportOtherPgTypes = _bLocalDevice && _bTxSignals;
                    pg.HideTxProperties = !_bLocalDevice || !_bTxSignals;

                    pg.SignalList.ForEach(signal => signal.EnableConversion = true);

                    _pgHelper.PgList.Add(pg);

                    ConfigPgNode node = _model.AddConfigPgNode(pg);
                    TreeTableViewNode viewNode = _PGList.GetViewNode(node);
                    if (viewNode != null)
                    {
                        viewNode.Selected = true;
                    }
                }
            }
            finally
            {
                _PGList.EndUpdate();
            }

            SetProjectChange();
        }

        /// <summary>
        /// Opens the group picker with the manager's current database path, or an empty path if
        /// there is no manager. Each picked group is wrapped in a new ConfigParameterGroup for this
        /// direction.
        /// </summary>
        private void _btAddPG_Click(object sender, EventArgs e)
        {
            string databasePath = string.Empty;
            var manager = J1939Helper.GetJ1939ManagerDevice(Editor.ConnectorEditorFrame.GetAssociatedDeviceObject(false));
            if (manager != null)
            {
                databasePath = J1939Helper.GetCurrentDatabasePath(manager);
            }

            bool localDevice = J1939Helper.IsLocalDevice(Editor.ConnectorEditorFrame.GetAssociatedDeviceObject(false));
            using (AddPGDialog dlg = new AddPGDialog(databasePath, localDevice, _bTxSignals))
            {
                if (dlg.ShowDialog() != DialogResult.OK)
                    return;

                IEnumerable<ConfigParameterGroup> addedGroups = dlg.GetSelectedPGs().Select(pg => new ConfigParameterGroup(_bTxSignals, pg));
                AddParameterGroups(addedGroups.ToList());
            }
        }

        /// <summary>
        /// Rebuilds the tree from the helper's list under BeginUpdate. On the transmit side of a
        /// non-local device, P2P groups are skipped. The grid is cleared because the nodes it
        /// pointed into no longer exist.
        /// </summary>
        private void ReloadPgList()
        {
            try
            {
                _PGList.BeginUpdate();
                _PGList.Clear();

                _model = new ConfigPgSelectModel(_PGList, _bLocalDevice);
                for (int i = 0; i < _pgHelper.PgList.Count; i++)
                {
                    var pg = _pgHelper.PgList[i];
                    if (!_bTxSignals || _bLocalDevice || pg.Type != DAOLayer.ParameterGroup.PGType.P2P)
                    {
                        pg.SupportOtherPgTypes = _bLocalDevice && _bTxSignals;
                        _model.AddConfigPgNode(pg);
                        // Here HideTxProperties depends only on the local-device flag, whereas
                        // AddParameterGroups also takes the direction into account.
                        pg.HideTxProperties = !_bLocalDevice;
                    }
                }

                _PGList.Model = _model;
                // Subscribed after the model is assigned, so adding nodes during the build above
                // does not reach OnModelChanged.
                _model.Changed += OnModelChanged;
                _PGList.Refresh();

                _propertyGrid.SelectedObject = null;
            }
            finally
            {
                _PGList.EndUpdate();
            }
        }

        /// <summary>
        /// Marks the project changed and forwards the change to the layout editor of the affected
        /// group. That group is the event's parent if it is a group node, otherwise its child.
        /// </summary>
        private void OnModelChanged(object sender, TreeTableModelEventArgs e)
        {
            _propertyGrid.Refresh();

            SetProjectChange();

            var pgNode = e.Parent as ConfigPgNode ?? e.Child as ConfigPgNode;
            var dataLayoutEditor = GetDataLayoutEditor(pgNode);
            dataLayoutEditor?.PgListRaiseModelChanged();
        }

        private EditPg GetDataLayoutEditor(ConfigPgNode node)
        {
            var pg = node?.ItemData;
            if (pg != null && _dataLayoutEditors.TryGetValue(pg, out EditPg editor))
            {
                return editor;
            }

            return null;
        }

        /// <summary>
        /// A selected group wins straight away. Otherwise the parent of the first selected signal
        /// is used, and null is returned when neither is selected.
        /// </summary>
        private ConfigPgNode GetPossibleNodeForAddingSignals()
        {
            ConfigPgNode pgNode = null;
            ConfigSignalNode sigNode = null;
            foreach (var item in _PGList.SelectedNodes.Select(node => _PGList.GetModelNode(node)))
            {
                if (item is ConfigPgNode node)
                {
                    pgNode = node;
                    break;
                }

                if (item is ConfigSignalNode signalNode && sigNode == null)
                {
                    sigNode = signalNode;
                }
            }

            if (pgNode == null && sigNode != null)
            {
                pgNode = sigNode.Parent as ConfigPgNode;
            }

            return pgNode;
        }

        /// <summary>
        /// Appends the signals to the group, setting each link's PGN to the group's, and re-sorts
        /// the whole list by bit position. The child nodes are then rebuilt and each new signal is
        /// selected at its sorted index. For example, adding a signal at bit 8 to signals at bits 0
        /// and 16 selects the node at index 1.
        /// </summary>
        private void AddSignals(ConfigPgNode parentNode, List<ConfigSignal> signals)
        {
            if (parentNode == null)
            {
                return;
            }

            var pg = parentNode.ItemData;

            _PGList.BeginUpdate();
            _PGList.DeselectAll();

            try
            {
                foreach (var signal in signals)
                {
                    if (signal.Link == null)
                    {
                        signal.Link = new PGLink();
                    }
                    signal.Link.Pgn = parentNode.ItemData.uiPGN;
                    pg.SignalList.Add(signal);
                }
                // List.Sort is not stable, so signals with equal bit positions may change order.
                pg.SignalList.Sort(Comparer<ConfigSignal>.Create((x, y) => x.Link.BitPos.CompareTo(y.Link.BitPos)));

                // The child nodes are rebuilt from SignalList before the structure event, because
                // the selection loop below looks up nodes by their index in that list.
                parentNode.UpdateChildNodes();
                _model.RaiseStructureChanged(new TreeTableModelEventArgs(parentNode, -1, null));

                foreach (var signal in signals)
                {
                    ITreeTableNode signalNode = parentNode.GetChild(pg.SignalList.IndexOf(signal));
                    TreeTableViewNode node = _PGList.GetViewNode(signalNode);
                    if (node != null)
                    {
                        node.Selected = true;
                    }
                }

                var dataLayoutEditor = GetDataLayoutEditor(parentNode);
                dataLayoutEditor?.PgListAddSignal();
            }
            finally
            {
                _PGList.EndUpdate();
            }

            _PGList.Refresh();
            SetProjectChange();
        }

        /// <summary>
        /// Places each picked signal right after the group's current last signal and passes the
        /// batch to AddSignals. Nothing is added if no group or signal is selected.
        /// </summary>
        private void _btAddSignal_Click(object sender, EventArgs e)
        {
            string databasePath = string.Empty;
            var manager = J1939Helper.GetJ1939ManagerDevice(Editor.ConnectorEditorFrame.GetAssociatedDeviceObject(false));
            if (manager != null)
            {
                databasePath = J1939Helper.GetCurrentDatabasePath(manager);
            }

            using (AddSignalDialog dlg = new AddSignalDialog(databasePath, _bTxSignals))
            {
                if (dlg.ShowDialog() != DialogResult.OK)
                    return;

                List<ConfigSignal> signals = dlg.GetSelectedSignals();
                var possibleNode = GetPossibleNodeForAddingSignals();
                if (possibleNode == null)
                {
                    return;
                }

                _PGList.DeselectAll();

                var pg = possibleNode.ItemData;
                // The group's list is not extended inside this loop, so every signal in one batch
                // gets the same start bit.
                foreach (ConfigSignal signal in signals)
                {
                    if (signal.Link == null)
                    {
                        signal.Link = new PGLink();
                    }

                    if (pg.SignalList.Count > 0)
                    {
                        var lastSignal = pg.SignalList[pg.SignalList.Count - 1];
                        // For example, a last signal at bit 8 with size 16 gives start bit 24. The
                        // ushort cast wraps sums above 65535.
                        signal.Link.BitPos = (ushort)(lastSignal.Link.BitPos + lastSignal.usBitSize);
                    }
                    else
                    {
                        signal.Link.BitPos = 0;
                    }
                    signal.EnableConversion = true;
                }

                AddSignals(possibleNode, signals);
            }
        }

        //.entfernt ausgewählten TreeneTableViewNode
        public void DeleteSelectedItems()
        {
            // With nothing selected, the method returns before BeginUpdate, so no EndUpdate is
            // needed.
            if (_PGList.SelectedNodes.Count <= 0)
            {
                return;
            }
            HashSet<ConfigPgNode> deletedPgNodes = new HashSet<ConfigPgNode>();
            _PGList.BeginUpdate();

            try
            {
                HashSet<ConfigPgNode> affectedPgNodes = new HashSet<ConfigPgNode>();
                foreach (TreeTableViewNode node in _PGList.SelectedNodes)
                {
                    var deletedNode = _PGList.GetModelNode(node);

                    // A deleted group is removed from both the helper list and the model, and its
                    // open layout editor, if any, is closed.
                    if (deletedNode is ConfigPgNode pgNode)
                    {
                        _pgHelper.PgList.Remove(pgNode.ItemData);
                        _model.RemoveConfigPgNode(pgNode);
                        var dataLayoutEditor = GetDataLayoutEditor(pgNode);
                        if (dataLayoutEditor == null)
                        {
                            continue;
                        }

                        CloseDataLayoutEditor(dataLayoutEditor);
                    } 
                    else if (deletedNode is ConfigSignalNode signalNode)
                    {
                        var parentPgNode = signalNode.Parent as ConfigPgNode;
                        if (parentPgNode != null)
                        {
                            // Signals are removed from the data list here. Their parent nodes are
                            // rebuilt only once, after the loop, so several signals of one group
                            // cost a single rebuild.
                            parentPgNode.ItemData.SignalList.Remove(signalNode.ItemData);
                            affectedPgNodes.Add(parentPgNode);
                            deletedPgNodes.Add(parentPgNode);
                        }
                    }
                }
                
                foreach (var node in affectedPgNodes.ToList())
                {
                    node.UpdateChildNodes();
                    _model.RaiseStructureChanged(new TreeTableModelEventArgs(node, -1, null));
                }

                foreach (var pgNode in deletedPgNodes)
                {
                    var dataLayoutEditor = GetDataLayoutEditor(pgNode);
                    dataLayoutEditor?.PgListDeleteSignal();
                }

                _PGList.Refresh();

                UpdateButtons();
            }
            finally
            {
                _PGList.EndUpdate();
            }

            SetProjectChange();
        }

        /// <summary>
        /// Removes the entry before closing, so the Remove in OnDataEditorClosing finds nothing
        /// left to remove.
        /// </summary>
        private void CloseDataLayoutEditor(EditPg editor)
        {
            if (editor == null)
            {
                return;
            }

            _dataLayoutEditors.Remove(editor.SelectedPg);
            editor.Close();
            editor.Dispose();
        }

        private void _btDelete_Click(object sender, EventArgs e)
        {
            DeleteSelectedItems();
        }

        /// <summary>
        /// Add Signal needs exactly one selected node and offline mode; Delete needs any selection
        /// and offline mode. The layout editor button depends only on a single selection, so it
        /// also works online.
        /// </summary>
        private void UpdateButtons()
        {
            if (_PGList.SelectedNodes.Count > 0)
            {
                _btAddSignal.Enabled = _PGList.SelectedNodes.Count == 1 && !IsOnline;
                _btDelete.Enabled = !IsOnline;
            }
            else
            {
                _btDelete.Enabled = false;
                _btAddSignal.Enabled = false;
            }

            _btDataLayoutEditor.Enabled = _PGList.SelectedNodes.Count == 1;
            _btAddPG.Enabled = !IsOnline;
        }

        #region handle selected items

        /// <summary>
        /// The previous signal's handler is removed first, so at most one signal's property changes
        /// are watched at a time.
        /// </summary>
        private void _PGList_SelectionChanged(object sender, EventArgs e)
        {
            if (_currentEditSignal != null)
            {
                _currentEditSignal.ItemData.PropertyList.PropertyValueChanged -= OnSignalPropertyChanged;
                _currentEditSignal = null;
            }

            UpdateButtons();

            if (_PGList.SelectedNodes.Count == 1)
            {
                OnOneItemSelected();
            }

            else if (_PGList.SelectedNodes.Count > 1)
            {
                OnMultiSelect();
            }

            else
            {
                _propertyGrid.SelectedObject = null;
            }
        }

        /// <summary>
        /// Any selected top-level node empties the grid. Otherwise the selected signals, possibly
        /// from several groups, are edited together through one combined property list.
        /// </summary>
        private void OnMultiSelect()
        {
            List<ConfigSignal> signals = new List<ConfigSignal>();
            foreach (var node in _PGList.SelectedNodes)
            {
                if (node.Parent == null)
                {
                    signals = null;
                    break;
                }

                if (_PGList.GetModelNode(node) is ConfigSignalNode signal)
                {
                    signals.Add(signal.ItemData);
                }
            }

            _propertyGrid.SelectedObject = signals == null ? null : new SignalMultiSelectGroup(signals).PropertyList;
        }

        /// <summary>
        /// Shows the node in the grid and, for a signal, moves the selection in its group's layout
        /// editor and starts watching its property changes.
        /// </summary>
        private void OnOneItemSelected()
        {
            TreeTableViewNode node = _PGList.SelectedNodes[0];

            SetPropertyGrid(node);

            if (node == null)
                return;

            // handle signal node
            if (!(_PGList.GetModelNode(node) is ConfigSignalNode signal))
            {
                return;
            }

            var dataLayoutEditor = GetDataLayoutEditor(signal.Parent as ConfigPgNode);
            dataLayoutEditor?.RaiseSelectionChanged(signal.ItemData);

            signal.ItemData.PropertyList.PropertyValueChanged += OnSignalPropertyChanged;
            _currentEditSignal = signal;
        }

        #endregion

        /// <summary>
        /// A change to Start or Size re-sorts the first selected node's siblings by bit position,
        /// so the list keeps its bit order. Other changes only repaint.
        /// </summary>
        private void OnSignalPropertyChanged(object sender, PELTELOR.ElreVia.DeviceEditorJ1939.Controls.PropertyGridHelper.PropertyValueChangedEventArgs e)
        {
            if (_PGList.SelectedNodes.Count > 0 && e?.ChangedProperty != null && (e.ChangedProperty.Key == (long)ConfigSignalNode.Headline.Size || e.ChangedProperty.Key == (long)ConfigSignalNode.Headline.Start))
            {
                ITreeTableNode updatedNode = _PGList.GetModelNode(_PGList.SelectedNodes[0]);

                if (updatedNode.Parent != null)
                {
                    _model.Sort(updatedNode.Parent, true, new SignalBitPositionComparer());
                }
            }

            _PGList.Refresh();
        }

        #region IHasAssociatedOnlineHelpTopic2 Members

        public string GetOnlineHelpKeyword()
        {
            return null;
        }

        /// <summary>
        /// Returns the first entry of GetOnlineHelpUrls.
        /// </summary>
        public string GetOnlineHelpUrl()
        {
            using (IEnumerator<string> enumerator = GetOnlineHelpUrls().GetEnumerator())
            {
                enumerator.MoveNext();
                return enumerator.Current;
            }
        }

        /// <summary>
        /// Returns one help topic, chosen by the transmit or receive flag.
        /// </summary>
        public IEnumerable<string> GetOnlineHelpUrls()
        {
            List<string> result = new List<string>();
            if (_bTxSignals)
            {
                result.Add("core_canbus_configuration_editor.chm::/_can_edt_j1939_ecu_txsignals.htm");
            }
            else
            {
                result.Add("core_canbus_configuration_editor.chm::/_can_edt_j1939_ecu_rxsignals.htm");
            }

            return result;
        }

        #endregion

        #region IVisibleEditor Members

        private bool _bIsVisible;

        public bool IsHidden
        {
            get
            {
                return !_bIsVisible;
            }
            // Both branches leave the visible flag equal to !value.
            set
            {
                if (!value && !_bIsVisible)
                {
                    _bIsVisible = true;
                }
                else
                {
                    _bIsVisible = !value;
                }
            }
        }

        #endregion

        /// <summary>
        /// Copies the editors into a list first, because CloseDataLayoutEditor removes entries from
        /// the dictionary, and doing that while enumerating it would throw.
        /// </summary>
        protected override void OnHandleDestroyed(EventArgs e)
        {
            List<EditPg> editors = new List<EditPg>(_dataLayoutEditors.Values);
            editors.ForEach(CloseDataLayoutEditor);

            base.OnHandleDestroyed(e);
        }

        #region ICommands Members

        /// <summary>
        /// Follows the Delete button's enabled state, so online mode and an empty selection block
        /// deletion by command as well.
        /// </summary>
        public bool CanDelete
        {
            get
            {
                return _PGList.ContainsFocus && (_PGList.FocusedNode != null && _btDelete.Enabled);
            }
        }

        public bool CanSelectAll
        {
            get
            {
                return _PGList.ContainsFocus;
            }
        }

        /// <summary>
        /// Selects the groups and their direct signals. Any exception is swallowed, but EndUpdate
        /// still runs in the finally block.
        /// </summary>
        public void SelectAll()
        {
            try
            {
                _PGList.BeginUpdate();
                foreach (TreeTableViewNode node in _PGList.Nodes)
                {
                    node.Selected = true;
                    if (node.Nodes != null)
                    {
                        foreach (TreeTableViewNode item in node.Nodes)
                        {
                            item.Selected = true;
                        }
                    }
                }
            }
            catch
            {
                // Nothing to do
            }
            finally
            {
                _PGList.EndUpdate();
            }
        }

        /// <summary>
        /// Copy and Cut need focus and a selection; Paste needs focus only. Other commands go to
        /// the base class.
        /// </summary>
        public override bool CanExecuteStandardCommand(Guid commandGuid)
        {
            if (commandGuid == CommandGuids.GUID_EDITCOPY
                || commandGuid == CommandGuids.GUID_EDITCUT)
            {
                return _PGList.ContainsFocus && _PGList.SelectedNodes.Count > 0;
            }
            else if (commandGuid == CommandGuids.GUID_EDITPASTE)
            {
                return _PGList.ContainsFocus;
            }

            return base.CanExecuteStandardCommand(commandGuid);
        }

        public override void ExecuteStandardCommand(Guid commandGuid)
        {
            // Cut copies first and then deletes, so the clipboard holds the items before they
            // leave the tree.
            if (commandGuid == CommandGuids.GUID_EDITCOPY || commandGuid == CommandGuids.GUID_EDITCUT)
            {
                CopyToClipboard();
                if (commandGuid == CommandGuids.GUID_EDITCUT)
                {
                    DeleteSelectedItems();
                }
            }
            else if (commandGuid == CommandGuids.GUID_EDITPASTE)
            {
                PasteFromClipboard();
            }
            else
            {
                base.ExecuteStandardCommand(commandGuid);
            }
        }

        /// <summary>
        /// Groups the selected signals by their parent group. Each selected signal gets a sequence
        /// number starting at 1 in its link's _databaseId; the original signal object is changed,
        /// not a copy. A selected group is deep-copied, and its signal list is narrowed to the
        /// selected signals when any of them are selected.
        /// </summary>
        private void CopyToClipboard()
        {
            var models = _PGList.SelectedNodes.Select(item => _PGList.GetModelNode(item)).ToList();

            var signalSelectionUnderParentPg = new Dictionary<ConfigPgNode, List<ConfigSignalNode>>();
            foreach (var node in models)
            {
                if (node.Parent is ConfigPgNode parentNode)
                {
                    if (!signalSelectionUnderParentPg.ContainsKey(parentNode))
                    {
                        signalSelectionUnderParentPg[parentNode] = new List<ConfigSignalNode>();
                    }

                    signalSelectionUnderParentPg[parentNode].Add(node as ConfigSignalNode);
                }
            }

            var models2 = new List<object>();
            long id = 1;
            foreach (var model in models)
            {
                if (model is ConfigSignalNode signalNode)
                {
                    signalNode.ItemData.Link._databaseId = id++;
                    models2.Add(signalNode.ItemData);
                }
                else if (model is ConfigPgNode pgNode)
                {
                    ConfigParameterGroup copy = pgNode.ItemData.DeepCopy();
                    if (signalSelectionUnderParentPg.ContainsKey(pgNode))
                    {
                        // For example, if group A and two of its four signals are selected, the
                        // clipboard gets a copy of A holding those two signal objects, plus the
                        // same two signals with ids 1 and 2.
                        copy.SignalList = signalSelectionUnderParentPg[pgNode].Select(configSignalNode => configSignalNode.ItemData).ToList();
                    }

                    models2.Add(copy);
                }
            }


            APEnvironment.J1939Singleton.ClipboardManager.CopyToClipboard(models2);
        }

        /// <summary>
        /// Looks for the target group before the paste changes the selection. The pasted groups are
        /// added first. Signals whose _databaseId matches a signal inside a pasted group are then
        /// dropped, so signals copied along with their group are not added a second time. The rest
        /// go into the target group, or are discarded if there is none.
        /// </summary>
        private void PasteFromClipboard()
        {
            var pastedItems = APEnvironment.J1939Singleton.ClipboardManager.GetFromClipboard();
            if (pastedItems == null)
            {
                return;
            }

            var parameterGroups = new List<ConfigParameterGroup>();
            var signals = new List<ConfigSignal>();
            foreach (var pastedItem in pastedItems)
            {
                if (pastedItem is ConfigParameterGroup parameterGroup)
                {
                    parameterGroups.Add(parameterGroup);
                }
                else if (pastedItem is ConfigSignal signal)
                {
                    signals.Add(signal);
                }
            }

            var pgNode = GetPossibleNodeForAddingSignals();

            _PGList.DeselectAll();

            if (parameterGroups.Count > 0)
            {
                AddParameterGroups(parameterGroups);
            }

            foreach (var signal in parameterGroups.SelectMany(configParameterGroup => configParameterGroup.SignalList))
            {
                signals.RemoveAll(item => item.Link._databaseId == signal.Link._databaseId);
            }
            
            if (signals.Count > 0 && pgNode != null)
            {
                AddSignals(pgNode, signals);
            }
        }

        #endregion

        /// <summary>
        /// Keeps one editor per group: if one is already open it gets the focus, otherwise a new
        /// one is created, registered and centred over the parent form. For example, a form at
        /// X=100 and 800 wide with a 400-wide editor places the editor at X=300.
        /// </summary>
        private void OpenNewDataLayoutEditor(ITreeTableNode item, TreeTableViewNode node)
        {
            var pgNode = item as ConfigPgNode;
            if (pgNode == null)
            {
                return;
            }

            EditPg editor = GetDataLayoutEditor(pgNode);
            if (editor != null)
            {
                editor.Focus();
                return;
            }

            editor = new EditPg(pgNode.ItemData, this, node.Index);
            editor.Readonly = IsOnline;
            _dataLayoutEditors[pgNode.ItemData] = editor;
            editor.FormClosing += OnDataEditorClosing;

            // place editor in the middle of the main form
            editor.StartPosition = FormStartPosition.Manual;
            if (ParentForm != null)
                editor.Location = new Point(ParentForm.Location.X + (ParentForm.Width - editor.Width) / 2,
                    ParentForm.Location.Y + (ParentForm.Height - editor.Height) / 2);
            editor.Show();
        }

        /// <summary>
        /// Unsubscribes and unregisters the closing editor, so the next button click opens a fresh
        /// one.
        /// </summary>
        private void OnDataEditorClosing(object sender, FormClosingEventArgs e)
        {
            EditPg editor = sender as EditPg;
            if (editor == null)
            {
                return;
            }

            editor.FormClosing -= OnDataEditorClosing;
            _dataLayoutEditors.Remove(editor.SelectedPg);
        }

        /// <summary>
        /// Writes the signal's current start bit and size back into its tree cells. The change is
        /// marked before the lookup, so it is recorded even when the indices do not match a signal
        /// node.
        /// </summary>
        public void RaiseSignalPositionChanged(int pgIndex, int signalIndex)
        {
            SetProjectChange();

            if (!(_model?.Sentinel.GetChild(pgIndex)?.GetChild(signalIndex) is ConfigSignalNode signalNode))
            {
                return;
            }

            signalNode?.SetValue((int)ConfigSignalNode.Headline.Start, (uint)signalNode.ItemData.Link.BitPos);
            signalNode?.SetValue((int)ConfigSignalNode.Headline.Size, signalNode.ItemData.usBitSize);
        }

        /// <summary>
        /// Acts on the first selected node, not on any argument. A signal is removed from its
        /// group's list at its node index and the child nodes are rebuilt before the view node is
        /// removed. An empty selection returns inside the try, so EndUpdate still runs.
        /// </summary>
        public void RaiseSignalDeleted()
        {
            TreeTableViewNode node;
            try
            {
                _PGList.BeginUpdate();

                if (_PGList.SelectedNodes.Count == 0)
                    return;

                node = _PGList.SelectedNodes[0];
                ITreeTableNode modelNode = _PGList.GetModelNode(node);
                // Update selected PG
                if (modelNode.Parent is ConfigPgNode pgNode)
                {
                    int idx = pgNode.GetIndex(modelNode);
                    pgNode.ItemData.SignalList.RemoveAt(idx);
                    pgNode.UpdateChildNodes();
                }
                node.Remove();

                SetProjectChange();
                _propertyGrid.Refresh();
            }
            finally
            {
                _PGList.EndUpdate();
            }
        }

        /// <summary>
        /// Expects valid group and signal indices. The group is expanded before the signal's view
        /// node is selected.
        /// </summary>
        public void SelectSignal(int pgIndex, int signalIndex)
        {
            try
            {
                _PGList.BeginUpdate();

                if (!_PGList.Nodes[pgIndex].Expanded)
                {
                    _PGList.Nodes[pgIndex].Expand();
                }

                // Clearing Selected removes the node from SelectedNodes, so item 0 is cleared
                // until the collection is empty.
                while (_PGList.SelectedNodes.Count > 0)
                {
                    _PGList.SelectedNodes[0].Selected = false;
                }
                _PGList.Nodes[pgIndex].Nodes[signalIndex].Selected = true;
            }
            finally
            {
                _PGList.EndUpdate();
            }
        }

        /// <summary>
        /// With a signal selected, the editor opens for its parent group; with a group selected, it
        /// opens for that group itself.
        /// </summary>
        private void OnDataLayoutEditorButtonClick(object sender, EventArgs e)
        {
            if (_PGList.SelectedNodes.Count() != 1)
            {
                return;
            }

            foreach (var viewNode in _PGList.SelectedNodes)
            {
                //Feature only for PGs

                //find selected node
                if (viewNode.Parent == null)
                {
                    var itemNode = _PGList.GetModelNode(viewNode);
                    OpenNewDataLayoutEditor(itemNode, viewNode);
                }

                //find selected signal node
                else
                {
                    var parentviewNode = viewNode.Parent;
                    var parentItemNode = _PGList.GetModelNode(parentviewNode);
                    OpenNewDataLayoutEditor(parentItemNode, parentviewNode);
                }
                
                //only handle one node at a time
                break;
            }
        }

        /// <summary>
        /// Disposes the designer components; open layout editors are closed in OnHandleDestroyed.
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
        /// Builds the layout. The tree's SelectionChanged and the grid's PropertyValueChanged are
        /// wired here, and the tree's model stays null until ReloadPgList sets it.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new Container();
            ComponentResourceManager resources = new ComponentResourceManager(typeof(SignalEditorPage));
            this.splitContainer1 = new SplitContainer();
            this._PGList = new TreeTableView();
            this._propertyGrid = new RPropertyGrid();
            this._toolStrip = new ToolStrip();
            this._btAddPG = new ToolStripButton();
            this._btAddSignal = new ToolStripButton();
            this._btDelete = new ToolStripButton();
            this._btDataLayoutEditor = new ToolStripButton();
            ((ISupportInitialize)(this.splitContainer1)).BeginInit();
            this.splitContainer1.Panel1.SuspendLayout();
            this.splitContainer1.Panel2.SuspendLayout();
            this.splitContainer1.SuspendLayout();
            this._toolStrip.SuspendLayout();
            this.SuspendLayout();
            // 
            // splitContainer1
            // 
            resources.ApplyResources(this.splitContainer1, "splitContainer1");
            this.splitContainer1.Name = "splitContainer1";
            // 
            // splitContainer1.Panel1
            // 
            this.splitContainer1.Panel1.Controls.Add(this._PGList);
            // 
            // splitContainer1.Panel2
            // 
            this.splitContainer1.Panel2.Controls.Add(this._propertyGrid);
            // 
            // _PGList
            // 
            this._PGList.AllowColumnReorder = false;
            resources.ApplyResources(this._PGList, "_PGList");
            this._PGList.AutoRestoreSelection = true;
            this._PGList.BackColor = SystemColors.Window;
            this._PGList.BorderStyle = BorderStyle.Fixed3D;
            this._PGList.DoNotShrinkColumnsAutomatically = true;
            this._PGList.ForceFocusOnClick = true;
            this._PGList.GridLines = false;
            this._PGList.HeaderStyle = ColumnHeaderStyle.Nonclickable;
            this._PGList.HideSelection = false;
            this._PGList.ImmediateEdit = true;
            this._PGList.Indent = 20;
            this._PGList.KeepColumnWidthsAdjusted = true;
            this._PGList.Model = null;
            this._PGList.MultiSelect = true;
            this._PGList.Name = "_PGList";
            this._PGList.NoSearchStrings = false;
            this._PGList.OnlyWhenFocused = false;
            this._PGList.OpenEditOnDblClk = true;
            this._PGList.ReadOnly = false;
            this._PGList.Scrollable = true;
            this._PGList.ShowLines = false;
            this._PGList.ShowPlusMinus = true;
            this._PGList.ShowRootLines = true;
            this._PGList.ToggleOnDblClk = false;
            this._PGList.SelectionChanged += new EventHandler(this._PGList_SelectionChanged);
            // 
            // _propertyGrid
            // 
            resources.ApplyResources(this._propertyGrid, "_propertyGrid");
            this._propertyGrid.LineColor = SystemColors.Control;
            this._propertyGrid.Name = "_propertyGrid";
            this._propertyGrid.PropertySort = PropertySort.Categorized;
            this._propertyGrid.ReadOnly = false;
            this._propertyGrid.ToolbarVisible = false;
            this._propertyGrid.PropertyValueChanged += new PropertyValueChangedEventHandler(this.OnPropertyValueChanged);
            // 
            // _toolStrip
            // 
            this._toolStrip.GripStyle = ToolStripGripStyle.Hidden;
            this._toolStrip.ImageScalingSize = new Size(20, 20);
            this._toolStrip.Items.AddRange(new ToolStripItem[] {
            this._btAddPG,
            this._btAddSignal,
            this._btDelete,
            this._btDataLayoutEditor});
            resources.ApplyResources(this._toolStrip, "_toolStrip");
            this._toolStrip.Name = "_toolStrip";
            this._toolStrip.ShowItemToolTips = false;
            this._toolStrip.TabStop = true;
            // 
            // _btAddPG
            // 
            this._btAddPG.AutoToolTip = false;
            this._btAddPG.Image = Icons.Add;
            resources.ApplyResources(this._btAddPG, "_btAddPG");
            this._btAddPG.Name = "_btAddPG";
            this._btAddPG.Click += new EventHandler(this._btAddPG_Click);
            // 
            // _btAddSignal
            // 
            this._btAddSignal.AutoToolTip = false;
            this._btAddSignal.Image = Icons.Add;
            resources.ApplyResources(this._btAddSignal, "_btAddSignal");
            this._btAddSignal.Name = "_btAddSignal";
            this._btAddSignal.Click += new EventHandler(this._btAddSignal_Click);
            // 
            // _btDelete
            // 
            this._btDelete.AutoToolTip = false;
            this._btDelete.Image = Icons.Cancel_grey_16x;
            resources.ApplyResources(this._btDelete, "_btDelete");
            this._btDelete.Name = "_btDelete";
            this._btDelete.Click += new EventHandler(this._btDelete_Click);
            // 
            // _btDataLayoutEditor
            // 
            this._btDataLayoutEditor.AutoToolTip = false;
            this._btDataLayoutEditor.Image = Icons.LayoutPanel;
            resources.ApplyResources(this._btDataLayoutEditor, "_btDataLayoutEditor");
            this._btDataLayoutEditor.Name = "_btDataLayoutEditor";
            this._btDataLayoutEditor.Click += new EventHandler(this.OnDataLayoutEditorButtonClick);
            // 
            // SignalEditorPage
            // 
            this.AutoScaleMode = AutoScaleMode.Inherit;
            this.Controls.Add(this._toolStrip);
            this.Controls.Add(this.splitContainer1);
            resources.ApplyResources(this, "$this");
            this.Name = "SignalEditorPage";
            this.splitContainer1.Panel1.ResumeLayout(false);
            this.splitContainer1.Panel2.ResumeLayout(false);
            ((ISupportInitialize)(this.splitContainer1)).EndInit();
            this.splitContainer1.ResumeLayout(false);
            this._toolStrip.ResumeLayout(false);
            this._toolStrip.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}

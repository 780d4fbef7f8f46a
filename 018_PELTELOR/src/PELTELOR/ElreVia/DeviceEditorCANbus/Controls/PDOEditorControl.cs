/*
 * Edits the PDOs of one type (the PDOType property) held in ConfigPDOs, showing each PDO as a
 * checkable row followed by one row per mapping entry. Toolbar buttons, context menu, keyboard and
 * double click all lead into a few handlers that change ConfigPDOs or a PDO's mapping list through
 * dialogs. They then call Reload, which rebuilds the rows and button states, and SetProjectChange,
 * which marks the device as changed. SetEditor and SetEDSPDOs must be called before the add and
 * edit handlers run, since these use _editor, the EDS PDOs and the maximum count.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.ComponentModel;
using PELTELOR.ElreVia.CANopenCommon;
using PELTELOR.ElreVia.CANopenCommon.Controls;
using System.Drawing;
using PELTELOR.ElreVia.DeviceEditorCANbus.COBID;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.Controls.Common;
using PELTELOR.ElreVia.Core;

namespace PELTELOR.ElreVia.DeviceEditorCANbus.Controls
{
    /// <summary>
    /// control for editing pdo list
    /// </summary>
    public partial class PDOEditorControl : UserControl, ICommands
    {
        /// <summary>
        /// true if control is read only
        /// </summary>
        private bool _bReadOnly;

        /// <summary>
        /// editor object containing this control
        /// </summary>
        private CANopenRemoteDeviceConnectorEditor _editor;

        /// <summary>
        /// maximum number of pdos (rx or tx)
        /// </summary>
        private int _maxPdoCount;

        /// <summary>
        /// true if mapping in each pdo is done automatically
        /// </summary>
        private bool _bAutoConfigPDOMapping;
        
        /// <summary>
        /// PDOs defined in EDS file
        /// </summary>
        private SortedList<UInt32, PDO> _lEDSPDOs = new SortedList<UInt32, PDO>();

        /// <summary>
        /// all PDOs configured in the device
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public SortedList<UInt32, PDO> ConfigPDOs{ get; set; } = new SortedList<UInt32, PDO>();

        /// <summary>
        /// type of the PDOs that are displayed in the control/ allowed to be added by the control
        /// </summary>
        [Browsable(true)]
        [DefaultValue(PDOType.TPDO)]
        public PDOType PDOType { get; set; } = PDOType.TPDO;

        /// <summary>
        /// used for getting the next free pdo communication index for new pdos
        /// </summary>
        private readonly AddPDOForm _AddNewPDO = new AddPDOForm();

        /// <summary>
        /// selects the pdo with the given communication index and opens its properties dialog
        /// </summary>
        public bool TryOpenPDOProperties(uint uiCommIndex)
        {
            // Only PDO rows are compared, by communication index; mapping rows are skipped. Only
            // PDOs of this control's type are listed, so an index of the other type returns false.
            // True is returned once the dialog closes, whether it was confirmed or cancelled.
            foreach (ListViewItem viewItem in _PDOView.Items)
            {
                if(viewItem is PDOViewItem)
                {
                    PDOViewItem pdoViewItem = viewItem as PDOViewItem;
                    if(pdoViewItem.pdo.uiPDOIndex == uiCommIndex)
                    {              
                        // Clears any earlier selection so the matched PDO is the only selected row
                        // while its properties dialog is open.
                        _PDOView.SelectedItems.Clear();
                        viewItem.Selected = true;
                        EditPDO(pdoViewItem.pdo);
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// nodes that are displayed in the list view
        /// </summary>
        private readonly List<ListViewItem> _lViewNodes = new List<ListViewItem>();

        /// <summary>
        /// constructor
        /// </summary>
        public PDOEditorControl()
        {
            InitializeComponent();
            _toolStrip.Renderer = new ProfessionalToolStripRenderer();
        }

        /// <summary>
        /// sets the editor object containing this view
        /// </summary>
        public void SetEditor(CANopenRemoteDeviceConnectorEditor value)
        {
            _editor = value;
        }

        /// <summary>
        /// set pdos read in eds file
        /// </summary>
        /// <param name="maxPdoCount">the maximum number of that pdo type supported by the device</param>
        public void SetEDSPDOs(SortedList<UInt32, PDO> value, int maxPdoCount)
        {
            // The maximum is later combined with PdoCount to limit adding: with a maximum of 4 and
            // 3 configured PDOs of this type, the add dialog gets 1 free slot.
            _lEDSPDOs = value;
            _maxPdoCount = maxPdoCount;
        }

        /// <summary>
        /// true if control is read only
        /// </summary>
        public bool ReadOnly
        {
            // Setting read-only disables the whole toolbar and context menu instead of single
            // items, so the Enabled states worked out by UpdateToolbarButtons are kept underneath;
            // the key handler checks the flag separately.
            set
            {
                _bReadOnly = value;
                _PDOView.ReadOnly = value;
                _toolStrip.Enabled = !value;
                _contextMenuStrip.Enabled = !value;
            }
            get
            {
                return _bReadOnly;
            }
        }
        /// <summary>
        /// sets whether mapping is configured automatically
        /// </summary>
        public void SetAutoConfigPDOMapping(bool value)
        {
            _bAutoConfigPDOMapping = value;
        }

        /// <summary>
        /// try to mark device as changed. only changes in UI
        /// </summary>
        public bool ConfigChanged { get; set; } = false;

        /// <summary>
        /// Mark devcie TreeNode as dirty by asking for connector 
        /// </summary>
        private IConnector SetProjectChange()
        {
            // While Reload runs, nothing is marked and null is returned, which callers such as
            // _btDelete_Click treat as a failure.
            if (_bReloadActive)
            {
                return null;
            }

            // A null result, also when the editor or its frame is null, leads to a reload of the
            // frame's editor instead of a change mark.
            IConnector connector = _editor?.ConnectorEditorFrame?.GetConnector(_editor.ConnectorId, true);

            if (connector == null)
            {
                _editor?.ConnectorEditorFrame?.Editor.Reload();
            }
            else
            {
                // ConfigChanged is only ever set to true in this control; nothing here resets it.
                ConfigChanged = true;
            }

            // The connector serves callers as a success flag; delete stops when it is null.
            return connector;
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            // Reload sets _bReload so column widths are adjusted once more on the next paint; the
            // flag is cleared first so later paints skip the work.
            if (_bReload)
            {
                _bReload = false;
                _PDOView.AdjustColumnWidths();
            }

            base.OnPaint(e);
        }

        /// <summary>
        /// reload display
        /// </summary>
        public void Reload()
        {
            // Both flags are set before the rows are rebuilt, so change marking is blocked for the
            // whole rebuild.
            _bReload = true;
            _bReloadActive = true;
            // Remembers the index of the first selected row, because rebuilding replaces every
            // item and loses the selection.
            int selectedIndex = -1;
            if(_PDOView.SelectedItems.Count >= 1)
            {
                selectedIndex = _PDOView.SelectedItems[0].Index;
            }
            UpdateViewNodes();

            // The selection is restored only when the list has focus. If the list got shorter, the
            // previous row is taken: with row 5 selected and now 5 rows (0 to 4), row 4 is
            // selected; with only 3 rows, nothing is selected.
            if(_PDOView.Focused && selectedIndex >= 0)
            {
                if(_PDOView.Items.Count > selectedIndex)
                {
                    _PDOView.Items[selectedIndex].Selected = true;
                    _PDOView.Items[selectedIndex].Focused = true;
                    _PDOView.Items[selectedIndex].EnsureVisible();
                }
                else if(selectedIndex > 0 && _PDOView.Items.Count > selectedIndex - 1)
                {
                    _PDOView.Items[selectedIndex-1].Selected = true;
                    _PDOView.Items[selectedIndex-1].Focused = true;
                    _PDOView.Items[selectedIndex-1].EnsureVisible();
                }
            }
                       
            // Cleared at the end so the SetProjectChange calls that follow Reload in the handlers
            // do mark the change.
            _bReloadActive = false;
        }

        /// <summary>
        /// click add mapping context menu
        /// </summary>
        private void _addMappingToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // The context menu entries reuse the toolbar handlers, so both paths keep the same
            // checks.
            _btAddMapping_Click(sender,e);
        }

        /// <summary>
        /// click add pdo context menu
        /// </summary>
        private void _addPDOToolStripMenuItem_Click(object sender, EventArgs e)
        {
            _btAddPDO_Click(sender, e);
        }

        /// <summary>
        /// add a new pdo mapping
        /// </summary>
        private void _btAddMapping_Click(object sender, EventArgs e)
        {
            // The button is enabled only when exactly one PDO row is selected; if a mapping row is
            // selected, the cast gives null and nothing happens.
            PDO PDO = (_PDOView.SelectedItems[0] as PDOViewItem)?.pdo;
            if (PDO == null)
            {
                return;
            }
            using(RemoteDeviceSDOSelect form = new RemoteDeviceSDOSelect())
            {
                // The dialog opens in mapping mode with the device's node ID; null as the last
                // argument stands where EditMapping passes an existing mapping.
                uint id = CANConfigurationManager.GetNodeID(_editor.ConnectorEditorFrame.GetAssociatedDeviceObject(false));
                form.SetPDOMappingMode(_editor.OD, id, PDOType == PDOType.TPDO, PDO, null);
                if (form.ShowDialog(this) == DialogResult.OK)
                {
                    try
                    {
                        _PDOView.BeginUpdate();
                        PDOMapping[] mapping;
                        // With several objects chosen, an array of that size is filled in one
                        // call; otherwise one new PDOMapping is filled through the single-object
                        // overload.
                        int numberSelected = form.GetNumberSelected();
                        if (numberSelected > 1)
                        {
                            mapping = new PDOMapping[numberSelected];
                            form.GetFormData(mapping);
                        }
                        else
                        {
                            mapping = new PDOMapping[1];
                            mapping[0] = new PDOMapping();
                            form.GetFormData(mapping[0]);
                        }

                        // The new total bit length is the PDO's current length plus every new
                        // entry. Example: 48 bits plus two 16-bit entries gives 80, so an error is
                        // shown and nothing is added; exactly 64 bits is accepted.
                        uint size = PDO.PDOBitLength;
                        for (int i = 0; i < mapping.Length; i++)
                        {
                            size += mapping[i].uiLength;
                        }

                        if (size > 64)
                        {
                            APEnvironment.Engine.MessageService.Error(Strings.MaxSizeOfPdoReached);
                        }
                        else
                        {
                            PDO.pdomapping.AddRange(mapping);
                        }

                        // Reload runs even when the entries were rejected. In that case IndexOf
                        // gives -1 and Select computes the PDO row itself (row + -1 + 1), so the
                        // PDO row gets selected.
                        Reload();

                        if (mapping.Length > 0)
                        {
                            _PDOView.SelectedIndices.Clear();
                            foreach (PDOMapping addedMapping in mapping)
                            {
                                // Each added entry is found by reference in the mapping list, and
                                // its row is added to the selection, which was cleared just
                                // before.
                                Select(PDO.uiPDOIndex, PDO.pdomapping.IndexOf(addedMapping));
                            }
                        }
                    }
                    finally
                    {
                        // EndUpdate sits in finally so the list redraws even if reading the dialog
                        // data or reloading throws; the change mark follows outside the try.
                        _PDOView?.EndUpdate();
                    }
                    SetProjectChange();
                }
            }
        }

        /// <summary>
        /// Select the item with the given PDO Index
        /// </summary>
        public void Select(UInt32 uiPDOIndex)
        {
            // Focusing the list matters because Reload restores a selection only when the list is
            // focused.
            _PDOView.Focus();
            try
            {
                // _lViewNodes holds the rows in the same order as the view, so a list position is
                // also a view index. Only the first matching PDO row is added to the existing
                // selection, and any exception is swallowed, leaving the selection as it was.
                foreach (ListViewItem viewItem in _lViewNodes)
                {
                    if (viewItem is PDOViewItem && (viewItem as PDOViewItem).pdo.uiPDOIndex == uiPDOIndex)
                    {
                        _PDOView.SelectedIndices.Add(_lViewNodes.IndexOf(viewItem));
                        viewItem.Focused = true;
                        viewItem.EnsureVisible();
                        break;
                    }
                }
            }
            catch
            {
                // do nothing
            }
        }

        /// <summary>
        /// Select the item with the given PDO Index and mappingnumber
        /// </summary>
        public void Select(UInt32 uiPDOIndex, int iMappingNumber)
        {
            _PDOView.Focus();
            try
            {
                foreach (ListViewItem viewItem in _lViewNodes)
                {
                    if (viewItem is PDOViewItem && (viewItem as PDOViewItem).pdo.uiPDOIndex == uiPDOIndex)
                    {
                        // Mapping rows follow their PDO row in order, so the row is the PDO row's
                        // position plus the mapping number plus one: PDO at 3 and mapping 0 gives
                        // row 4, mapping 2 gives row 6. A row past the end throws, and the empty
                        // catch swallows it.
                        int i = _lViewNodes.IndexOf(viewItem) + iMappingNumber + 1;
                        _PDOView.SelectedIndices.Add(i);
                        _lViewNodes[i].Focused = true;
                        _lViewNodes[i].EnsureVisible();
                        break;
                    }
                }
            }
            catch
            {
                // do nothing
            }
        }

        /// <summary>
        /// add a new pdo
        /// </summary>
        private void _btAddPDO_Click(object sender, EventArgs e)
        {
            // A fresh dialog is used each time; the _AddNewPDO field only serves to count what
            // could be added. The free slot count is the maximum minus the PDOs of this type
            // already configured.
            using (AddPDOForm form = new AddPDOForm())
            {
                form.SetFormData(PDOType, _lEDSPDOs, ConfigPDOs, _maxPdoCount - PdoCount);
                if (form.ShowDialog(this) == DialogResult.OK)
                {
                    try
                    {
                        _PDOView.BeginUpdate();
                        _PDOView.SelectedIndices.Clear();
                        List<PDO> listAdded = form.GetFormData();
                        uint nodeID = CANConfigurationManager.GetNodeID(_editor.ConnectorEditorFrame.GetAssociatedDeviceObject(false));
                        foreach (PDO pdoAdded in listAdded)
                        {
                            bool bNeedsCalculation;
                            // Where the generic COB-ID text needs calculating, the COB-ID is
                            // computed from the node ID and written into the PDO's data; otherwise
                            // the value from the dialog stays.
                            if (COBIDFormulaParser.NeedsCalculation(pdoAdded.stGenericCobID, out bNeedsCalculation))
                            {
                                COBIDFormulaParser.CalculateCOBID(nodeID, pdoAdded.stGenericCobID, out pdoAdded.pdodata.uiCobID);
                            }
                            // ConfigPDOs is keyed by communication index; SortedList.Add throws on
                            // a key already present, and the finally block still ends the update.
                            ConfigPDOs.Add(pdoAdded.uiPDOIndex, pdoAdded);
                        }
                        Reload();
                        foreach (PDO pdoAdded in listAdded)
                        {
                            // Each new PDO is added to the selection after the rebuild, so exactly
                            // the added PDOs end up selected.
                            Select(pdoAdded.uiPDOIndex);
                        }
                    }
                    finally
                    {
                        _PDOView.EndUpdate();
                    }
                    SetProjectChange();
                }
            }
        }              

        /// <summary>
        /// delete selected entries
        /// </summary>
        private void _btDelete_Click(object sender, EventArgs e)
        {
            // The change mark is set before the prompt, so ConfigChanged is already true even if
            // the user answers No. When no connector is found, or during a reload, the delete is
            // abandoned.
            if(SetProjectChange() == null)
            {
                return;
            }

            if(APEnvironment.Engine.MessageService.Prompt(Strings.ReallyDeleteQuestion,PromptChoice.YesNo,PromptResult.Yes) == PromptResult.No)
            {
                return;
            }
            try
            {
                _PDOView.BeginUpdate();
                // A selected PDO row removes the whole PDO, mappings included, from ConfigPDOs; a
                // mapping row removes only that entry from its parent's list. The view rows stay
                // until Reload rebuilds them.
                foreach(ListViewItem viewItem in _PDOView.SelectedItems)
                {
                    if(viewItem is PDOViewItem)
                    {
                        PDO pdo = (viewItem as PDOViewItem).pdo;
                        ConfigPDOs.Remove(pdo.uiPDOIndex);
                    }
                    else if(viewItem is PDOMappingViewItem)
                    {
                        PDOMappingViewItem mappingViewItem = viewItem as PDOMappingViewItem;
                        mappingViewItem.Parent.pdo.pdomapping.Remove(mappingViewItem.Mapping);
                    }
                }
            }
            finally
            {
                _PDOView.EndUpdate();
            }

            Reload();
        }

        /// <summary>
        /// open dialog for pdo properties
        /// </summary>
        private void EditPDO(PDO PDO)
        {
            // On OK the dialog writes back into the same PDO object. The COB-ID is then
            // recalculated from the node ID before the rebuild and change mark.
            using (PDOPropertiesForm form = new PDOPropertiesForm())
            {
                uint id = CANConfigurationManager.GetNodeID(_editor.ConnectorEditorFrame.GetAssociatedDeviceObject(false));
                form.SetFormData(PDOType == PDOType.TPDO, PDO, id, _editor.SupportedStackFeatures);
                if (form.ShowDialog(this) == DialogResult.OK)
                {
                    form.GetFormData(PDO);
                    CobIdHelper.CalcCobId(id, PDO);                   
                    Reload();
                    SetProjectChange();
                }
            }
        }

        /// <summary>
        /// open dialog for pdo mapping properties
        /// </summary>
        private void EditMapping(PDOMapping mapping, PDO PDO)
        {
            // The dialog writes into the existing mapping object, so the entry keeps its place in
            // the PDO's mapping list.
            uint id = CANConfigurationManager.GetNodeID(_editor.ConnectorEditorFrame.GetAssociatedDeviceObject(false));
            using (RemoteDeviceSDOSelect form = new RemoteDeviceSDOSelect())
            {
                form.SetPDOMappingMode(_editor.OD, id, PDOType == PDOType.TPDO, PDO, mapping);
                if (form.ShowDialog(this) == DialogResult.OK)
                {
                    form.GetFormData(mapping);
                    Reload();
                    SetProjectChange();
                }
            }
        }

        /// <summary>
        /// edit properties
        /// </summary>
        private void _btEdit_Click(object sender, EventArgs e)
        {
            // The kind of the first selected row decides which dialog opens; the button is enabled
            // only with one row selected.
            if(_PDOView.SelectedItems[0] is PDOViewItem)
            {
                PDO PDO = (_PDOView.SelectedItems[0] as PDOViewItem).pdo;
                EditPDO(PDO);
            }
            else if(_PDOView.SelectedItems[0] is PDOMappingViewItem)
            {
                PDOMapping mapping = (_PDOView.SelectedItems[0] as PDOMappingViewItem).Mapping;
                PDO PDO = (_PDOView.SelectedItems[0] as PDOMappingViewItem).Parent.pdo;
                EditMapping(mapping, PDO);
            }
        }

        /// <summary>
        /// pdomapping item down
        /// </summary>
        private void _btMoveDown_Click(object sender, EventArgs e)
        {
            // Swaps the entry with the next one in the mapping list; the button is enabled only
            // when the entry is not the last. The selection moves to the next row before Reload,
            // which then restores that index: a mapping row at 4 moves to 5, and row 5 stays
            // selected after the rebuild.
            PDOMappingViewItem item = _PDOView.SelectedItems[0] as PDOMappingViewItem;
            PDOMapping mapping = item?.Mapping;
            PDO PDO = item?.Parent.pdo;

            if(PDO != null)
            {
                int index = PDO.pdomapping.IndexOf(mapping);
                PDO.pdomapping[index] = PDO.pdomapping[index + 1];
                PDO.pdomapping[index + 1] = mapping;

                item.Selected = false;
                _PDOView.Items[item.Index +1].Selected = true;

                Reload();
                SetProjectChange();
            }          
        }

        /// <summary>
        /// pdomapping item up
        /// </summary>
        private void _btMoveUp_Click(object sender, EventArgs e)
        {
            // Mirror of move down: swaps with the previous entry and moves the selection up one
            // row. The reload and change mark run even when the selected row is not a mapping row.
            PDOMappingViewItem item = _PDOView.SelectedItems[0] as PDOMappingViewItem;
            PDOMapping mapping = item?.Mapping;
            PDO PDO = item?.Parent.pdo;

            if(PDO != null)
            {
                int index = PDO.pdomapping.IndexOf(mapping);
                PDO.pdomapping[index] = PDO.pdomapping[index - 1];
                PDO.pdomapping[index - 1] = mapping;
            }

            if(item != null)
            {
                item.Selected = false;
                _PDOView.Items[item.Index - 1].Selected = true;
            }
                        
            Reload();
            SetProjectChange();           
        }

        /// <summary>
        /// context menu delete item click
        /// </summary>
        private void _deleteToolStripMenuItem_Click(object sender, EventArgs e)
        {
            _btDelete_Click(sender,e);
        }

        /// <summary>
        /// context menu edit item click
        /// </summary>
        private void _editToolStripMenuItem_Click(object sender, EventArgs e)
        {
            _btEdit_Click(sender, e);
        }

        /// <summary>
        /// pdomapping item down
        /// </summary>
        private void _moveDownToolStripMenuItem_Click(object sender, EventArgs e)
        {
            _btMoveDown_Click(sender, e);
        }

        /// <summary>
        /// pdomapping item up
        /// </summary>
        private void _moveUpToolStripMenuItem_Click(object sender, EventArgs e)
        {
            _btMoveUp_Click(sender, e);
        }

        /// <summary>
        /// double click on pdo view
        /// </summary>
        private void _PDOView_DoubleClick(object sender, EventArgs e)
        {
            // A double click edits only when the edit button is enabled, so read-only mapping rows
            // don't open a dialog.
            if(_btEdit.Enabled)
            {
                _btEdit_Click(sender, e);
            }
        }

        /// <summary>
        /// a pdo was checked or unchecked
        /// </summary>
        private void _PDOView_ItemCheck(object sender, ItemCheckEventArgs e)
        {
            // e.Index can be used on _lViewNodes because it holds the rows in view order. Only PDO
            // rows change anything: Enabled gets the state about to be applied, before the rows
            // are rebuilt. Mapping rows still cause a reload and a change mark.
            PDOViewItem item = _lViewNodes[e.Index] as PDOViewItem;
            if (item != null)
            {
                item.pdo.Enabled = (e.NewValue == CheckState.Checked);
            }           
            Reload();
            SetProjectChange();
        }

        /// <summary>
        /// key down in pdoview
        /// </summary>
        private void _PDOView_KeyDown(object sender, KeyEventArgs e)
        {
            // In read-only mode every key is ignored, including Return and the context menu key.
            if(_bReadOnly)
            {
                return;
            }

            // edit entry
            if(e.KeyCode == Keys.Return)
            {
                if(_btEdit.Enabled)
                {
                    _btEdit_Click(sender, e);
                }
                // Return is marked handled even when editing is disabled, so the list does no
                // further processing for it.
                e.Handled = true;
            }

            // context menu button
            if(e.KeyData == Keys.Apps)
            {
                // The context menu opens just below the focused row, or at the top left when no
                // row has focus.
                Point pt = Point.Empty;
                if (_PDOView.FocusedItem != null)
                {
                    pt = _PDOView.FocusedItem.Position;
                    pt.Y += _PDOView.FocusedItem.Bounds.Height;
                }
                _contextMenuStrip.Show(_PDOView, pt);
            }
        }

        /// <summary>
        /// selected item in pdoview has changed
        /// </summary>
        private void _PDOView_SelectedIndexChanged(object sender, EventArgs e)
        {
            UpdateToolbarButtons();
        }

        /// <summary>
        /// ConfigPDOs can hold PDOs of both types; only those matching this control's type count
        /// toward the maximum.
        /// </summary>
        private int PdoCount => ConfigPDOs.Values.Count(pdo => pdo.Type == PDOType);

        /// <summary>
        /// set toolbar buttons depending on selection
        /// </summary>
        private void UpdateToolbarButtons()
        {
            // The hidden form gets the same data as the add dialog, only so that NumberOfItems can
            // be read. Add PDO is enabled when at least one PDO can be offered, the maximum is not
            // reached, and mapping is not automatic.
            _AddNewPDO.SetFormData(PDOType, _lEDSPDOs, ConfigPDOs, _maxPdoCount - PdoCount);

            _btAddPDO.Enabled = (_AddNewPDO.NumberOfItems > 0 && PdoCount < _maxPdoCount && !_bAutoConfigPDOMapping);
            // Every context menu entry is hidden first and then shown again according to the
            // selection.
            _addPDOToolStripMenuItem.Visible = false;
            _addMappingToolStripMenuItem.Visible = false;
            _editToolStripMenuItem.Visible = false;
            _deleteToolStripMenuItem.Visible = false;
            _moveUpToolStripMenuItem.Visible = false;
            _moveDownToolStripMenuItem.Visible = false;
            _MoveSeperator.Visible = false;
            _AddSeparator.Visible = false;

            // With several rows selected, only delete is offered and the single-row actions are
            // disabled.
            if(_PDOView.SelectedItems.Count > 0)
            {
                _deleteToolStripMenuItem.Visible = true;
                if(_PDOView.SelectedItems.Count == 1)
                {
                    UpdateToolbarButtonsOneElementSelected();
                }
                else
                {
                    _btAddMapping.Enabled = false;
                    _btEdit.Enabled = false;
                    _btMoveUp.Enabled = false;
                    _btMoveDown.Enabled = false;
                }

                // Deleting depends on the read-only rules of all selected rows.
                _btDelete.Enabled = IsDeletionAllowed();
            }
            else
            {
                // With nothing selected, only Add PDO is shown in the menu, unless mapping is
                // automatic; the early return skips the syncing below, whose entries stay hidden
                // in that case.
                _btEdit.Enabled = false;
                _btDelete.Enabled = false;
                _btAddMapping.Enabled = false;
                _btMoveUp.Enabled = false;
                _btMoveDown.Enabled = false;
                
                // if the pdo scan creates the mapping the button should not be shown
                if (_bAutoConfigPDOMapping)
                {
                    return;
                }
                _addPDOToolStripMenuItem.Visible = true;
                _addPDOToolStripMenuItem.Enabled = _btAddPDO.Enabled;
            }

            // The menu entries take their enabled state from the matching toolbar buttons.
            _addMappingToolStripMenuItem.Enabled = _btAddMapping.Enabled;
            _moveUpToolStripMenuItem.Enabled = _btMoveUp.Enabled;
            _moveDownToolStripMenuItem.Enabled = _btMoveDown.Enabled;
            _editToolStripMenuItem.Enabled = _btEdit.Enabled;
            _deleteToolStripMenuItem.Enabled = _btDelete.Enabled;
        }

        /// <summary>
        /// getting if the deletion is allowed
        /// </summary>
        bool IsDeletionAllowed()
        {
            // A read-only mapping row may be deleted only together with its PDO row; a PDO row
            // blocks deleting when it is read-only or mapping is automatic. Example: a read-only
            // mapping alone gives false; the same mapping with its editable parent, without
            // automatic mapping, gives true.
            bool bDeletionAllowed = true;

            foreach (ListViewItem viewItem in _PDOView.SelectedItems)
            {
                PDOMappingViewItem mappingViewItem = viewItem as PDOMappingViewItem;
                if (mappingViewItem != null)
                {
                    if (mappingViewItem.ReadOnly && !_PDOView.SelectedItems.Contains(mappingViewItem.Parent))
                    {
                        bDeletionAllowed = false;
                        break;
                    }
                    continue;
                }

                PDOViewItem pdoViewItem = viewItem as PDOViewItem;
                if ((pdoViewItem != null) && (pdoViewItem.ReadOnly || _bAutoConfigPDOMapping))
                {
                    bDeletionAllowed = false;
                    break;
                }
            }
            return bDeletionAllowed;
        }

        /// <summary>
        /// set toolbar buttons depending depending on selection
        /// </summary>
        private void UpdateToolbarButtonsOneElementSelected()
        {
            // For a PDO row, adding a mapping needs a writable mapping, fewer than 64 bits used,
            // and no automatic mapping; moving is only offered for mapping rows.
            ListViewItem viewItem = _PDOView.SelectedItems[0];
            PDOViewItem pdoViewItem = viewItem as PDOViewItem;
            if (pdoViewItem != null)
            {
                _btAddMapping.Enabled = !pdoViewItem.pdo.IsPDOMappingReadonly && pdoViewItem.pdo.PDOBitLength < 64 && !_bAutoConfigPDOMapping;
                _btMoveUp.Enabled = false;
                _btMoveDown.Enabled = false;
                _btEdit.Enabled = true;
                _addMappingToolStripMenuItem.Visible = true;
                _AddSeparator.Visible = true;
            }
            else
            {
                PDOMappingViewItem pdoMappingViewItem = viewItem as PDOMappingViewItem;
                if (pdoMappingViewItem != null)
                {
                    PDO PDO = pdoMappingViewItem.Parent.pdo;
                    int index = PDO.pdomapping.IndexOf(pdoMappingViewItem.Mapping);
                    // Moving depends on the entry's position: with 3 entries, index 2 can only
                    // move up, index 0 only down, and a read-only entry can't move at all.
                    _btMoveDown.Enabled = (index < PDO.pdomapping.Count - 1) && !pdoMappingViewItem.ReadOnly;
                    _btMoveUp.Enabled = (index != 0) && !pdoMappingViewItem.ReadOnly;
                    _btEdit.Enabled = !pdoMappingViewItem.ReadOnly;
                    _MoveSeperator.Visible = true;
                    _moveUpToolStripMenuItem.Visible = true;
                    _moveDownToolStripMenuItem.Visible = true;
                }
            }
            // Edit is shown for either kind of row; its enabled state was set above.
            _editToolStripMenuItem.Visible = true;
        }

        /// <summary>
        /// rebuild the list view items from the configured pdos
        /// </summary>
        private void UpdateViewNodes()
        {
            // Both lists are cleared and refilled in the same order: each PDO of this type, then
            // its mapping rows. Select and _PDOView_ItemCheck rely on this order.
            _PDOView.BeginUpdate();
            try
            {
                _lViewNodes.Clear();
                _PDOView.Items.Clear();
                foreach (PDO pdo in ConfigPDOs.Values)
                {
                    if (PDOType != pdo.Type)
                    {
                        continue;
                    }

                    PDOViewItem item = new PDOViewItem(pdo);
                    _lViewNodes.Add(item);

                    List<PDOMappingViewItem> mappingItems = item.MappingItems;
                    foreach (PDOMappingViewItem mappingItem in mappingItems)
                    {
                        // With automatic mapping, every mapping row is read-only, which blocks
                        // editing, moving and deleting it on its own.
                        mappingItem.ReadOnly = _bAutoConfigPDOMapping;
                    }
                    _lViewNodes.AddRange(mappingItems.ToArray());
                }
                if (ConfigPDOs != null)
                {
                    _PDOView.Items.AddRange(_lViewNodes.ToArray());
                }
                // Button states are updated here because every row was replaced; any exception
                // during the rebuild is swallowed and can leave a partial list.
                UpdateToolbarButtons();
            }
            catch
            {
                // do nothing
            }
            finally
            {
                _PDOView.EndUpdate();
            }
            // Column widths are adjusted after EndUpdate, and once more on the next paint through
            // _bReload.
            _PDOView.AdjustColumnWidths();
        }

        /// <summary>
        /// clear selection when leaving the view
        /// </summary>
        private void _PDOView_Leave(object sender, EventArgs e)
        {
            // Clearing the selection raises SelectedIndexChanged, which refreshes the buttons;
            // after leaving, Reload no longer restores a selection.
            _PDOView.SelectedItems.Clear();
        }

        /// <summary>
        /// flag to prevent reload active when reloading
        /// </summary>
        private bool _bReloadActive = false;

        /// <summary>
        /// Set by Reload and used up by the next OnPaint to adjust column widths.
        /// </summary>
        private bool _bReload = false;

        #region ICommands Members

        public bool CanDelete
        {
            get
            {
                // Deleting is allowed exactly when the delete button is enabled, so the same
                // selection and read-only rules apply.
                return _btDelete.Enabled;
            }
        }

        public bool CanSelectAll
        {
            get
            {
                return true;
            }
        }

        public void SelectAll()
        {
            try
            {
                _PDOView.BeginUpdate();
                // Selects every row, mapping rows included; the selection events then update the
                // buttons.
                foreach(ListViewItem viewItem in _PDOView.Items)
                {
                    viewItem.Selected = true;
                }
            }
            finally
            {
                _PDOView.EndUpdate();
            }
        }

        public void DeleteSelectedItems()
        {
            // Goes through the same path as the button: change mark, confirmation prompt, then
            // removal.
            _btDelete_Click(this,EventArgs.Empty);
        }

        #endregion
    }
}

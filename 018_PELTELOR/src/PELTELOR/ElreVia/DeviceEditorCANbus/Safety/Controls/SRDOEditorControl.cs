/*
 * Shows the SRDOs of one type, each followed by its mapping rows, in a checked list view, and lets
 * the user add, edit, delete, reorder, enable and disable them. The configured SRDOs sit in a
 * sorted list keyed by communication object index. UpdateViewNodes rebuilds from that list a flat
 * row list whose positions match the list view's item indices. Each editing action first asks
 * SetProjectChange for a connector, writes the change through it, then calls Reload to rebuild the
 * rows and restore the selection. UpdateToolbarButtons recomputes the toolbar and context menu
 * after every selection change and rebuild, then notifies UpdateControlsEvent.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using System.Drawing;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.DeviceEditor;
using PELTELOR.ElreVia.CANopenCommon;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.LibraryManagement;
using PELTELOR.ElreVia.DeviceEditorCANbus.Safety.Forms;

namespace PELTELOR.ElreVia.DeviceEditorCANbus.Safety.Controls
{
    public partial class SRDOEditorControl : UserControl, ICommands
    {
        /// <summary>
        /// Template SRDOs keyed by communication object index; the add dialog offers from them, and
        /// DeleteSRDO writes a reset copy of the matching template back in place of a deleted SRDO.
        /// </summary>
        public SortedList<UInt32, SRDO> EDSSRDOs { get; set; } = new SortedList<uint, SRDO>();
        /// <summary>
        /// Configured SRDOs keyed by CommObjectIndex; adding an SRDO whose key already exists
        /// replaces the entry instead of adding a second one.
        /// </summary>
        private SortedList<UInt32, SRDO> _lConfigSRDOs = new SortedList<uint, SRDO>();

        private bool _bReadOnly;
        /// <summary>
        /// Rows in display order, each SRDO row directly followed by its mapping rows; Select and
        /// _SRDOView_ItemCheck index into it as if it were the list view's Items.
        /// </summary>
        private readonly List<ListViewItem> _lViewNodes = new List<ListViewItem>();
        /// <summary>
        /// Only configured SRDOs whose Type equals this value are turned into rows.
        /// </summary>
        private SrdoType _SRDOType;

        /// <summary>
        /// Kept only so UpdateToolbarButtons can count how many SRDOs could still be added; the add
        /// action opens its own new AddSRDOForm.
        /// </summary>
        private readonly AddSRDOForm _srdoform = new AddSRDOForm();

        /// <summary>
        /// True only while Reload runs; SetProjectChange returns null then, so handlers reached
        /// during a rebuild write nothing.
        /// </summary>
        bool _bReloadActive;

        public SRDOEditorControl()
        {
            InitializeComponent();
            // Items are created by InitializeComponent, so the renderer can only be replaced after
            // it.
            _toolStrip.Renderer = new global::PELTELOR.ElreVia.Controls.Common.ProfessionalToolStripRenderer();

            // Runs before any data is set, so the buttons start from the empty-list state.
            UpdateToolbarButtons();

            _SRDOView.Columns[0].Name = Strings.SRDO_ColumnName;
            _SRDOView.Columns[1].Name = Strings.SRDO_ColumnObject;
            _SRDOView.Columns[2].Name = Strings.SRDO_ColumnInverseObject;
            _SRDOView.Columns[3].Name = Strings.SRDO_ColumnBitLength;
        }

        /// <summary>
        /// The setter stores the caller's list object itself and rebuilds the rows at once, so
        /// later adds and replacements in _btAddSRDO_Click change the caller's list too.
        /// </summary>
        public SortedList<uint, SRDO> ConfigSRDOs
        {
            get { return _lConfigSRDOs; }
            set
            {
                _lConfigSRDOs = value;
                UpdateViewNodes();
            }
        }

        /// <summary>
        /// Supplies ConnectorEditorFrame and ConnectorId to SetProjectChange and EditSRDO; the
        /// mapping dialog receives it cast to CANopenSafetyEditor.
        /// </summary>
        public IConnectorEditor Editor { get; set; }

        /// <summary>
        /// Set Focus to a Item in the List
        /// </summary>
        /// <param name="uiSRDOComIndex">Communication Index</param>
        public void Select(uint uiSRDOComIndex)
        {
            // Focus comes first, then the first SRDO row with a matching communication index is
            // added to the current selection without clearing it; no match leaves the selection as
            // it was, and any exception is swallowed.
            _SRDOView.Focus();
            try
            {
                foreach (ListViewItem item in _lViewNodes)
                {
                    if ((item is SRDOViewItem) && ((item as SRDOViewItem).SRDO.CommObjectIndex == uiSRDOComIndex))
                    {
                        _SRDOView.SelectedIndices.Add(_lViewNodes.IndexOf(item));
                        item.Focused = true;
                        item.EnsureVisible();
                        break;
                    }
                }
            }
            catch { }
        }

        /// <summary>
        /// Set Focus to a Item in the List
        /// </summary>
        /// <param name="uiSRDOComIndex">Communication Index</param>
        public void Select(uint uiSRDOComIndex, int iMappingNumber)
        {
            // Mapping rows follow their SRDO row directly, so the target row is the SRDO row's
            // position plus the mapping number plus one; for example, an SRDO on row 4 and mapping
            // number 2 give row 7. An index beyond the rows ends in the empty catch.
            _SRDOView.Focus();
            try
            {
                foreach (ListViewItem item in _lViewNodes)
                {
                    if ((item is SRDOViewItem) && ((item as SRDOViewItem).SRDO.CommObjectIndex == uiSRDOComIndex))
                    {
                        int iIndex = _lViewNodes.IndexOf(item) + iMappingNumber + 1;
                        _SRDOView.SelectedIndices.Add(iIndex);
                        _lViewNodes[iIndex].Focused = true;
                        _lViewNodes[iIndex].EnsureVisible();
                        break;
                    }
                }
            }
            catch { }
        }

        #region Interface methods

        public bool ReadOnly
        {
            get { return _bReadOnly; }
            set
            {
                // Read-only mode blocks editing in the view and disables the toolbar and context
                // menu; _SRDOView_KeyDown also checks the stored flag.
                _bReadOnly = value;
                _SRDOView.ReadOnly = value;
                _toolStrip.Enabled = !value;
                _contextMenuStrip.Enabled = !value;
            }
        }

        [Browsable(true), DefaultValue(SrdoType.NO_TYPE)]
        public SrdoType SRDOType
        {
            get { return _SRDOType; }
            set
            {
                // Rows are rebuilt only on a real change, so setting the same type again costs
                // nothing.
                if (_SRDOType != value)
                {
                    _SRDOType = value;
                    UpdateViewNodes();
                }
            }
        }

        /// <summary>
        /// Called at the end of every UpdateToolbarButtons run while _bUpdateToolbarEvent is set.
        /// </summary>
        public IUpdateControls UpdateControlsEvent { get; set; }

        #endregion

        protected override void OnPaint(PaintEventArgs paintEventArgs)
        {
            // Reload sets _bReload, so column widths are adjusted once more on the first paint
            // after a reload and then the flag is cleared.
            if (_bReload)
            {
                _bReload = false;
                _SRDOView.AdjustColumnWidths();
            }
            base.OnPaint(paintEventArgs);
        }

        /// <summary>
        /// Rebuilds all rows and, if the list view has focus, reselects the row at the previous
        /// first-selected index, or the one above it when the list got shorter. Example: row 5
        /// selected and 5 rows remain (0 to 4) gives row 4; with only 3 rows left nothing is
        /// selected.
        /// </summary>
        public void Reload()
        {
            // Set before rebuilding so handlers raised during the rebuild get no connector from
            // SetProjectChange.
            _bReloadActive = true;
            _bReload = true;
            int iSelectedItem = -1;
            // Only the first selected row's index is remembered, so a multiple selection comes
            // back as at most one row.
            if (_SRDOView.SelectedItems.Count >= 1)
                iSelectedItem = _SRDOView.SelectedItems[0].Index;
            UpdateViewNodes();

            // Selection is restored only while the view has focus; _SRDOView_Leave clears it when
            // focus leaves.
            if (_SRDOView.Focused && iSelectedItem >= 0)
            {
                if (_SRDOView.Items.Count > iSelectedItem)
                {
                    _SRDOView.Items[iSelectedItem].Selected = true;
                    _SRDOView.Items[iSelectedItem].Focused = true;
                    _SRDOView.Items[iSelectedItem].EnsureVisible();
                }
                else if (iSelectedItem > 0 && _SRDOView.Items.Count > iSelectedItem - 1)
                {
                    _SRDOView.Items[iSelectedItem - 1].Selected = true;
                    _SRDOView.Items[iSelectedItem - 1].Focused = true;
                    _SRDOView.Items[iSelectedItem - 1].EnsureVisible();
                }
            }
            _bReloadActive = false;
        }

        #region Triggered Events

        private void _addMappingToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Context menu items forward to the matching toolbar handlers, so both paths share one
            // implementation.
            _btAddMapping_Click(sender, e);
        }

        private void _addSRDOToolStripMenuItem_Click(object sender, EventArgs e)
        {
            _btAddSRDO_Click(sender, e);
        }

        private void _btAddMapping_Click(object sender, EventArgs e)
        {
            // Only an SRDO row yields an SRDO; a mapping row as first selection gives null and the
            // method does nothing.
            SRDO SelectedSRDO = (_SRDOView.SelectedItems[0] as SRDOViewItem)?.SRDO;
            if (SelectedSRDO != null)
            {
                // Both limits are checked again here because UpdateToolbarButtons checks only the
                // bit length and read-only state, not the mapping count.
                if (SelectedSRDO.BitDataLength >= 64) // gültige SRDO-Größe
                {
                    APEnvironment.Engine.MessageService.Information(Strings.MaxSizeOfSRDOReached);
                    return;
                }
                else if (SelectedSRDO.MappingList.Count >= SelectedSRDO.MaxPossibleMappings) // there are no empty spaces for more Mappings -> stop here and tell user 
                {
                    APEnvironment.Engine.MessageService.Information(Strings.MaxNumberOfMappingsReached);
                    return;
                }

                // A null mapping tells the dialog it is creating a new one; the using block
                // disposes the dialog on every path.
                using (SRDOMappingForm dialog = new SRDOMappingForm())
                {
                    dialog.SetFormData(Editor as CANopenSafetyEditor, SelectedSRDO, null);
                    DialogResult result = dialog.ShowDialog(this);

                    if (result == DialogResult.OK)
                    {
                        // A null connector, which also happens during Reload, aborts before the
                        // SRDO is touched.
                        IConnector connector = SetProjectChange();
                        if (connector == null)
                            return;

                        try
                        {
                            _SRDOView.BeginUpdate();
                            SRDOMapping mappingNew = dialog.GetFormData();
                            // The new mapping is appended, so its position is the end of
                            // MappingList, and the whole SRDO including all mappings is saved.
                            SelectedSRDO.MappingList.Add(mappingNew);
                            SelectedSRDO.SaveToConfig(connector);
                            Reload();
                            if (mappingNew != null)
                            {
                                _SRDOView.SelectedIndices.Clear();
                                // After the rebuild the mapping's list position is turned into a
                                // row by the Select overload that offsets from its SRDO row.
                                Select(SelectedSRDO.CommObjectIndex, SelectedSRDO.MappingList.IndexOf(mappingNew));
                            }
                        }
                        finally
                        {
                            _SRDOView.EndUpdate();
                        }
                    }
                }
            }
        }

        private void _btAddSRDO_Click(object sender, EventArgs e)
        {
            using (AddSRDOForm dialog = new AddSRDOForm())
            {
                // The dialog gets the current type, the templates and the configured SRDOs to
                // choose from.
                dialog.SetFormData(_SRDOType, EDSSRDOs, _lConfigSRDOs);
                DialogResult result = dialog.ShowDialog(this);

                if (result != DialogResult.OK)
                    return;

                IConnector connector = SetProjectChange();
                if (connector == null)
                    return;

                try
                {
                    _SRDOView.BeginUpdate();
                    SRDO SRDONew = dialog.GetFormData();

                    // All existing SRDO COB-IDs and the bus task cycle time are gathered from the
                    // CANopen manager device so the new SRDO can be adjusted against them before
                    // saving.
                    IDeviceObject deviceObject = CANHelper.GetCanOpenManagerDevice(connector.GetDeviceObject());
                    var sortedSRDOsById = SRDOHelper.GetAllSRDOCobIDs(SRDOHelper.GetAllSRDOs(deviceObject));
                    long iTaskTime = CANHelper.GetBusTaskCycleTime(deviceObject);

                    // The new SRDO is always enabled and given this control's type, which makes it
                    // appear in the rebuilt rows.
                    SRDONew.Enabled = true;
                    SRDONew.Type = _SRDOType;

                    if (_lConfigSRDOs.ContainsKey(SRDONew.CommObjectIndex))
                        _lConfigSRDOs[SRDONew.CommObjectIndex] = SRDONew;
                    else
                        _lConfigSRDOs.Add(SRDONew.CommObjectIndex, SRDONew);
                    // The SRDO is stamped with the GUID of the device object that the editor frame
                    // is associated with.
                    SRDONew.DeviceGuid = Editor.ConnectorEditorFrame.GetAssociatedDeviceObject(false).MetaObject.ObjectGuid;

                    // Timing is corrected against the bus task cycle time before the COB-ID check,
                    // and both happen before SaveToConfig so the saved data includes the
                    // corrections.
                    SRDONew.FixTimingErrors(iTaskTime);
                    // If COBID-Formula is independent from node ID, fix possible collisions.
                    if (!PELTELOR.ElreVia.CANopenCommon.COBIDFormulaParser.NeedsCalculation(SRDONew.COBID1Formula, out _))
                        SRDONew.FixCOBIDErrors(sortedSRDOsById);

                    SRDONew.SaveToConfig(connector);
                    Reload();

                    _SRDOView.SelectedIndices.Clear();
                    // Selection is cleared first because Select adds to the selection rather than
                    // replacing it.
                    Select(SRDONew.CommObjectIndex);
                }
                finally
                {
                    _SRDOView.EndUpdate();
                }
            }
        }

        private void _btDelete_Click(object sender, EventArgs e)
        {
            try
            {
                // Each selected row is deleted through its own helper; each helper asks for a
                // connector on its own, so a null connector skips that row only.
                _SRDOView.BeginUpdate();
                foreach (ListViewItem item in _SRDOView.SelectedItems)
                {
                    if (item is SRDOViewItem)
                        DeleteSRDO(item as SRDOViewItem);
                    else if (item is SRDOMappingViewItem)
                        DeleteSRDOMapping(item as SRDOMappingViewItem);
                }
                // DeleteSRDOMapping does not rebuild, so this final Reload makes mapping deletions
                // visible.
                Reload();
            }
            finally
            {
                _SRDOView.EndUpdate();
            }
        }

        private void EditSRDO(SRDO srdo)
        {
            // COB-IDs and cycle time are collected for the properties dialog; the dialog receives
            // the SRDO object itself and no data is read back from it.
            IDeviceObject deviceObject = CANHelper.GetCanOpenManagerDevice(Editor.ConnectorEditorFrame.GetAssociatedDeviceObject(false));
            var sortedSRDOsById = SRDOHelper.GetAllSRDOCobIDs(SRDOHelper.GetAllSRDOs(deviceObject));
            long iTaskTime = CANHelper.GetBusTaskCycleTime(deviceObject);
            using (SRDOPropertiesForm dialog = new SRDOPropertiesForm(sortedSRDOsById, srdo, iTaskTime))
            {
                DialogResult result = dialog.ShowDialog(this);

                if (result == DialogResult.OK)
                {
                    IConnector connector = SetProjectChange();
                    if (connector != null)
                    {
                        // Only communication settings are written, not the mapping list.
                        srdo.SaveCommSettingsToConfig(connector);
                        Reload();
                    }
                }
            }
        }

        /// <summary>
        /// The edited mapping replaces the entry at its SRDOMappingIndex in the parent's
        /// MappingList, so that index must equal its list position; the whole parent SRDO is then
        /// saved.
        /// </summary>
        private void EditMapping(SRDOMapping mapping)
        {
            SRDO srdo = mapping.Parent;

            using (SRDOMappingForm dialog = new SRDOMappingForm())
            {
                // Passing the existing mapping opens the dialog in edit mode, in contrast to the
                // null used when adding.
                dialog.SetFormData(Editor as CANopenSafetyEditor, srdo, mapping);
                DialogResult result = dialog.ShowDialog(this);

                if (result == DialogResult.OK)
                {
                    IConnector connector = SetProjectChange();
                    if (connector != null)
                    {
                        SRDOMapping mappingNew = dialog.GetFormData();

                        srdo.MappingList[mapping.SRDOMappingIndex] = mappingNew;
                        srdo.SaveToConfig(connector);
                        Reload();
                    }
                }
            }
        }

        private void _btEdit_Click(object sender, EventArgs e)
        {
            // Dispatches on the first selected row's kind; callers rely on at least one row being
            // selected, which the button and the Enter and double-click checks of _btEdit.Enabled
            // ensure.
            if (_SRDOView.SelectedItems[0] is SRDOViewItem)
            {
                SRDO srdo = ((_SRDOView.SelectedItems[0]) as SRDOViewItem).SRDO;
                EditSRDO(srdo);
            }
            else if (_SRDOView.SelectedItems[0] is SRDOMappingViewItem)
            {
                SRDOMapping mapping = ((_SRDOView.SelectedItems[0]) as SRDOMappingViewItem).Mapping;
                EditMapping(mapping);
            }
        }

        private void _btMoveDown_Click(object sender, EventArgs e)
        {
            // The connector is requested before the selection is read, so during Reload or without
            // a connector nothing changes.
            IConnector connector = SetProjectChange();
            if (connector == null)
                return;

            SRDOMappingViewItem mappingItem = _SRDOView.SelectedItems[0] as SRDOMappingViewItem;
            // The row index is taken before Reload, and the moved mapping is expected one row
            // lower afterwards; for example, a mapping on row 6 ends on row 7.
            int iSelectedIndex = _SRDOView.Items.IndexOf(_SRDOView.SelectedItems[0]);
            SRDOMapping mapping = mappingItem?.Mapping;
            SRDO parentSrdo = mapping?.Parent;
            // UpdateToolbarButtons enables this action only for a mapping with a next sibling
            // whose SRDO mappings are not read-only.
            parentSrdo?.SwapMappings(connector, mapping, mapping.NextSibling);

            Reload();
            _SRDOView.SelectedItems.Clear();
            _SRDOView.Items[iSelectedIndex + 1].Selected = true;
        }

        private void _btMoveUp_Click(object sender, EventArgs e)
        {
            IConnector connector = SetProjectChange();
            if (connector == null)
                return;

            SRDOMappingViewItem mappingItem = _SRDOView.SelectedItems[0] as SRDOMappingViewItem;
            // Same as moving down but against the previous sibling; a mapping on row 6 ends on row
            // 5.
            int iSelectedIndex = _SRDOView.Items.IndexOf(_SRDOView.SelectedItems[0]);
            SRDOMapping mapping = mappingItem?.Mapping;
            SRDO parentSrdo = mapping?.Parent;
            parentSrdo?.SwapMappings(connector, mapping, mapping.PreviousSibling);

            Reload();
            _SRDOView.SelectedItems.Clear();
            _SRDOView.Items[iSelectedIndex - 1].Selected = true;
        }

        private void _deleteToolStripMenuItem_Click(object sender, EventArgs e)
        {
            _btDelete_Click(sender, e);
        }

        private void _editToolStripMenuItem_Click(object sender, EventArgs e)
        {
            _btEdit_Click(sender, e);
        }

        private void _moveDownToolStripMenuItem_Click(object sender, EventArgs e)
        {
            _btMoveDown_Click(sender, e);
        }

        private void _moveUpToolStripMenuItem_Click(object sender, EventArgs e)
        {
            _btMoveUp_Click(sender, e);
        }

        private void _SRDOView_DoubleClick(object sender, EventArgs e)
        {
            // Double-click edits only when exactly one row is selected, which is when the edit
            // button is enabled.
            if (_btEdit.Enabled)
                _btEdit_Click(sender, e);
        }

        private void _SRDOView_ItemCheck(object sender, ItemCheckEventArgs e)
        {
            // No connector, as during Reload, means the enabled state is not saved; the check
            // change itself is not cancelled here.
            IConnector connector = SetProjectChange();
            if (connector == null)
                return;

            // e.Index is looked up in _lViewNodes, which relies on it matching the list view's
            // item order; mapping rows are ignored.
            if (_lViewNodes[e.Index] is SRDOViewItem node)
            {
                // The SRDO's Enabled follows the new check state and is saved at once, without a
                // Reload.
                node.SRDO.Enabled = e.NewValue == CheckState.Checked;
                node.SRDO.SaveToConfig(connector);
            }
        }

        private void _SRDOView_KeyDown(object sender, KeyEventArgs e)
        {
            // In read-only mode both Enter and the menu key are ignored.
            if (_bReadOnly == false)
            {
                if (e.KeyCode == Keys.Enter)
                {
                    if (_btEdit.Enabled)
                        _btEdit_Click(sender, e as EventArgs);
                    // Enter is marked handled even when editing is disabled.
                    e.Handled = true;
                }
                else if (e.KeyData == Keys.Apps && _SRDOView.FocusedItem != null)
                {
                    Point point = _SRDOView.FocusedItem.Position;
                    // The menu opens one row-height below the focused row's position so it does
                    // not cover that row.
                    point.Y += _SRDOView.FocusedItem.Bounds.Height; // add Offset
                    _contextMenuStrip.Show(_SRDOView, point);
                }
            }
        }

        private void _SRDOView_SelectedIndexChanged(object sender, EventArgs e)
        {
            UpdateToolbarButtons();
        }

        #endregion

        #region Help Methods

        /// <summary>
        /// SRDOs are not removed from the configured list: a matching template is reset (disabled,
        /// NO_TYPE, keeping the deleted SRDO's CRC), saved and put in its place; without a template
        /// the SRDO itself is disabled and set to NO_TYPE. Either way it leaves the rows of any
        /// control whose type is not NO_TYPE.
        /// </summary>
        private void DeleteSRDO(SRDOViewItem SRDONode)
        {
            IConnector connector = SetProjectChange();
            if (connector != null)
            {
                SRDO srdoSelected = SRDONode.SRDO;
                if (EDSSRDOs.TryGetValue(srdoSelected.CommObjectIndex, out SRDO srdoTemplate))
                {
                    srdoTemplate.Enabled = false;
                    srdoTemplate.Type = SrdoType.NO_TYPE;
                    srdoTemplate.CRC = srdoSelected.CRC;
                    srdoTemplate.SaveToConfig(connector);
                    _lConfigSRDOs[srdoSelected.CommObjectIndex] = srdoTemplate;
                }
                else
                {
                    srdoSelected.Enabled = false;
                    srdoSelected.Type = SrdoType.NO_TYPE;
                    srdoSelected.SaveToConfig(connector);
                }
            }

            // Runs even when no connector was obtained.
            Reload();
        }

        private void DeleteSRDOMapping(SRDOMappingViewItem MappingNode)
        {
            IConnector connector = SetProjectChange();
            if (connector == null)
                return;

            // Deletion is left to the parent SRDO; no Reload here, so the caller must rebuild.
            MappingNode.Mapping.Parent.DeleteMapping(connector, MappingNode.Mapping);
        }

        #endregion

        #region UpdateToolbarButtons

        /// <summary>
        /// Set while UpdateControlsEvent runs so a listener calling OnUpdateToolbarButtons back
        /// cannot recurse.
        /// </summary>
        bool _bUpdateToolbarEvent;

        /// <summary>
        /// Public entry for listeners; ignored while this control is itself notifying them.
        /// </summary>
        public void OnUpdateToolbarButtons()
        {
            if (_bUpdateToolbarEvent == true) return;
            UpdateToolbarButtons();
        }

        /// <summary>
        /// All context menu items and separators are hidden first and then shown per selection:
        /// none selected shows add SRDO; one SRDO row shows add mapping; one mapping row shows the
        /// move items; a single row shows edit; any selection shows delete. Each menu item's
        /// Enabled is copied from its toolbar button at the end.
        /// </summary>
        private void UpdateToolbarButtons()
        {
            _addSRDOToolStripMenuItem.Visible = false;
            _addMappingToolStripMenuItem.Visible = false;
            _editToolStripMenuItem.Visible = false;
            _deleteToolStripMenuItem.Visible = false;
            _moveUpToolStripMenuItem.Visible = false;
            _moveDownToolStripMenuItem.Visible = false;
            _MoveSeperator.Visible = false;
            _AddSeperator.Visible = false;

            // Add SRDOs
            _srdoform.SetFormData(_SRDOType, EDSSRDOs, _lConfigSRDOs);
            // The kept form is filled with the current lists only to count offerable SRDOs; zero
            // disables adding.
            _btAddSRDO.Enabled = _srdoform.NumberOfItems != 0;
            if (_SRDOView.SelectedItems.Count > 0)
            {
                _deleteToolStripMenuItem.Visible = true;
                if (_SRDOView.SelectedItems.Count == 1)
                {
                    if (_SRDOView.SelectedItems[0] is SRDOViewItem selectedItem)
                    {
                        // Adding a mapping needs a writable mapping list and fewer than 64 data
                        // bits; the mapping count limit is checked only on click.
                        _btAddMapping.Enabled = !selectedItem.SRDO.IsMappingReadOnly && (selectedItem.SRDO.BitDataLength < 64);
                        _btMoveUp.Enabled = false;
                        _btMoveDown.Enabled = false;

                        _addMappingToolStripMenuItem.Visible = true;
                        _AddSeperator.Visible = true;
                    }
                    else if (_SRDOView.SelectedItems[0] is SRDOMappingViewItem selectedMappingItem)
                    {
                        // Moving needs a sibling in that direction and a writable mapping list;
                        // the first mapping cannot move up and the last cannot move down.
                        _btMoveDown.Enabled = selectedMappingItem.Mapping.NextSibling != null && !selectedMappingItem.Parent.SRDO.IsMappingReadOnly;
                        _btMoveUp.Enabled = selectedMappingItem.Mapping.PreviousSibling != null && !selectedMappingItem.Parent.SRDO.IsMappingReadOnly;

                        _MoveSeperator.Visible = true;
                        _moveUpToolStripMenuItem.Visible = true;
                        _moveDownToolStripMenuItem.Visible = true;
                    }
                    _btEdit.Enabled = true;
                    _editToolStripMenuItem.Visible = true;
                }
                else
                {
                    // With several rows selected only delete remains possible.
                    _btAddMapping.Enabled = false;
                    _btEdit.Enabled = false;
                    _btMoveUp.Enabled = false;
                    _btMoveDown.Enabled = false;
                }

                // enables delete for all if there is no selected item with isDirectionReadonly
                bool bEnableDelete = true;
                // A mapping of an SRDO with read-only mappings blocks delete unless its SRDO row
                // is selected as well; any selected SRDO with read-only direction blocks delete.
                // Example: such a mapping alone disables delete, together with its SRDO row it
                // enables it if that SRDO's direction is not read-only.
                foreach (ListViewItem s in _SRDOView.SelectedItems)
                {
                    if (s is SRDOMappingViewItem mappingItem
                        && mappingItem.Mapping.Parent.IsMappingReadOnly
                        && !_SRDOView.SelectedItems.Contains(mappingItem.Parent))
                    {
                        bEnableDelete = false;
                        break;
                    }
                    else if (s is SRDOViewItem item && item.SRDO.IsDirectionReadonly)
                    {
                        bEnableDelete = false;
                        break;
                    }
                }
                _btDelete.Enabled = bEnableDelete;
            }
            else
            {
                _btEdit.Enabled = false;
                _btDelete.Enabled = false;
                _btAddMapping.Enabled = false;
                _btMoveUp.Enabled = false;
                _btMoveDown.Enabled = false;

                _addSRDOToolStripMenuItem.Visible = true;
                // The add SRDO menu item is shown only with nothing selected, but its enabled
                // state follows the toolbar button.
                _addSRDOToolStripMenuItem.Enabled = _btAddSRDO.Enabled;
            }

            _addMappingToolStripMenuItem.Enabled = _btAddMapping.Enabled;
            _moveUpToolStripMenuItem.Enabled = _btMoveUp.Enabled;
            _moveDownToolStripMenuItem.Enabled = _btMoveDown.Enabled;
            _editToolStripMenuItem.Enabled = _btEdit.Enabled;
            _deleteToolStripMenuItem.Enabled = _btDelete.Enabled;

            _bUpdateToolbarEvent = true;
            if (UpdateControlsEvent != null)
                UpdateControlsEvent.UpdateControls(this);
            _bUpdateToolbarEvent = false;
        }

        #endregion

        #region Update View

        /// <summary>
        /// Clears both row lists and walks the configured SRDOs in ascending communication index,
        /// adding each SRDO of the current type followed by its mapping rows; exceptions inside the
        /// rebuild are swallowed and the buttons are refreshed from the new rows.
        /// </summary>
        private void UpdateViewNodes()
        {
            _SRDOView.BeginUpdate();
            try
            {
                _lViewNodes.Clear();
                _SRDOView.Items.Clear();

                foreach (SRDO srdo in _lConfigSRDOs.Values)
                {
                    if (_SRDOType == srdo.Type)
                    {
                        var newItem = new SRDOViewItem(srdo);
                        _lViewNodes.Add(newItem);
                        _lViewNodes.AddRange(newItem.MappingItems.ToArray());
                    }
                }
                if (_lConfigSRDOs != null)
                    _SRDOView.Items.AddRange(_lViewNodes.ToArray());
                UpdateToolbarButtons();
            }
            catch
            {
            }
            finally
            {
                _SRDOView.EndUpdate();
            }

            // Column widths are adjusted after EndUpdate, outside the try block.
            _SRDOView.AdjustColumnWidths();
        }

        private void SRDOEditorControl_Load(object sender, EventArgs e)
        {
            _SRDOView.AdjustColumnWidths();
        }

        private void _SRDOView_Leave(object sender, EventArgs e)
        {
            // Leaving the view clears the selection, which refreshes the buttons through
            // SelectedIndexChanged.
            _SRDOView.SelectedItems.Clear();
        }

        #endregion

        #region Helper Methods

        /// <summary>
        /// Returns null while Reload runs, so callers skip writing; when the frame returns no
        /// connector the editor is asked to reload instead. Every caller treats null as do nothing.
        /// </summary>
        private IConnector SetProjectChange()
        {
            if (_bReloadActive) return null;
            
            IConnector connector = Editor?.ConnectorEditorFrame?.GetConnector(Editor.ConnectorId, true);
            if (connector == null)
                Editor?.ConnectorEditorFrame?.Editor.Reload();

            return connector;
        }

        /// <summary>
        /// Searches the displayed rows, so an SRDO of another type, or not configured, gives null.
        /// </summary>
        private SRDOViewItem GetSrdo(uint uiCommIndex)
        {
            foreach (ListViewItem item in _SRDOView.Items)
            {
                if (item is SRDOViewItem srdoItem && srdoItem.SRDO.CommObjectIndex == uiCommIndex)
                    return srdoItem;
            }
            return null;
        }

        /// <summary>
        /// Communication indexes 0x1301 to 0x1340 open the SRDO properties, ignoring the sub-index;
        /// indexes 0x1381 to 0x13C0 open a mapping; any other index returns false.
        /// </summary>
        public bool TryOpenObject(uint objectIndex, byte subIndex)
        {
            if (objectIndex >= 0x1301 && objectIndex <= 0x1340)
                return TryOpenSrdoProperties(objectIndex);

            return objectIndex >= 0x1381 && objectIndex <= 0x13C0 && TryOpenSrdoMapping(objectIndex, subIndex);
        }

        private bool TryOpenSrdoProperties(uint communicationIndex)
        {
            SRDOViewItem srdoItem = GetSrdo(communicationIndex);
            if (srdoItem == null)
                return false;

            _SRDOView.SelectedItems.Clear();
            srdoItem.Selected = true;
            EditSRDO(srdoItem.SRDO);
            return true;
        }

        private bool TryOpenSrdoMapping(uint mappingIndex, byte subIndex)
        {
            // A mapping object index is 0x80 above its communication index; for example, 0x1385
            // maps to 0x1305.
            SRDOViewItem srdoItem = GetSrdo(mappingIndex - 0x80);
            if (srdoItem == null)
                return false;

            foreach (SRDOMappingViewItem mappingItem in srdoItem.MappingItems)
            {
                // Sub-index n selects the mapping with SRDOMappingIndex n minus 1; sub-index 1
                // gives the first mapping, and sub-index 0 gives -1, which matches none and
                // returns false.
                if (mappingItem.Mapping.SRDOMappingIndex == subIndex - 1)
                {
                    _SRDOView.SelectedItems.Clear();
                    mappingItem.Selected = true;
                    EditMapping(mappingItem.Mapping);
                    return true;
                }
            }
            return false;
        }
        #endregion



        #region IContextCommands Member

        public bool CanDelete
        {
            // Follows the toolbar delete button, so the rules from UpdateToolbarButtons apply.
            get { return _btDelete.Enabled; }
        }

        public bool CanSelectAll
        {
            get
            {
                return true;
            }
        }
        /// <summary>
        /// Selects every row, mapping rows included; the selection change then refreshes the
        /// buttons.
        /// </summary>
        public void SelectAll()
        {
            try
            {
                _SRDOView.BeginUpdate();
                foreach (var item in _SRDOView.Items)
                {
                    (item as ListViewItem).Selected = true;
                }
            }
            finally
            {
                _SRDOView.EndUpdate();
            }
        }
        public void DeleteSelectedItems()
        {
            // Deletes only after the user answers yes to the prompt; the prompt's default answer
            // is yes.
            if (APEnvironment.Engine.MessageService.Prompt(Strings.ReallyDeleteQuestion, PromptChoice.YesNo, PromptResult.Yes) == PromptResult.Yes)
                _btDelete_Click(this, EventArgs.Empty);
        }

        #endregion

        /// <summary>
        /// Set by Reload and cleared by OnPaint after adjusting column widths once.
        /// </summary>
        bool _bReload;
    }
}

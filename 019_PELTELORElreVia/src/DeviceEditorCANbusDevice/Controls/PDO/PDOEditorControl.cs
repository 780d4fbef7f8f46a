/*
 * Lists the PDOs of one direction, transmit or receive as chosen by PDOType, in a flat view where
 * each PDO row is followed by its mapping rows, and edits them through dialogs. Reload takes the
 * matching list from PDOInfo, UpdateViewNodes rebuilds both _lViewNodes and the view items in that
 * same order, and UpdateToolbarButtons enables buttons and shows context menu entries for the
 * current selection. An edit changes the PDOObject in memory, writes it back to the object
 * dictionary, and then calls Reload so the view matches the model again. PDOInfo and
 * SlaveParameter are used without null checks, so they must be set before Reload or any edit. Row
 * positions in _lViewNodes are used as view indices, so the two must stay in the same order.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using PELTELOR.ElreVia.Controls;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.DeviceEditorCANbusDevice.EditorPages;
using PELTELOR.ElreVia.DeviceEditorCANbusDevice.ObjectDictionary;
using PELTELOR.ElreVia.Controls.Common;
using PELTELOR.ElreVia.DeviceEditorCANbusDevice.PDO;
using PELTELOR.ElreVia.CANopenCommon.Controls;
using PELTELOR.ElreVia.DeviceEditorCANbusDevice.ObjectDictionary.CODB;

namespace PELTELOR.ElreVia.DeviceEditorCANbusDevice.Controls.PDO
{
    public partial class PDOEditorControl : UserControl, ICommands
    {
        #region Members
        /// <summary>
        /// Backing field for ReadOnly; the key handler reads it so that Return and the Apps key do
        /// nothing while the control is read-only.
        /// </summary>
        private bool _bReadOnly;
        /// <summary>
        /// Keyed by PDO index. After Reload it holds the same SortedList instance as PDOInfo, not a
        /// copy, so adding or removing here also changes PDOInfo's list.
        /// </summary>
        SortedList<uint, PDOObject> _lPDOs = new SortedList<uint, PDOObject>();
        /// <summary>
        /// Flat list of all rows: each PDO item is followed directly by its mapping items. It is
        /// added to the view as one array, so an index here is also a view index; Select,
        /// SelectedMappingNumber and the check handler depend on this.
        /// </summary>
        List<ListViewItem> _lViewNodes = new List<ListViewItem>();
        #endregion

        /// <summary>
        /// Choices offered by the add-PDO dialog; it starts empty and is filled from outside.
        /// </summary>
        public SortedList<uint, PDOObject> PDOTemplates { get; set; }

        #region Constructors

        /// <summary>
        /// Ctor
        /// </summary>
        public PDOEditorControl()
        {
            InitializeComponent();

            PDOTemplates = new SortedList<uint, PDOObject>();

            _toolStrip.Renderer = new ProfessionalToolStripRenderer();
        }

        #endregion

        #region Properties
        /// <summary>
        /// True if a node can be deleted 
        /// </summary>
        public bool CanDelete
        {
            get
            {
                // Mirrors the delete button, whose Enabled state UpdateToolbarButtons sets from
                // the selection.
                return _btDelete.Enabled;
            }
        }

        /// <summary>
        /// True if all items can be selected
        /// </summary>
        public bool CanSelectAll
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// Passed to each PDOViewItem and to the PDO properties dialog.
        /// </summary>
        public uint NodeID { get; set; }

        /// <summary>
        /// PDO Information
        /// </summary>
        public PDOInfo PDOInfo { get; set; }

        /// <summary>
        /// Specifies whether the PDO is for RPDO or TPDO
        /// </summary>
        [System.ComponentModel.Browsable(true)]
        [System.ComponentModel.DefaultValue(PdoType.RPDO)]
        public PdoType PDOType { get; set; }

        /// <summary>
        /// Read only flag.
        /// </summary>
        public bool ReadOnly
        {
            get
            {
                return _bReadOnly;
            }
            set
            {
                // Only the toolbar and context menu as a whole are switched off; the state of each
                // button is left as it is and comes back when ReadOnly is cleared.
                _bReadOnly = value;
                _PDOView.ReadOnly = value;
                _toolStrip.Enabled = !value;
                _contextMenuStrip.Enabled = !value;
            }
        }

        /// <summary>
        /// The slave class containing general slave information and the object dictionary.
        /// </summary>
        public CANSlaveParameter SlaveParameter { get; set; }

        #endregion

        #region Methods and Functions

        public void DeleteSelectedItems()
        {
            // Goes through the same confirmation prompt as the delete button.
            _btDelete_Click(this, EventArgs.Empty);
        }

        /// <summary>
        /// Reload pdo treeview with objects from objectdictionary
        /// </summary>
        public void Reload()
        {
            // The index of the first selected row is read before UpdateViewNodes clears all items,
            // because afterwards the selection is lost.
            int lastSelectedIndex = -1;
            if (_PDOView.SelectedItems.Count >= 1)
                lastSelectedIndex = _PDOView.SelectedItems[0].Index;

            // Reassigns the shared list on every call, so a PDOType change takes effect on the
            // next Reload.
            if (PDOType == PdoType.TPDO)
                _lPDOs = PDOInfo.lTxPDOList;
            else
                _lPDOs = PDOInfo.lRxPDOList;

            UpdateViewNodes();
            // Selection is restored only while the view has focus. If the list shrank by exactly
            // one row and the old index now lies past the end, the row before it is chosen.
            // Example: row 4 of 5 selected, one row deleted, 4 items remain, so row 3 is selected.
            // If the list shrank by more than that, for instance row 6 selected with 4 rows left,
            // nothing is selected.
            if (_PDOView.Focused && lastSelectedIndex >= 0)
            {
                if (_PDOView.Items.Count > lastSelectedIndex)
                {
                    //nothing happens if we don't use the next two lines
                    _PDOView.Items[lastSelectedIndex].Selected = true;
                    _PDOView.Items[lastSelectedIndex].Focused = true;
                    _PDOView.Items[lastSelectedIndex].EnsureVisible();
                }
                else if (lastSelectedIndex > 0 && _PDOView.Items.Count > lastSelectedIndex - 1)
                {
                    //we have to do a little hack when the last item is selected
                    _PDOView.Items[lastSelectedIndex - 1].Selected = true;
                    _PDOView.Items[lastSelectedIndex - 1].Focused = true;
                    _PDOView.Items[lastSelectedIndex - 1].EnsureVisible();
                }
            }
        }

        public int SelectedPDOIndex
        {
            get
            {
                // Gives the index of the selected PDO, or of the parent PDO when a mapping row is
                // selected. It returns -1 when nothing is selected or any exception is thrown,
                // because the catch block is empty.
                int iPDOIndex = -1;
                try
                {
                    if (_PDOView != null && _PDOView.SelectedItems != null && _PDOView.SelectedItems.Count > 0)
                    {
                        PDOViewItem selectedItem = _PDOView.SelectedItems[0] as PDOViewItem;
                        if (_PDOView.SelectedItems[0] is PDOMappingViewItem)
                        {
                            selectedItem = ((PDOMappingViewItem)_PDOView.SelectedItems[0]).Parent as PDOViewItem;
                        }
                        iPDOIndex = (int?)selectedItem?.pdo.uiIndex ?? iPDOIndex;
                    }
                }
                catch
                {
                }
                return iPDOIndex;
            }
        }

        public int SelectedMappingNumber
        {
            get
            {
                // Returns -1 unless the first selected row is a mapping row.
                int iMappingIndex = -1;
                try
                {
                    if (_PDOView != null && _PDOView.SelectedItems != null && _PDOView.SelectedItems.Count > 0)
                    {
                        PDOMappingViewItem selectedItem = _PDOView.SelectedItems[0] as PDOMappingViewItem;
                        if (selectedItem != null)
                        {
                            // The mapping number is the row's distance from its parent PDO row
                            // minus one. Example: parent at row 3 and mapping at row 5 gives 5 -
                            // (3 + 1) = 1, which is the second mapping. Select applies the inverse
                            // of this.
                            iMappingIndex = _lViewNodes.IndexOf(selectedItem) - (_lViewNodes.IndexOf(selectedItem.Parent) + 1);
                        }
                    }
                }
                catch
                {
                }
                return iMappingIndex;
            }
        }

        /// <summary>
        /// Deselect all nodes in the treeview.
        /// </summary>
        public void DeselectAll()
        {
            // Also called when the view loses focus, so leaving the list clears the selection.
            _PDOView?.SelectedItems?.Clear();
        }

        /// <summary>
        /// Select some of the items.
        /// </summary>
        /// <param name="uiPDOIndex">The PDO to select.</param>
        public void Select(uint uiPDOIndex)
        {
            Select(uiPDOIndex, -1);
        }
        /// <summary>
        /// Select some of the items.
        /// </summary>
        /// <param name="uiPDOIndex">The PDO to select.</param>
        /// <param name="iMappingNumber">The index of the mapping. -1 for PDO.</param>
        public void Select(uint uiPDOIndex, int iMappingNumber)
        {
            // SelectedIndices.Add adds to the current selection and does not replace it. Callers
            // therefore clear the selection once and then call Select for several rows.
            _PDOView.Focus();
            try
            {
                foreach (ListViewItem node in _lViewNodes)
                {
                    if (node is PDOViewItem && ((PDOViewItem)node).pdo.uiIndex == uiPDOIndex)
                    {
                        //mapping
                        int iIndex = -1;
                        if (iMappingNumber < 0)
                        {
                            iIndex = _lViewNodes.IndexOf(node);
                        }
                        else
                        {
                            // Mapping row index is the PDO row index plus the mapping number plus
                            // one; for example a PDO at row 2 with mapping 0 gives row 3. An index
                            // past the end throws and is swallowed by the empty catch, so no row
                            // is added to the selection.
                            iIndex = _lViewNodes.IndexOf(node) + iMappingNumber + 1;
                        }
                        _PDOView.SelectedIndices.Add(iIndex);
                        _lViewNodes[iIndex].Focused = true;
                        _lViewNodes[iIndex].EnsureVisible();
                        break;
                    }
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Select all nodes in the treeview.
        /// </summary>
        public void SelectAll()
        {
            try
            {
                // Selecting inside BeginUpdate and EndUpdate makes the view repaint once rather
                // than once per item.
                _PDOView.BeginUpdate();
                foreach (ListViewItem item in _PDOView.Items)
                {
                    item.Selected = true;
                }
            }
            finally
            {
                _PDOView.EndUpdate();
            }
        }

        /// <summary>
        /// Looks for a shown PDO row with the given communication index, makes it the only
        /// selection and opens its properties dialog. Returns false if no such row is listed, which
        /// includes a PDO that UpdateViewNodes skipped.
        /// </summary>
        public bool TryOpenPDOProperties(uint uiCommIndex)
        {
            foreach (ListViewItem node in _PDOView.Items)
            {
                if (node is PDOViewItem)
                {
                    PDOViewItem pdoItem = node as PDOViewItem;
                    if (pdoItem.pdo.uiIndex == uiCommIndex)
                    {
                        _PDOView.SelectedItems.Clear();
                        node.Selected = true;

                        EditPDO(pdoItem.pdo);
                        return true;
                    }
                }
            }
            return false;
        }

        #endregion

        #region EventHandlers
        private void _addMappingToolStripMenuItem_Click(object sender, EventArgs e)
        {
            _btAddMapping_Click(sender, e);
        }

        private void _addPDOToolStripMenuItem_Click(object sender, EventArgs e)
        {
            _btAddPDO_Click(sender, e);
        }

        private void _btAddMapping_Click(object sender, EventArgs e)
        {
            // SelectedItems[0] needs at least one selected row. When a mapping row is selected,
            // the as-cast gives null and the handler does nothing.
            PDOObject pdo = (_PDOView.SelectedItems[0] as PDOViewItem)?.pdo;
            if (pdo != null)
            {
                using (AddPDOMappingForm form = new AddPDOMappingForm())
                {
                    // Passing null as the mapping opens the dialog for new entries; EditMapping
                    // passes an existing one.
                    form.SetFormData(pdo, null, SlaveParameter.OD);
                    if (form.ShowDialog(this) == DialogResult.OK)
                    {
                        try
                        {
                            _PDOView.BeginUpdate();

                            List<PDOMappingEntry> lEntries = form.GetFormData();
                            // New entries go to the end of the mapping list. After the save,
                            // Reload rebuilds the rows, and each new entry is then selected by its
                            // position in lMappings.
                            pdo.lMappings.AddRange(lEntries);

                            pdo.SaveToOD(SlaveParameter.OD, SlaveParameter.Database);
                            Reload();
                            _PDOView.SelectedIndices.Clear();
                            foreach (PDOMappingEntry entry in lEntries)
                            {
                                Select(pdo.uiIndex, pdo.lMappings.IndexOf(entry));
                            }
                        }
                        finally
                        {
                            _PDOView.EndUpdate();
                        }
                    }
                }
            }
        }

        private void _btAddPDO_Click(object sender, EventArgs e)
        {
            using (AddPDOForm form = new AddPDOForm())
            {
                // The dialog receives the templates and the current PDO list of this direction.
                form.SetFormData(PDOTemplates, _lPDOs);
                if (form.ShowDialog(this) != DialogResult.OK)
                    return;

                try
                {
                    _PDOView.BeginUpdate();
                    _PDOView.SelectedIndices.Clear();
                    List<PDOObject> newPDOs = form.GetFormData();

                    foreach (PDOObject newPDO in newPDOs)
                    {
                        // SortedList.Add throws if a PDO with the same index already exists. Only
                        // try/finally surrounds it, so the exception leaves the handler after
                        // EndUpdate runs.
                        _lPDOs.Add(newPDO.uiIndex, newPDO);

                        // Mappings without a mapped object are dropped before the first save.
                        newPDO.lMappings.RemoveAll((PDOMappingEntry mapping) =>
                        {
                            return mapping.MappedObj == null;
                        });

                        // This first save runs before the check for mapped objects that are
                        // missing from the dictionary; the PDO may be saved again below.
                        newPDO.SaveToOD(PDOInfo.OD, SlaveParameter.Database);

                        //check if all parameters exist in OD:
                        List<PDOMappingEntry> listMissingMappingItems = newPDO.lMappings.FindAll((PDOMappingEntry mapping) =>
                        {
                            return (PDOInfo.OD.GetObject(mapping.uiMappedIndex, mapping.byMappedSubIdx) == null);
                        });

                        bool saveToOD = false;

                        if (listMissingMappingItems.Count > 0)
                        {
                            // Label shown in the conflict dialog; for a PDO at index 0x1400 it
                            // reads "PDO 16#1400".
                            string sIndex = "PDO 16#" + newPDO.uiIndex.ToString("X");
                            saveToOD = true;
                            using (FormConflictedObject conflictedObjForm = new FormConflictedObject())
                            {
                                foreach (PDOMappingEntry missingParam in listMissingMappingItems)
                                {
                                    try
                                    {
                                        // If the database result is not an ISimpleObject, the cast
                                        // gives null. The next access then throws, and the catch
                                        // removes the mapping.
                                        ISimpleObject missingSimpleObj = SlaveParameter.Database.CreateCODBObject(missingParam.uiMappedIndex, missingParam.byMappedSubIdx, ObjectOwner.User, false) as ISimpleObject;
                                        // The count passed is the number of missing entries still
                                        // to be handled, including this one: with 3 missing, the
                                        // dialogs get 3, 2 and 1. The list itself is never
                                        // changed, so IndexOf stays stable. A Yes answer creates
                                        // the object; any other answer drops the mapping.
                                        if (conflictedObjForm.ShowConflictedObjectDialog(Conflicts.MISSING_MAPPED_OBJECTS, missingSimpleObj, (uint)(listMissingMappingItems.Count - listMissingMappingItems.IndexOf(missingParam)), this, sIndex) == DialogResult.Yes)
                                        {
                                            //create parent object if not exists (for mapping of subindex)
                                            if (missingSimpleObj.SubIndex > 0 && SlaveParameter.OD.GetObject(missingParam.uiMappedIndex, -1) == null)
                                            {
                                                IODObject parentObj = SlaveParameter.Database.CreateCODBObject(missingParam.uiMappedIndex, -1, ObjectOwner.User, true) as IODObject;
                                                if (!(parentObj as IStructuredObject).SubObjectList.Contains((uint)missingSimpleObj.SubIndex))
                                                {
                                                    SlaveParameter.OD.AddObject(parentObj);
                                                }
                                            }

                                            //create database object if not exists
                                            SlaveParameter.OD.AddObject(missingSimpleObj);
                                            // After a subindex is added, sub 0 of its parent is
                                            // updated to the new highest subindex.
                                            if (missingSimpleObj.ParentObject != null)
                                            {
                                                UpdateSub0(missingSimpleObj.ParentObject);
                                            }
                                        }
                                        else
                                        {
                                            newPDO.lMappings.Remove(missingParam);
                                        }
                                    }
                                    catch
                                    {
                                        //mapped object cannot be created
                                        //-> remove mapping
                                        newPDO.lMappings.Remove(missingParam);
                                    }
                                }
                            }
                        }

                        // Set whenever any mapping was missing, whatever the answers were, so the
                        // PDO is written again without the mappings that were removed.
                        if (saveToOD)
                        {
                            newPDO.SaveToOD(PDOInfo.OD, SlaveParameter.Database);
                        }
                    }
                    // One Reload after all new PDOs are stored; each new PDO is then added to the
                    // selection, which was cleared above.
                    Reload();
                    foreach (PDOObject newPDO in newPDOs)
                    {
                        Select(newPDO.uiIndex);
                    }
                }
                finally
                {
                    _PDOView.EndUpdate();
                }
            }
        }

        private void _btDelete_Click(object sender, EventArgs e)
        {
            // Only a No answer cancels; Yes is the default answer.
            if (APEnvironment.Engine.MessageService.Prompt(Strings.ReallyDeleteQuestion, PromptChoice.YesNo, PromptResult.Yes) == PromptResult.No)
                return;
            try
            {
                _PDOView.BeginUpdate();

                // Deleting changes only the model, not the view, so SelectedItems stays unchanged
                // during the loop. A mapping row whose parent PDO is also selected is skipped
                // because the whole PDO is deleted.
                foreach (ListViewItem item in _PDOView.SelectedItems)
                {
                    if (item is PDOViewItem)
                    {
                        DeletePDO(item as PDOViewItem);
                    }
                    else if (item is PDOMappingViewItem && !_PDOView.SelectedItems.Contains((item as PDOMappingViewItem).Parent))
                    {
                        DeletePDOMapping(item as PDOMappingViewItem);
                    }
                }

                Reload();
            }
            finally
            {
                _PDOView.EndUpdate();
            }
        }

        private void _btEdit_Click(object sender, EventArgs e)
        {
            // A PDO row opens the properties dialog and a mapping row opens the mapping dialog.
            // SelectedItems[0] throws when nothing is selected; the double-click and Return paths
            // first check _btEdit, which is disabled with no selection.
            if (_PDOView.SelectedItems[0] is PDOViewItem)
            {
                PDOObject pdo = (_PDOView.SelectedItems[0] as PDOViewItem).pdo;
                EditPDO(pdo);
            }
            else if (_PDOView.SelectedItems[0] is PDOMappingViewItem)
            {
                PDOMappingEntry mapping = (_PDOView.SelectedItems[0] as PDOMappingViewItem).Mapping;
                PDOObject pdo = (_PDOView.SelectedItems[0] as PDOMappingViewItem).Parent.pdo;
                EditMapping(mapping, pdo);
            }
        }

        private void _btMoveDown_Click(object sender, EventArgs e)
        {
            // Swaps the mapping with the next one. UpdateToolbarButtons enables this only when the
            // mapping is not the last, since otherwise idx + 1 would be out of range.
            PDOMappingViewItem mappingItem = _PDOView.SelectedItems[0] as PDOMappingViewItem;
            if (mappingItem != null)
            {
                PDOMappingEntry mapping = mappingItem.Mapping;
                PDOObject pdo = mappingItem.Parent.pdo;
                int idx = pdo.lMappings.IndexOf(mapping);

                pdo.lMappings[idx] = pdo.lMappings[idx + 1];
                pdo.lMappings[idx + 1] = mapping;

                // The selection moves to the row below so that Reload, which restores by row
                // index, keeps the moved mapping selected. Example: mapping at row 5 moves down,
                // row 6 is selected, and after the rebuild row 6 holds that mapping.
                mappingItem.Selected = false;
                _PDOView.Items[mappingItem.Index + 1].Selected = true;

                SavePDOChanges(pdo);
            }
            Reload();
        }

        private void _btMoveUp_Click(object sender, EventArgs e)
        {
            // Mirror of move-down: it is enabled only when the mapping is not the first, and the
            // selection moves one row up.
            PDOMappingViewItem mappingItem = _PDOView.SelectedItems[0] as PDOMappingViewItem;
            if (mappingItem != null)
            {
                PDOMappingEntry mapping = mappingItem.Mapping;
                PDOObject pdo = mappingItem.Parent.pdo;

                int idx = pdo.lMappings.IndexOf(mapping);

                pdo.lMappings[idx] = pdo.lMappings[idx - 1];
                pdo.lMappings[idx - 1] = mapping;

                mappingItem.Selected = false;
                _PDOView.Items[mappingItem.Index - 1].Selected = true;

                SavePDOChanges(pdo);
            }
            Reload();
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

        private void _PDOView_DoubleClick(object sender, EventArgs e)
        {
            // A double-click edits only when the edit button is enabled for the current selection.
            if (_btEdit.Enabled)
            {
                _btEdit_Click(sender, e);
            }
        }

        private void _PDOView_ItemCheck(object sender, ItemCheckEventArgs e)
        {
            // e.Index is a view index and is used on _lViewNodes, which works because both lists
            // share the same order.
            PDOViewItem item = _lViewNodes[e.Index] as PDOViewItem;
            if (item != null)
            {
                // The checkbox of a PDO row sets the enabled flag of its COB-ID and saves the PDO.
                // A mapping row changes no model data, but the rows are still rebuilt.
                item.pdo.COBID.bEnabled = (e.NewValue == CheckState.Checked);
                SavePDOChanges(item.pdo);
            }
            Reload();
        }

        private void _PDOView_KeyDown(object sender, KeyEventArgs e)
        {
            if (!_bReadOnly)
            {
                // Return opens the edit dialog when allowed and is always marked handled while the
                // control is editable.
                if (e.KeyCode == Keys.Return)
                {
                    if (_btEdit.Enabled)
                    {
                        _btEdit_Click(sender, e);
                    }
                    e.Handled = true;
                }
                if (e.KeyData == Keys.Apps && _PDOView.FocusedItem != null)
                {
                    // The context menu opens just below the focused row: at its position, shifted
                    // down by its height.
                    var pos = _PDOView.FocusedItem.Position;
                    pos.Y += _PDOView.FocusedItem.Bounds.Height;
                    _contextMenuStrip.Show(_PDOView, pos);
                }
            }
        }

        private void _PDOView_Leave(object sender, EventArgs e)
        {
            DeselectAll();
        }

        private void _PDOView_SelectedIndexChanged(object sender, EventArgs e)
        {
            UpdateToolbarButtons();
        }

        #endregion

        #region private

        private void DeletePDO(PDOViewItem PDONode)
        {
            // Removes the PDO from the shared list and deletes its communication and mapping
            // objects from the dictionary; its rows stay in the view until the next Reload.
            _lPDOs.Remove(PDONode.pdo.uiIndex);

            PDONode.pdo.DeleteCOMObject(PDOInfo.OD);
            PDONode.pdo.DeleteMappingObjects(PDOInfo.OD);
        }

        private void DeletePDOMapping(PDOMappingViewItem MappingNode)
        {
            PDOObject pdoNode = MappingNode.Parent.pdo;
            // List.Remove deletes the first entry equal to this mapping.
            pdoNode.lMappings.Remove(MappingNode.Mapping);

            SavePDOChanges(pdoNode);
        }

        private void EditMapping(PDOMappingEntry mapping, PDOObject PDO)
        {
            using (AddPDOMappingForm form = new AddPDOMappingForm())
            {
                form.SetFormData(PDO, mapping, PDOInfo.OD);
                if (form.ShowDialog(this) == DialogResult.OK)
                {
                    // Only the first returned entry replaces the edited mapping, at the same
                    // position; any further entries are ignored. A null or empty result leaves the
                    // PDO unchanged.
                    List<PDOMappingEntry> lEntries = form.GetFormData();
                    if (lEntries != null && lEntries.Count > 0)
                    {
                        PDO.lMappings[PDO.lMappings.IndexOf(mapping)] = lEntries[0];

                        PDO.SaveToOD(PDOInfo.OD, SlaveParameter.Database);
                    }
                }
            }
            // Runs after cancel as well, so the view is always rebuilt.
            Reload();
        }

        private void EditPDO(PDOObject PDO)
        {
            using (PDOPropertiesForm form = new PDOPropertiesForm())
            {
                form.SetFormData(PDOInfo.OD, PDO, NodeID);
                if (form.ShowDialog(this) == DialogResult.OK)
                {
                    // The dialog writes its values back into the same PDOObject, which is then
                    // saved; Reload runs even when the dialog is cancelled.
                    form.GetFormData(PDO);

                    PDO.SaveToOD(PDOInfo.OD, SlaveParameter.Database);
                }
                Reload();
            }
        }

        private void SavePDOChanges(PDOObject pdo)
        {
            // Single place where a changed PDO is written back to the dictionary through PDOInfo.
            pdo.SaveToOD(PDOInfo.OD, SlaveParameter.Database);
        }

        /// <summary>
        /// Sets the default of sub 0 to the highest subindex in hexadecimal, e.g. highest subindex
        /// 3 gives "0x3" and 26 gives "0x1A". Only a sub 0 of type UNSIGNED8 is changed.
        /// </summary>
        private void UpdateSub0(IStructuredObject obj)
        {
            bool bUpdateOD = true;
            if (SlaveParameter.Database != null)
            {
                CODBEntry dbEntry = SlaveParameter.Database.GetDatabaseEntry(obj.Index, 0);
                // A database entry for sub 0 whose default value attribute is empty keeps the
                // dictionary's sub 0 unchanged. Without a database, sub 0 is always updated.
                if (dbEntry != null && dbEntry.eDefaultValueAttribute == ValueAttribute.EMPTY)
                {
                    bUpdateOD = false;
                }
            }

            if (bUpdateOD)
            {
                ISimpleObject sub0 = SlaveParameter.OD.GetObject(obj.Index, 0) as ISimpleObject;
                if (sub0 != null && sub0.DataType == DataTypes.UNSIGNED8)
                {
                    sub0.DefaultValue = "0x" + obj.SubObjectList.HighestSubIndex.ToString("X");
                }
            }
        }

        private void UpdateToolbarButtons()
        {
            // All context menu entries are hidden first and then shown again depending on the
            // selection; the toolbar buttons are enabled or disabled instead. _btAddPDO is not
            // changed here.
            _addPDOToolStripMenuItem.Visible = false;
            _addMappingToolStripMenuItem.Visible = false;
            _editToolStripMenuItem.Visible = false;
            _deleteToolStripMenuItem.Visible = false;
            _moveUpToolStripMenuItem.Visible = false;
            _moveDownToolStripMenuItem.Visible = false;
            _MoveSeperator.Visible = false;
            _AddSeparator.Visible = false;

            if (_PDOView.SelectedItems.Count > 0)
            {
                _deleteToolStripMenuItem.Visible = true;
                if (_PDOView.SelectedItems.Count == 1)
                {
                    if (_PDOView.SelectedItems[0] is PDOViewItem)
                    {
                        PDOViewItem pdoItem = _PDOView.SelectedItems[0] as PDOViewItem;
                        // Adding a mapping needs an editable PDO that is not owned by IORange and
                        // holds fewer than 64 bits. Example: 7 bytes = 56 bits allows it; 8 bytes
                        // = 64 bits does not.
                        _btAddMapping.Enabled = (!pdoItem.ReadOnly) && (pdoItem.pdo.uiByteSize * 8 < 64) && pdoItem.pdo.eOwner != ObjectOwner.IORange;
                        _btMoveUp.Enabled = false;
                        _btMoveDown.Enabled = false;
                        _btEdit.Enabled = true;

                        _addMappingToolStripMenuItem.Visible = true;
                        _AddSeparator.Visible = true;
                    }
                    else if (_PDOView.SelectedItems[0] is PDOMappingViewItem)
                    {
                        PDOMappingViewItem mappingItem = _PDOView.SelectedItems[0] as PDOMappingViewItem;
                        PDOObject pdo = (_PDOView.SelectedItems[0] as PDOMappingViewItem).Parent.pdo;

                        int index = pdo.lMappings.IndexOf(mappingItem.Mapping);

                        // Move-down needs a mapping that is not the last, move-up one that is not
                        // the first, and both need an editable mapping.
                        _btMoveDown.Enabled = (index < pdo.lMappings.Count - 1) && !mappingItem.ReadOnly;
                        _btMoveUp.Enabled = (index != 0) && !mappingItem.ReadOnly;
                        _btEdit.Enabled = !mappingItem.ReadOnly;

                        _MoveSeperator.Visible = true;
                        _moveUpToolStripMenuItem.Visible = true;
                        _moveDownToolStripMenuItem.Visible = true;
                    }
                    _editToolStripMenuItem.Visible = true;
                }
                else
                {
                    _btAddMapping.Enabled = false;
                    _btEdit.Enabled = false;
                    _btMoveUp.Enabled = false;
                    _btMoveDown.Enabled = false;
                }

                // Deletion is blocked by a read-only PDO, a PDO owned by IORange, or a read-only
                // mapping whose parent PDO is not also selected.
                bool deleteAllowed = true;
                foreach (ListViewItem item in _PDOView.SelectedItems)
                {
                    if (item is PDOMappingViewItem)
                    {
                        PDOMappingViewItem mappingItem = item as PDOMappingViewItem;
                        if(!mappingItem.ReadOnly || _PDOView.SelectedItems.Contains(mappingItem.Parent))
                        {
                            continue;
                        }
                        deleteAllowed = false;
                        break;
                    }
                    else if (item is PDOViewItem)
                    {
                        PDOViewItem pdoItem = item as PDOViewItem;
                        if (pdoItem.ReadOnly || pdoItem.pdo.eOwner == ObjectOwner.IORange)
                        {
                            deleteAllowed = false;
                            break;
                        }
                    }
                }
                _btDelete.Enabled = deleteAllowed;
            }
            else
            {
                _btEdit.Enabled = false;
                _btDelete.Enabled = false;
                _btAddMapping.Enabled = false;
                _btMoveUp.Enabled = false;
                _btMoveDown.Enabled = false;
                // The add-PDO menu entry is shown only when no row is selected.
                _addPDOToolStripMenuItem.Visible = true;
                _addPDOToolStripMenuItem.Enabled = _btAddPDO.Enabled;
            }

            // The menu entries copy the Enabled state of their toolbar buttons, so both stay in
            // step.
            _addMappingToolStripMenuItem.Enabled = _btAddMapping.Enabled;
            _moveUpToolStripMenuItem.Enabled = _btMoveUp.Enabled;
            _moveDownToolStripMenuItem.Enabled = _btMoveDown.Enabled;
            _editToolStripMenuItem.Enabled = _btEdit.Enabled;
            _deleteToolStripMenuItem.Enabled = _btDelete.Enabled;
        }

        void UpdateViewNodes()
        {
            _PDOView.BeginUpdate();
            try
            {
                // Both lists are cleared together and refilled in the same order to keep view
                // indices and _lViewNodes indices equal.
                _lViewNodes.Clear();
                _PDOView.Items.Clear();

                foreach (PDOObject pdo in _lPDOs.Values)
                {
                    // A PDO without a communication object or mapping object gets no row, so it
                    // cannot be selected or edited here.
                    if (pdo.ComObj != null && pdo.MappingObject != null)
                    {
                        PDOViewItem item = new PDOViewItem(pdo, NodeID);

                        _lViewNodes.Add(item);

                        //MappingItems:
                        List<PDOMappingViewItem> lMappings = item.MappingItems;
                        _lViewNodes.AddRange(lMappings.ToArray());
                    }
                }

                if (_lPDOs != null)
                {
                    // All rows go in as one array. An exception before this point is swallowed by
                    // the empty catch and leaves the view empty.
                    _PDOView.Items.AddRange(_lViewNodes.ToArray());
                }

                UpdateToolbarButtons();
            }
            catch
            {
            }
            finally
            {
                _PDOView.EndUpdate();
            }
            _PDOView.AdjustColumnWidths();
        }
        #endregion
    }
}

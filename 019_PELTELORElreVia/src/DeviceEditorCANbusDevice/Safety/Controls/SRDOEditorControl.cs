/*
 * Shows the SRDO entries of SRDOInfo whose AllowedInformationDirection equals SRDOType in a
 * checked list view, with each SRDO row followed by one row per mapping, and lets the user add,
 * edit, delete, reorder and enable them from a toolbar or context menu. Each command opens a
 * dialog form where needed, changes the SRDO objects, writes them back with SaveToOD into the
 * object dictionary and database, and then calls Reload. Reload rebuilds all rows from the data
 * and tries to restore the selection. UpdateToolbarButtons recomputes which commands are available
 * after every selection change and reports to UpdateControlsEvent. The private list _lViewNodes
 * holds the same rows in the same order as the view, so a view index can be used directly on that
 * list. SRDOInfo and SlaveParameter must be set before any command runs.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

using PELTELOR.ElreVia.DeviceEditorCANbusDevice.Safety.ObjectDictionary;
using PELTELOR.ElreVia.Controls;
using PELTELOR.ElreVia.DeviceEditorCANbusDevice.Safety.Forms;
using PELTELOR.ElreVia.DeviceEditorCANbusDevice.ObjectDictionary;
using PELTELOR.ElreVia.DeviceEditorCANbusDevice.ObjectDictionary.CODB;
using PELTELOR.ElreVia.DeviceEditorCANbusDevice.Controls;

namespace PELTELOR.ElreVia.DeviceEditorCANbusDevice.Safety.Controls
{
    public partial class SRDOEditorControl : UserControl, ICommands
    {
        #region Member Variables

        /// <summary>
        /// Mirrors the ReadOnly property; the key handler checks it to ignore Return and the
        /// context-menu key.
        /// </summary>
        private bool _bReadOnly;
        /// <summary>
        /// Set only while UpdateToolbarButtons calls UpdateControlsEvent, so that an
        /// OnUpdateToolbarButtons call coming back from that callback does not start the update
        /// again.
        /// </summary>
        private bool _bUpdateToolbarEvent;
        /// <summary>
        /// Flat list of rows in display order: an SRDO row, then its mapping rows, then the next
        /// SRDO. UpdateViewNodes fills it and adds it to the view in the same order, so Select and
        /// the ItemCheck handler can treat a position in this list as a view index.
        /// </summary>
        private List<ListViewItem> _lViewNodes = new List<ListViewItem>();
        /// <summary>
        /// Backing value for SRDOType; UpdateViewNodes shows only SRDOs whose
        /// AllowedInformationDirection is equal to it.
        /// </summary>
        private InformationDirection _SRDOType;

        #endregion

        #region Constructor

        public SRDOEditorControl()
        {
            InitializeComponent();

            _toolStrip.Renderer = new PELTELOR.ElreVia.Controls.Common.ProfessionalToolStripRenderer();

            // Runs before SRDOInfo is assigned and with nothing selected, so every command starts
            // disabled. SRDOTemplates is already initialised at this point, but the null SRDOInfo
            // still disables add SRDO.
            UpdateToolbarButtons();
            
            // Gives the columns names from the string resources after InitializeComponent has
            // applied the designer resources.
            _SRDOView.Columns[0].Name = Strings.SRDO_ColumnName;
            _SRDOView.Columns[1].Name = Strings.SRDO_ColumnObject;
            _SRDOView.Columns[2].Name = Strings.SRDO_ColumnInverseObject;
            _SRDOView.Columns[3].Name = Strings.SRDO_ColumnBitLength;
        }

        #endregion

        #region Properties

        /// <summary>
        /// Defines the templates for SRDOs as they are defined in the behaviour section of the safe object dictionary
        /// </summary>
        public SRDOInfo SRDOTemplates { get; set; } = new SRDOInfo(null);

        /// <summary>
        /// Represents the clicked status of the possible delete command.
        /// </summary>
        public bool CanDelete
        {
            get
            {
                // Reflects the delete rule worked out in UpdateToolbarButtons, so it is only
                // current after the last selection change.
                return _btDelete.Enabled;
            }
        }

        /// <summary>
        /// Represents the clicked status of the possible select command.
        /// </summary>
        public bool CanSelectAll
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// Enables or disables the entire editor
        /// </summary>
        public bool ReadOnly
        {
            get
            {
                // Returns the stored flag, not the state of the toolbar or view.
                return _bReadOnly;
            }

            set
            {
                // Disables the toolbar and context menu as a whole; the enabled state of each
                // button is left as UpdateToolbarButtons last set it.
                _bReadOnly = value;
                _SRDOView.ReadOnly = value;

                _toolStrip.Enabled = !value;
                _contextMenuStrip.Enabled = !value;
            }
        }

        /// <summary>
        /// Contains all necessary informations for the Safety SlaveParameters like OD and ObjectDatabase
        /// </summary>
        public SafetyCANSlaveParameter SlaveParameter { get; set; }

        /// <summary>
        /// Set the SRDO Information for this editor control
        /// </summary>
        public SRDOInfo SRDOInfo { get; set; }

        /// <summary>
        /// Determines which SRDOs are shown in this editor by their allowed information direction
        /// </summary>
        [DefaultValue(InformationDirection.NONE)]
        [Browsable(true)]
        public InformationDirection SRDOType
        {
            get
            {
                return _SRDOType;
            }
            set
            {
                // Setting the same value again does not rebuild the view.
                if (_SRDOType != value)
                {
                    _SRDOType = value;
                    UpdateViewNodes();
                }
            }
        }
        /// <summary>
        /// Notified with this control at the end of every UpdateToolbarButtons run.
        /// </summary>
        public Safety.EditorPages.IUpdateControls UpdateControlsEvent { get; set; }

        #endregion

        #region Public Methods

        /// <summary>
        /// If the DeviceEditor received a DELETE command (eg. Strg-Del), 
        /// it asks all Editors if they can delete their selected items.
        /// If an Editor can do this, it will delete them by calling this method.
        /// </summary>
        public void DeleteSelectedItems()
        {
            // Yes is the default answer; the items are deleted only when the user answers Yes,
            // using the same code as the delete button.
            if (APEnvironment.Engine.MessageService.Prompt(Strings.ReallyDeleteQuestion, Core.PromptChoice.YesNo,
                Core.PromptResult.Yes) == Core.PromptResult.Yes)
            {
                _btDelete_Click(this, System.EventArgs.Empty);
            }
        }

        public void OnUpdateToolbarButtons()
        {
            // Skipped while this control is itself notifying UpdateControlsEvent.
            if (!_bUpdateToolbarEvent)
            {
                UpdateToolbarButtons();
            }
        }

        /// <summary>
        /// Reload the view entries.
        /// </summary>
        public void Reload()
        {
            // The first selected index is saved because UpdateViewNodes clears all items and the
            // selection with them.
            int itemToSelect = -1;

            if (_SRDOView.SelectedItems.Count >= 1)
            {
                itemToSelect = _SRDOView.SelectedItems[0].Index;
            }

            UpdateViewNodes();

            // Selection is restored only when the view has focus. Example: row 5 was selected and
            // the rebuilt view has 5 rows (0 to 4); 5 is not less than 5, so row 4 is selected
            // instead. With an empty view nothing is selected.
            if (_SRDOView.Focused && itemToSelect >= 0)
            {
                if (_SRDOView.Items.Count > itemToSelect)
                {
                    _SRDOView.Items[itemToSelect].Selected = true;
                    _SRDOView.Items[itemToSelect].Focused = true;
                    _SRDOView.Items[itemToSelect].EnsureVisible();
                }
                else if (itemToSelect > 0 && _SRDOView.Items.Count > itemToSelect - 1)
                {
                    _SRDOView.Items[itemToSelect - 1].Selected = true;
                    _SRDOView.Items[itemToSelect - 1].Focused = true;
                    _SRDOView.Items[itemToSelect - 1].EnsureVisible();
                }
            }
        }

        /// <summary>
        /// Set the focus on a SRDO specified by its communication index
        /// </summary>
        /// <param name="uiSRDOComIndex">Communication index as an unsigned integer</param>
        public void Select(uint uiSRDOComIndex)
        {
            // Focusing first means a following Reload sees the view as focused and keeps the
            // selection made here.
            _SRDOView.Focus();

            try
            {
                foreach (ListViewItem viewItem in _lViewNodes)
                {
                    // Matches on the communication object index and uses the row's position in
                    // _lViewNodes as the view index. The row is added to the current selection, so
                    // callers clear the selection first. Any exception in the loop is caught and
                    // the method returns quietly.
                    if (viewItem is SRDOViewItem && (viewItem as SRDOViewItem).SRDO.ComObj.Index == uiSRDOComIndex)
                    {
                        _SRDOView.SelectedIndices.Add(_lViewNodes.IndexOf(viewItem));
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
        /// Set the focus on a mapping specified by its SRDO communication index and mapping number
        /// </summary>
        /// <param name="uiSRDOComIndex">Communication index as an unsigned integer</param>
        /// <param name="iMappingNumber">Mapping number as an integer</param>
        public void Select(uint uiSRDOComIndex, int iMappingNumber)
        {
            _SRDOView.Focus();

            try
            {
                foreach (ListViewItem viewItem in _lViewNodes)
                {
                    if (viewItem is SRDOViewItem && (viewItem as SRDOViewItem).SRDO.ComObj.Index == uiSRDOComIndex)
                    {
                        // Mapping rows follow their SRDO row in the order of lMappings. Example:
                        // SRDO row at index 3 and mapping number 0 give row 4. An index past the
                        // end throws, and the catch below swallows it.
                        int iIndex = _lViewNodes.IndexOf(viewItem) + iMappingNumber + 1; // add +1 due to COM object entry in view
                        _SRDOView.SelectedIndices.Add(iIndex);
                        _lViewNodes[iIndex].Focused = true;
                        _lViewNodes[iIndex].EnsureVisible();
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
        /// Select all items in this editor.
        /// </summary>
        public void SelectAll()
        {
            try
            {
                // Redraw is suspended while every row is selected, and EndUpdate runs in finally
                // even if selecting fails.
                _SRDOView.BeginUpdate();

                foreach (ListViewItem item in _SRDOView.Items)
                {
                    item.Selected = true;
                }
            }
            finally
            {
                _SRDOView.EndUpdate();
            }
        }
        public bool TryOpenSRDOProperties(uint uiCommIndex)
        {
            // Searches the view items rather than _lViewNodes. Returns false when no shown SRDO
            // has this communication index, including an SRDO hidden by SRDOType. Returns true
            // once the dialog has been shown, whether or not the user pressed OK.
            foreach (ListViewItem item in _SRDOView.Items)
            {
                if (item is SRDOViewItem)
                {
                    SRDOViewItem viewItem = item as SRDOViewItem;
                    if (viewItem.SRDO.ComObj.Index == uiCommIndex)
                    {
                        _SRDOView.SelectedItems.Clear();
                        item.Selected = true;
                        EditSRDO(viewItem.SRDO);
                        return true;
                    }
                }
            }

            return false;
        }
        #endregion

        #region Events

        private void _addMappingToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Each context menu item forwards to its toolbar handler, so both run the same code.
            _btAddMapping_Click(sender, e);
        }

        private void _addSRDOToolStripMenuItem_Click(object sender, EventArgs e)
        {
            _btAddSRDO_Click(sender, e);
        }

        private void _btAddMapping_Click(object sender, EventArgs e)
        {
            // Assumes a selection exists; the button is only enabled with exactly one SRDO row
            // selected. When the selected row is a mapping, the cast gives null and nothing
            // happens.
            SRDOObject srdoObj = (_SRDOView.SelectedItems[0] as SRDOViewItem)?.SRDO;

            if (srdoObj != null)
            {
                using (SRDOMappingForm formMapping = new SRDOMappingForm())
                {
                    // Passes null as the mapping, whereas the edit path passes the existing
                    // mapping to be changed.
                    formMapping.SetFormData(SlaveParameter, srdoObj, null);
                    if (formMapping.ShowDialog(this) == DialogResult.OK)
                    {
                        try
                        {
                            _SRDOView.BeginUpdate();
                            SRDOMapping mapping = formMapping.GetFormData();
                            // The new mapping is appended, so after Reload it is the last mapping
                            // row of its SRDO. Select uses its position in lMappings to find and
                            // select that row.
                            srdoObj.lMappings.Add(mapping);
                            srdoObj.SaveToOD(SlaveParameter.OD, SlaveParameter.Database);
                            Reload();
                            _SRDOView.SelectedIndices.Clear();
                            Select(srdoObj.uiIndex, srdoObj.lMappings.IndexOf(mapping));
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
            using (AddSRDOForm formNewSRDO = new AddSRDOForm())
            {
                // Gets the editor's direction, the template SRDOs and the SRDOs that already
                // exist. Cancelling returns before any data is changed.
                formNewSRDO.SetFormData(SRDOType, SRDOTemplates.lSRDOList, SRDOInfo.lSRDOList);
                if (formNewSRDO.ShowDialog(this) != DialogResult.OK)
                {
                    return;
                }

                try
                {
                    _SRDOView.BeginUpdate();
                    SRDOObject newSRDO = formNewSRDO.GetFormData();
                    // Nothing is added when the form returns no SRDO or one without a
                    // communication object.
                    if (newSRDO != null && newSRDO.ComObj != null)
                    {
                        // remove potential incomplete mappings
                        newSRDO.lMappings.RemoveAll(delegate (SRDOMapping mapping)
                        {
                            return mapping.MappingPlainObject == null || mapping.MappingInverseObject == null;
                        });

                        SRDOInfo.lSRDOList.Add(newSRDO.ComObj.Index, newSRDO);
                        // Written once here with the mappings as chosen, then checked for mapped
                        // objects missing from the object dictionary.
                        newSRDO.SaveToOD(SlaveParameter.OD, SlaveParameter.Database);


                        // check for conflicts regarding missing objects in object dictionary and try to resolve it
                        var lMissingObjects = new List<PDOMappingEntry>();
                        // Both the plain and the inverse entry of each mapping are checked, so one
                        // mapping can add two entries to the missing list.
                        newSRDO.lMappings.ForEach(mapping =>
                        {
                            if (SlaveParameter.OD.GetObject(mapping.MappingPlainObject.uiMappedIndex, mapping.MappingPlainObject.byMappedSubIdx) == null)
                            {
                                lMissingObjects.Add(mapping.MappingPlainObject);
                            }
                            if (SlaveParameter.OD.GetObject(mapping.MappingInverseObject.uiMappedIndex, mapping.MappingInverseObject.byMappedSubIdx) == null)
                            {
                                lMissingObjects.Add(mapping.MappingInverseObject);
                            }
                        });

                        bool bRefreshNewEntries = false;
                        if (lMissingObjects.Count > 0)
                        {
                            // Label of the SRDO shown in the conflict dialog, e.g. uiIndex 0x1381
                            // gives "SRDO 16#1381".
                            string strParentPart = "SRDO 16#" + newSRDO.uiIndex.ToString("X");
                            // Any missing object forces a second SaveToOD after the loop, because
                            // mappings may be dropped while resolving.
                            bRefreshNewEntries = true;

                            using (FormConflictedObject conflictedObjectForm = new FormConflictedObject())
                            {
                                foreach (PDOMappingEntry mapping in lMissingObjects)
                                {
                                    try
                                    {
                                        // The entry is built from the database for the missing
                                        // index and subindex; the cast can yield null. The dialog
                                        // also gets a remaining count: with three missing entries,
                                        // the first gets 3, the second 2 and the last 1.
                                        var newEntry = SlaveParameter.Database.CreateCODBObject(mapping.uiMappedIndex, mapping.byMappedSubIdx, ObjectOwner.User, false) as ISimpleObject;

                                        // resolvement in the current AddSRDOForm is not supported, thus we have to do this conflict handling here
                                        if (conflictedObjectForm.ShowConflictedObjectDialog(Conflicts.MISSING_MAPPED_OBJECTS, newEntry, (uint)(lMissingObjects.Count - lMissingObjects.IndexOf(mapping)), this, strParentPart) == DialogResult.Yes)
                                        {
                                            // For a sub-entry whose parent index has no object
                                            // yet, a parent object is created as well. It is added
                                            // only when its sub-object list does not already
                                            // contain this subindex.
                                            if (newEntry != null && newEntry.SubIndex > 0 && SlaveParameter.OD.GetObject(mapping.uiMappedIndex, -1) == null)
                                            {
                                                var RecordType = SlaveParameter.Database.CreateCODBObject(mapping.uiMappedIndex, -1, ObjectOwner.User, true);
                                                if (!((IStructuredObject)RecordType).SubObjectList.Contains((uint)newEntry.SubIndex))
                                                {
                                                    SlaveParameter.OD.AddObject(RecordType);
                                                }
                                            }
                                            // The entry itself is added whenever the user accepts.
                                            SlaveParameter.OD.AddObject(newEntry);

                                            if (newEntry != null && newEntry.ParentObject != null)
                                            {
                                                // Updates the parent's sub 0 default so it matches
                                                // the new highest subindex.
                                                UpdateSub0(newEntry.ParentObject);
                                            }
                                        }
                                        else
                                        {
                                            // When the user declines, every mapping that uses this
                                            // entry as its plain or inverse object is removed from
                                            // the new SRDO.
                                            newSRDO.lMappings.RemoveAll(delegate (SRDOMapping srdoMapping)
                                            {
                                                return srdoMapping.MappingPlainObject == mapping || srdoMapping.MappingInverseObject == mapping;
                                            });
                                        }
                                    }
                                    catch
                                    {
                                        // Any exception while creating or adding the entry is
                                        // treated like a refusal; its mappings are dropped and the
                                        // loop goes on with the next entry.
                                        newSRDO.lMappings.RemoveAll(delegate (SRDOMapping srdoMapping)
                                        {
                                            return srdoMapping.MappingPlainObject == mapping || srdoMapping.MappingInverseObject == mapping;
                                        });
                                    }
                                }
                            }
                        }

                        if (bRefreshNewEntries)
                        {
                            newSRDO.SaveToOD(SlaveParameter.OD, SlaveParameter.Database);
                        }
                    }

                    if (newSRDO != null)
                    {
                        // Selection is set before Reload. Select focuses the view, so Reload keeps
                        // the new SRDO selected after rebuilding the rows.
                        _SRDOView.SelectedIndices.Clear();
                        if (newSRDO.ComObj != null)
                        {
                            Select(newSRDO.ComObj.Index);
                        }
                    }
                    Reload();
                }
                finally
                {
                    _SRDOView.EndUpdate();
                }
            }
        }

        private void _btDelete_Click(object sender, System.EventArgs e)
        {
            try
            {
                _SRDOView.BeginUpdate();
                // Rows are not removed while this loop runs; the view is only rebuilt by Reload
                // after the loop.
                foreach (ListViewItem view in _SRDOView.SelectedItems)
                {
                    if (view is SRDOViewItem)
                    {
                        DeleteSRDO(view as SRDOViewItem);
                    }
                    else if (view is SRDOMappingViewItem && !_SRDOView.SelectedItems.Contains((view as SRDOMappingViewItem).Parent))
                    {
                        DeleteSRDOMapping(view as SRDOMappingViewItem);
                    }
                }
                Reload();
            }
            finally
            {
                _SRDOView.EndUpdate();
            }
        }

        private void _btEdit_Click(object sender, System.EventArgs e)
        {
            // Uses only the first selected row; the edit button is only enabled when exactly one
            // row is selected.
            if (_SRDOView.SelectedItems[0] is SRDOViewItem)
            {
                SRDOObject srdo = (_SRDOView.SelectedItems[0] as SRDOViewItem).SRDO;
                EditSRDO(srdo);
            }
            else if (_SRDOView.SelectedItems[0] is SRDOMappingViewItem)
            {
                SRDOMapping      mapping = (_SRDOView.SelectedItems[0] as SRDOMappingViewItem).Mapping;
                SRDOObject srdo        = mapping.SRDO;
                using (SRDOMappingForm formMapping = new SRDOMappingForm())
                {
                    formMapping.SetFormData(SlaveParameter, srdo, mapping);
                    if (formMapping.ShowDialog(this) == DialogResult.OK)
                    {
                        SRDOMapping newMapping = formMapping.GetFormData();
                        // The edited mapping replaces the old one at the same position, so the
                        // mapping order is kept. The result is written to SRDOInfo.OD.
                        srdo.lMappings[srdo.lMappings.IndexOf(mapping)] = newMapping;
                        srdo.SaveToOD(SRDOInfo.OD, SlaveParameter.Database);
                        Reload();
                    }
                }
            }
        }

        private void _btMoveDown_Click(object sender, System.EventArgs e)
        {
            // Only mapping rows move; with an SRDO row selected the cast gives null and only
            // Reload runs.
            SRDOMappingViewItem mappingNode = _SRDOView.SelectedItems[0] as SRDOMappingViewItem;

            if (mappingNode != null)
            {
                SRDOMapping mapping = mappingNode.Mapping;
                SRDOObject srdo = mappingNode.Parent.SRDO;
                int iSRDO = srdo.lMappings.IndexOf(mapping);

                // Swaps with the next mapping. The button is only enabled when this is not the
                // last mapping, so iSRDO + 1 is in range.
                srdo.lMappings[iSRDO] = srdo.lMappings[iSRDO + 1];
                srdo.lMappings[iSRDO + 1] = mapping;

                mappingNode.Selected = false;
                // The selection moves to the row below, which will show this mapping after the
                // swap. Reload then restores that index.
                _SRDOView.Items[mappingNode.Index + 1].Selected = true;

                srdo.SaveToOD(SRDOInfo.OD, SlaveParameter.Database);
            }

            Reload();
        }

        private void _btMoveUp_Click(object sender, System.EventArgs e)
        {
            SRDOMappingViewItem mappingNode = _SRDOView.SelectedItems[0] as SRDOMappingViewItem;

            if (mappingNode != null)
            {
                SRDOMapping mapping = mappingNode.Mapping;
                SRDOObject srdo = mappingNode.Parent.SRDO;
                int iSRDO = srdo.lMappings.IndexOf(mapping);

                // Swaps with the previous mapping. The button is disabled for the first mapping,
                // so iSRDO - 1 is never negative.
                srdo.lMappings[iSRDO] = srdo.lMappings[iSRDO - 1];
                srdo.lMappings[iSRDO - 1] = mapping;

                mappingNode.Selected = false;
                _SRDOView.Items[mappingNode.Index - 1].Selected = true;

                srdo.SaveToOD(SRDOInfo.OD, SlaveParameter.Database);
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

        private void _SRDOView_DoubleClick(object sender, System.EventArgs e)
        {
            // A double-click edits only what the edit button would allow.
            if (_btEdit.Enabled)
            {
                _btEdit_Click(sender, e);
            }
        }

        private void _SRDOView_ItemCheck(object sender, ItemCheckEventArgs e)
        {
            // e.Index is a view index, and it can be used on _lViewNodes because both hold the
            // same rows in the same order.
            SRDOViewItem srdoNode = _lViewNodes[e.Index] as SRDOViewItem;

            if (srdoNode != null)
            {
                // Checking an SRDO enables it with its allowed direction; unchecking sets NONE.
                // The change is written to the object dictionary straight away.
                srdoNode.SRDO.InformationDirection = e.NewValue == CheckState.Checked ? srdoNode.SRDO.AllowedInformationDirection : InformationDirection.NONE;
                srdoNode.SRDO.SaveToOD(SlaveParameter.OD, SlaveParameter.Database);
            }

            // Also runs for mapping rows, which change no data.
            Reload();
        }

        private void _SRDOView_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
        {
            // process only if mappings may be edited
            if (!_bReadOnly)
            {
                if (e.KeyCode == System.Windows.Forms.Keys.Return) // insert parameter on Return key
                {
                    if (_btEdit.Enabled)
                    {
                        _btEdit_Click(sender, e);
                    }
                    // Return is marked handled even when editing is not allowed, so the view does
                    // not process the key.
                    e.Handled = true;
                }

                if (e.KeyData == System.Windows.Forms.Keys.Apps && _SRDOView.FocusedItem != null) // context menu key for Windows like behaviour of context menu
                {
                    // The menu opens just below the focused row, e.g. a row at Y 40 that is 17
                    // high puts the menu at Y 57. KeyData includes modifiers, so the Apps key
                    // pressed with Shift does not match.
                    Point      p    = new Point(_SRDOView.FocusedItem.Position.X,
                        _SRDOView.FocusedItem.Position.Y + _SRDOView.FocusedItem.Bounds.Height);
                    _contextMenuStrip.Show(_SRDOView, p);
                }
            }
        }

        private void _SRDOView_Leave(object sender, EventArgs e)
        {
            // Clearing the selection on leave also resets the commands through
            // SelectedIndexChanged.
            _SRDOView.SelectedItems.Clear();
        }

        private void _SRDOView_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            UpdateToolbarButtons();
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Deletes a single entry.
        /// </summary>
        private void DeleteSRDO(SRDOViewItem SRDONode)
        {
            // remove from SRDO List
            SRDOInfo.lSRDOList.Remove(SRDONode.SRDO.uiIndex);

            // remove from OD
            SRDONode.SRDO.DeleteCOMObject(SRDOInfo.OD);
            // Removes the SRDO from the list by uiIndex, then deletes its communication and
            // mapping objects from SRDOInfo.OD; SaveToOD is not called.
            SRDONode.SRDO.DeleteMappingObjects(SRDOInfo.OD);
        }

        /// <summary>
        /// Deletes a single entry
        /// </summary>
        private void DeleteSRDOMapping(SRDOMappingViewItem MappingNode)
        {
            SRDOObject srdo = MappingNode.Parent.SRDO;
            // The remaining mappings are written back, so the object dictionary follows the
            // shorter list.
            srdo.lMappings.Remove(MappingNode.Mapping);
            srdo.SaveToOD(SRDOInfo.OD, SlaveParameter.Database);
        }

        /// <summary>
        /// Opens the edit dialog of the SRDO.
        /// </summary>
        private void EditSRDO(SRDOObject srdo)
        {
            // The form gets the SRDO object itself and no result is read back, so on OK whatever
            // state the object has after the dialog is saved.
            using (SRDOPropertiesForm srdoProperties = new SRDOPropertiesForm(srdo))
            {
                if (srdoProperties.ShowDialog(this) == DialogResult.OK)
                {
                    srdo.SaveToOD(SRDOInfo.OD, SlaveParameter.Database);
                    Reload();
                }
            }
        }

        private void SRDOEditorControl_Load(object sender, EventArgs e)
        {
            // Column widths are fitted once when the control is loaded.
            _SRDOView.AdjustColumnWidths();
        }

        private void UpdateSub0(IStructuredObject obj)
        {
            // Without a database the default is allowed. It is forbidden only when the database
            // entry for sub 0 exists and its default value attribute equals
            // default(ValueAttribute).
            bool defaultValueAllowed = true;

            if (SlaveParameter.Database != null)
            {
                CODBEntry entry = SlaveParameter.Database.GetDatabaseEntry(obj.Index, 0);
                if (entry != null)
                {
                    if (entry.eDefaultValueAttribute == default(ValueAttribute))
                    {
                        defaultValueAllowed = false;
                    }
                }
            }

            if (defaultValueAllowed)
            {
                ISimpleObject sub0 = SlaveParameter.OD.GetObject(obj.Index, 0) as ISimpleObject;
                if (sub0 != null && sub0.DataType == DataTypes.UNSIGNED8)
                {
                    // Sets sub 0 to the highest subindex in hex, e.g. highest subindex 10 gives
                    // "0xA". This is skipped when sub 0 is missing or not UNSIGNED8.
                    sub0.DefaultValue = "0x" + obj.SubObjectList.HighestSubIndex.ToString("X");
                }
            }
        }

        private void UpdateToolbarButtons()
        {
            // All context menu items start hidden; the branches below show the ones that fit the
            // selection.
            _addSRDOToolStripMenuItem.Visible   = false;
            _addMappingToolStripMenuItem.Visible = false;
            _editToolStripMenuItem.Visible       = false;
            _deleteToolStripMenuItem.Visible     = false;

            _moveUpToolStripMenuItem.Visible     = false;
            _moveDownToolStripMenuItem.Visible   = false;
            _MoveSeperator.Visible               = false;
            _AddSeperator.Visible                = false;


            if (SRDOTemplates != null && SRDOInfo != null)
            {
                // Add SRDO is enabled when at least one template key is not yet in SRDOInfo.
                // Example: four templates with all four present disables it.
                _btAddSRDO.Enabled = new List<KeyValuePair<uint, SRDOObject>>(SRDOTemplates.lSRDOList).FindAll(delegate (KeyValuePair<uint, SRDOObject> pair)
                    {
                        return !SRDOInfo.lSRDOList.ContainsKey(pair.Key);
                    }).Count > 0;
            }
            else
            {
                _btAddSRDO.Enabled = false;
            }


            if (_SRDOView.SelectedItems.Count > 0)
            {
                _deleteToolStripMenuItem.Visible = true;

                if (_SRDOView.SelectedItems.Count == 1)
                {
                    if (_SRDOView.SelectedItems[0] is SRDOViewItem)
                    {
                        SRDOViewItem srdoNode = _SRDOView.SelectedItems[0] as SRDOViewItem;

                        // A mapping can be added when the SRDO is under 8 bytes, not read-only and
                        // not owned by SafeIORange.
                        _btAddMapping.Enabled = srdoNode.SRDO.uiByteSize < 8 && !srdoNode.ReadOnly && srdoNode.SRDO.eOwner != ObjectOwner.SafeIORange;
                        _btMoveUp.Enabled = false;
                        _btMoveDown.Enabled = false;
                        _addMappingToolStripMenuItem.Visible = true;
                        _AddSeperator.Visible = true;
                        _btEdit.Enabled = true;
                    }
                    else if (_SRDOView.SelectedItems[0] is SRDOMappingViewItem)
                    {
                        SRDOMappingViewItem mappingNode = _SRDOView.SelectedItems[0] as SRDOMappingViewItem;
                        SRDOObject srdo = mappingNode.Parent.SRDO;
                        int iMapping = srdo.lMappings.IndexOf(mappingNode.Mapping);
                        // Example with three mappings: index 2 disables move down, and only index
                        // 0 disables move up. Read-only mappings cannot move at all.
                        _btMoveDown.Enabled = (iMapping < srdo.lMappings.Count - 1) && !mappingNode.ReadOnly;
                        _btMoveUp.Enabled = (iMapping != 0) && !mappingNode.ReadOnly;

                        _MoveSeperator.Visible = true;
                        _moveUpToolStripMenuItem.Visible = true;
                        _moveDownToolStripMenuItem.Visible = true;
                        _btEdit.Enabled = !mappingNode.ReadOnly;
                    }

                    _editToolStripMenuItem.Visible = true;
                }
                else
                {
                    // With several rows selected only delete can stay enabled.
                    _btAddMapping.Enabled = false;
                    _btEdit.Enabled = false;
                    _btMoveUp.Enabled = false;
                    _btMoveDown.Enabled = false;
                }

                // read-only mappings may only be deleted together with their SRDO; read-only SRDOs may not be deleted
                bool bAllowSRDODeletion = true;
                foreach (ListViewItem item in _SRDOView.SelectedItems)
                {
                    if (item is SRDOMappingViewItem)
                    {
                        SRDOMappingViewItem mappingViewItem = item as SRDOMappingViewItem;
                        // A read-only mapping blocks deletion unless its SRDO row is also
                        // selected. An SRDO row blocks deletion when it is read-only or owned by
                        // SafeIORange.
                        if (mappingViewItem.ReadOnly == false || _SRDOView.SelectedItems.Contains(mappingViewItem.Parent))
                        {
                            continue;
                        }
                        bAllowSRDODeletion = false;
                        continue;
                    }
                    if (item is SRDOViewItem)
                    {
                        SRDOViewItem srdoViewItem = item as SRDOViewItem;
                        if (srdoViewItem.ReadOnly || srdoViewItem.SRDO.eOwner == ObjectOwner.SafeIORange)
                        {
                            bAllowSRDODeletion = false;
                            continue;
                        }
                    }
                }
                _btDelete.Enabled = bAllowSRDODeletion;
            }
            else
            {
                // With nothing selected, add SRDO is the only menu item shown.
                _btEdit.Enabled = false;
                _btDelete.Enabled = false;
                _btAddMapping.Enabled = false;
                _btMoveUp.Enabled = false;
                _btMoveDown.Enabled = false;

                _addSRDOToolStripMenuItem.Visible = true;
                _addSRDOToolStripMenuItem.Enabled = _btAddSRDO.Enabled;
            }



            // The context menu items copy the toolbar states, so both always offer the same
            // commands.
            _addMappingToolStripMenuItem.Enabled = _btAddMapping.Enabled;
            _moveUpToolStripMenuItem.Enabled = _btMoveUp.Enabled;
            _moveDownToolStripMenuItem.Enabled = _btMoveDown.Enabled;
            _editToolStripMenuItem.Enabled = _btEdit.Enabled;
            _deleteToolStripMenuItem.Enabled = _btDelete.Enabled;


            // The flag brackets the callback so OnUpdateToolbarButtons is ignored during it.
            _bUpdateToolbarEvent = true;
            if (UpdateControlsEvent != null)
            {
                UpdateControlsEvent.UpdateControls(this);
            }
            _bUpdateToolbarEvent = false;
        }

        private void UpdateViewNodes()
        {
            _SRDOView.BeginUpdate();
            try
            {
                // Both lists are cleared together so they stay the same length and order.
                _lViewNodes.Clear();
                _SRDOView.Items.Clear();

                // refresh the SRDOs of this editor's type
                if (SRDOInfo != null)
                {
                    foreach (var pair in SRDOInfo.lSRDOList.Values)
                    {
                        if (_SRDOType == pair.AllowedInformationDirection)
                        {
                            // Each matching SRDO row is followed directly by its mapping rows, the
                            // layout that Select and the ItemCheck handler rely on.
                            var nodeRec = new SRDOViewItem(pair);
                            _lViewNodes.Add(nodeRec);
                            _lViewNodes.AddRange(nodeRec.MappingItems.ToArray());
                        }
                    }
                }


                // assign infos
                if (SRDOInfo != null)
                {
                    // All rows are added in one call after the list is complete.
                    _SRDOView.Items.AddRange(_lViewNodes.ToArray());
                }
                // Rebuilding drops the selection, so the commands are recomputed here.
                UpdateToolbarButtons();
            }
            catch
            {
            }
            finally
            {
                // Any exception during the rebuild is swallowed by the empty catch, and redraw
                // still resumes here.
                _SRDOView.EndUpdate();
            }
        }

        #endregion
    }
}

/*
 * A WinForms user control that edits a CANopen object dictionary. A tree table lists the objects
 * and sub-objects through an ODModel, and a property grid shows whatever is selected through a
 * property-view adaptor. Toolbar and context-menu commands add objects and sub-objects, delete,
 * clone, import an EDS file and check the dictionary as EDS. Each change goes through _OD and sits
 * inside the model's BeginUpdate/EndUpdate bracket. SlaveParameter has to be set before any
 * command runs, because that assignment builds the model and subscribes to dictionary changes.
 * Objects owned by SDO, IO or safe IO ranges pass through CheckPermission, which can release those
 * ranges.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Controls;
using PELTELOR.ElreVia.Controls.Common;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.DeviceEditorCANbusDevice.ObjectDictionary;
using PELTELOR.ElreVia.DeviceEditorCANbusDevice.ObjectDictionary.CODB;
using PELTELOR.ElreVia.DeviceEditorJ1939.Controls.PropertyGridHelper;
using PELTELOR.ElreVia.DeviceEditorCANbusDevice.Safety;
using PELTELOR.ElreVia.DeviceEditorCANbusDevice.EDS_Check;
using PropertyValueChangedEventArgs = System.Windows.Forms.PropertyValueChangedEventArgs;

namespace PELTELOR.ElreVia.DeviceEditorCANbusDevice.Controls
{
	/// <summary>
	/// Implements ICommands (update bracket, select-all, delete) and IVisibleEditor (IsHidden) on
	/// top of the layout built in InitializeComponent.
	/// </summary>
	public class ODView : UserControl, ICommands, PELTELOR.ElreVia.DeviceEditor.IVisibleEditor
    {
        /// <summary>
        /// Dictionary being edited; null until SlaveParameter is set. OnODObjectChanged is attached
        /// only to the instance held here.
        /// </summary>
        private CANObjectDictionary _OD = null;
        /// <summary>
        /// Optional object database; the lookups in this class skip it when it is null, so editing
        /// works without one.
        /// </summary>
        private CODB_Database _database;
        /// <summary>
        /// Tree model for the current _OD; null until OD is first assigned. Every batch change here
        /// is bracketed by its BeginUpdate/EndUpdate, and IsHidden leaves it inside an update while
        /// the view is hidden.
        /// </summary>
        private ODModel _model;
        /// <summary>
        /// Modeless add-object form, created on first use and then reused; kept as a field so
        /// Database changes, hiding and disposal can reach it.
        /// </summary>
        private FormAddODObject _addForm = null;
        private bool _bReadonly = false;
        private CANSlaveParameter _SlaveParameter = null;
        /// <summary>
        /// Visibility as last set through IsHidden; it starts false, so IsHidden reads true until
        /// the host shows the editor.
        /// </summary>
        private bool _bIsVisible = false;

        private System.ComponentModel.IContainer components = null;
        private ToolStrip toolStrip1;
        private ToolStripButton _btAddObject;
        private ToolStripButton _btDelete;
        private ToolStripButton _btAddSubObject;
        private ToolStripButton _btClone;
        private ToolStripButton _btCheckOD;
        private SplitContainer splitContainer1;
        private TreeTableView _parametersTree;
        private RPropertyGrid _propGrid;
        private ContextMenuStrip _contextMenuStrip;
        private ToolStripMenuItem _btAddObjectToolStripMenuItem;
        private ToolStripMenuItem _btAddSubObjectToolStripMenuItem;
        private ToolStripMenuItem _btDeleteToolStripMenuItem;
        private ToolStripMenuItem _btCloneToolStripMenuItem;
        private ToolStripButton _btImportEDS;
        private OpenFileDialog _openFileDialog;

		#region constructor
        /// <summary>
        /// UpdateButtons runs before any model exists; with nothing selected and CanDelete false,
        /// it disables the sub-object, delete and clone commands and leaves only Add Object in the
        /// context menu.
        /// </summary>
        public ODView()
        {
            InitializeComponent();
            UpdateButtons();

            toolStrip1.Renderer = new ProfessionalToolStripRenderer();
            // Disposal of this control also disposes the add-object form, which is a separate
            // top-level window.
            Disposed += new EventHandler(ODView_Disposed);
        }

        /// <summary>
        /// Runs only if the add form was created and is still alive, then drops the reference so it
        /// is not reused.
        /// </summary>
        private void ODView_Disposed(object sender, EventArgs e)
        {
            if (_addForm != null && !_addForm.IsDisposed)
            {
                _addForm.Dispose();
                _addForm.VisibleChanged -= new EventHandler(_addForm_VisibleChanged);
                _addForm = null;
            }
        }
		#endregion

		#region implement ICommands

        /// <summary>
        /// Forwards to the model, so it needs SlaveParameter to have been set first; each call must
        /// be matched by EndUpdate.
        /// </summary>
        public void BeginUpdate()
        {
            _model.BeginUpdate();
        }

        public void EndUpdate()
        {
            _model.EndUpdate();
        }

        /// <summary>
        /// Setting the flag locks the tree, the grid, the whole toolbar and the context menu
        /// together; CanDelete and DeleteSelectedItems also read it.
        /// </summary>
        public bool ReadOnly
        {
            get
            {
                return _bReadonly;
            }
            set
            {
                _bReadonly = value;
                _parametersTree.ReadOnly = value;
                _propGrid.ReadOnly = value;
                toolStrip1.Enabled = !value;
                _contextMenuStrip.Enabled = !value;
            }
        }

        // SlaveController initializes SlaveParameter.OD with an CANObjectDictionary, e.g. EDS is selected
        // An existing instance of ODView is used for reloading SlaveParameter.
        /// <summary>
        /// Property for changing the SlaveParameter.
        /// </summary>
        public CANSlaveParameter SlaveParameter
        {
            get
            {
                return _SlaveParameter;
            }
            set
            {
                // The parameter is stored before OD is assigned because the OD setter reads
                // _SlaveParameter.Editor to build the model; a null value is dereferenced on the
                // next line.
                _SlaveParameter = value;
                OD = _SlaveParameter.OD;
            }
        }

        /// <summary>
        /// Only SlaveParameter assigns this, so the model, the tree and the change subscription
        /// always follow the slave's dictionary.
        /// </summary>
        public CANObjectDictionary OD
        {
            get
            {
                return _OD;
            }
            private set
            {
                // Unsubscribes only when the dictionary really changes, so assigning the same
                // instance again keeps exactly one subscription and the existing model.
                if (_OD != null && _OD != value)
                {
                    _OD.ODObjectChanged -= new ODObjectChangedHandler(OnODObjectChanged);
                }
                if (value != null)
                {
                    if (_OD != value)
                    {
                        // A new model is built from the editor's connector, the tree, the new
                        // dictionary and the editor's variable-mapping option, then installed as
                        // the tree's model.
                        _model = new ODModel(_SlaveParameter.Editor.ConnectorEditorFrame.GetConnector(_SlaveParameter.Editor.ConnectorId, false), _parametersTree, value, null, true, true, _SlaveParameter.Editor.ConfigOptions.SupportVariableMapping);
                        _model.ShowChildren = true;
                        _parametersTree.Model = _model;
                        // Column widths are kept adjusted while the model is swapped. The first
                        // column then gains half its width, so 200 px becomes 200 + (int)(200 *
                        // 0.5) = 300 px.
                        _parametersTree.KeepColumnWidthsAdjusted = true;
                        _parametersTree.Columns[0].Width += (int)(_parametersTree.Columns[0].Width * 0.5);
                        _OD = value;
                        _OD.ODObjectChanged += new ODObjectChangedHandler(OnODObjectChanged);
                        _parametersTree.KeepColumnWidthsAdjusted = false;
                    }
                }
                else
                {
                    // A null dictionary is stored without touching the model or the tree.
                    _OD = value;
                }
            }
        }

        /// <summary>
        /// A visible add form gets the new database at once; a hidden one receives it when it is
        /// shown again in _btAddObject_Click.
        /// </summary>
        public CODB_Database Database
        {
            get
            {
                return _database;
            }
            set
            {
                _database = value;
                if (_addForm != null && _addForm.Visible)
                {
                    _addForm.Database = _database;
                }
            }
        }

        /// <summary>
        /// Adds the given objects to _OD in a single update bracket and then selects them in the
        /// tree. A simple object at index 0x1008 gets the slave's product name as its default value
        /// before it is added.
        /// </summary>
        public void AddObjects(List<IODObject> lObjects)
        {
            try
            {
                _model.BeginUpdate();

                foreach (IODObject odObject in lObjects)
                {
                    if ( odObject.Index == 0x1008u
                        && odObject is ISimpleObject )
                    {
                        (odObject as ISimpleObject).DefaultValue = _SlaveParameter.stProductName;
                    }

                    _OD.AddObject(odObject);
                }
                SelectObjects(lObjects);
            }
            finally
            {
                _model.EndUpdate();
            }
        }

        /// <summary>
        /// Rebuilds the property grid through the selection handler whenever the dictionary reports
        /// a change. This is skipped while hidden, because showing the view runs the same handler.
        /// </summary>
        private void OnODObjectChanged(object sender, ODObjectEventArgs e)
        {
            if (_bIsVisible)
            {
                _parametersTree_SelectionChanged(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Passed to the EDS checker when the dictionary is checked.
        /// </summary>
        public System.Guid DeviceGuid
        {
            get;
            set;
        }

        /// <summary>
        /// Clears the tree selection, focuses the tree, then selects the view node of each object.
        /// Only the first node found is scrolled into view. Objects with no view node are skipped,
        /// so an empty or unknown list just leaves nothing selected.
        /// </summary>
        public void SelectObjects(List<IODObject> lObjects)
        { 
            bool bFirstTime = false;
            _model.BeginUpdate();

            _model.View.DeselectAll();
            
            try {
                _parametersTree.Focus();
            
                foreach (IODObject odObject in lObjects)
                {
                    ODNode odNode = _model.GetModelNode(odObject);
                    TreeTableViewNode node = _parametersTree.GetViewNode(odNode);

                    if (node != null)
                    {
                        if (bFirstTime == false)
                        {
                            node.EnsureVisible();
                            bFirstTime = true;
                        }
                        node.Selected = true;
                    }
                }                
            } finally {
                _model.EndUpdate();
            }
        }

        /// <summary>
        /// Looks up the object by index and sub-index and selects it; if nothing is found at that
        /// address, the selection is left as it is.
        /// </summary>
        public void SelectObject(int iIndex, int iSubIndex)
        {
            IODObject odObject = _OD.GetObject((uint)iIndex, iSubIndex);

            if (odObject != null)
            {
                SelectObjects(new List<IODObject>() { odObject });
            }
        }

        /// <summary>
        /// Exports the current dictionary to check.eds in a fresh temporary folder named by a new
        /// GUID, runs the EDS checker on it with an abortable progress callback, shows the errors
        /// and deletes the folder. Earlier messages of the EDS category are cleared first, so only
        /// this run's results remain. If the engine does not return an IProgressCallback2, no check
        /// runs.
        /// </summary>
        private void _btCheckOD_Click(object sender, EventArgs e)
        {
            EDSChecker checker = new EDSChecker();
            APEnvironment.MessageStorage.ClearMessages(EDSErrorCategory.Instance);
            IProgressCallback2 progress = APEnvironment.Engine.StartLengthyOperation() as IProgressCallback2;
            if (progress != null)
            {
                progress.Abortable = true;
                try
                {
                    string sTemp = APEnvironment.Engine.TemporaryFileService.GetTempFolder(Guid.NewGuid().ToString());
                    string sEDSFilePath = Path.Combine(sTemp, "check.eds");

                    _OD.Export(sEDSFilePath, "Sample Device Maker", "CANopenSlave", _SlaveParameter.IsSafety);
                    checker.CheckEDS(sEDSFilePath, DeviceGuid, progress);
                    checker.ShowErrors();
                    Directory.Delete(sTemp, true);
                }
                catch { }
                finally
                {
                    progress.Finish();
                }
            }
            // Focus returns to the toolbar after the progress operation ends.
            toolStrip1.Select();
        }

        /// <summary>
        /// Collects the item data of every selected node that maps to an ODNode and lets the
        /// factory build one property view over all of them, so a multi-selection edits the objects
        /// together. The grid is set only when the factory returns a view and the grid's handle
        /// exists. With no selection the grid is cleared. Buttons are refreshed in every case.
        /// </summary>
        private void _parametersTree_SelectionChanged(object sender, EventArgs e)
        {
            if (_parametersTree.SelectedNodes.Count > 0)
            {
                List<IODObject> lSelectedObjects = new List<IODObject>();

                foreach (TreeTableViewNode item in _parametersTree.SelectedNodes)
                {
                    ODNode modelNode = _parametersTree.GetModelNode(item) as ODNode;

                    if (modelNode != null)
                    {
                        lSelectedObjects.Add(modelNode.ItemData);
                    }
                }

                IODObjectPropertyViewAdaptor odObjectPropView = ObjectPropertyViewAdaptorFactory.CreateObjectPropertyViewAdaptor(this, lSelectedObjects);

                if (odObjectPropView != null && _propGrid.IsHandleCreated)
                {
                    _propGrid.SelectedObject = odObjectPropView.Properties;
                }
            }
            else
            {
                _propGrid.SelectedObject = null;
            }
            UpdateButtons();
        }

        /// <summary>
        /// Handles only edits made through a CustomPropertyDescriptor with a Property, and only
        /// while tree nodes are selected; the property key is read as an ObjectPropertyKeys value.
        /// The change is applied to each selected node in turn. For a sub-index edit, the parent's
        /// sub-index 0 is refreshed to the new highest sub-index.
        /// </summary>
        private void _propGrid_PropertyValueChanged(object s, PropertyValueChangedEventArgs e)
        {
            try
            {
                if (e == null || !(e.ChangedItem.PropertyDescriptor is CustomPropertyDescriptor) || (e.ChangedItem.PropertyDescriptor as CustomPropertyDescriptor).Property == null || _parametersTree.SelectedNodes.Count == 0)
                {
                    return;
                }
                ObjectPropertyKeys eChangedProperty = (ObjectPropertyKeys)(e.ChangedItem.PropertyDescriptor as CustomPropertyDescriptor).Property.Key;

                foreach (TreeTableViewNode item in _parametersTree.SelectedNodes)
                {
                    ODNode modelNode = _parametersTree.GetModelNode(item) as ODNode;

                    if (modelNode != null)
                    {
                        OnPropertyChanged(e, eChangedProperty, modelNode);

                        if (eChangedProperty == ObjectPropertyKeys.SUBINDEX_KEY)
                        {
                            UpdateSub0((modelNode.ItemData as ISimpleObject)?.ParentObject);
                        }
                    }
                }
                // Scrolls the first selected node back into view after edits that may have added
                // or removed rows.
                _parametersTree.SelectedNodes[0].EnsureVisible();
            }
            catch { }  
        }

        /// <summary>
        /// Dispatches on the changed key. A sub-index-count change adds or removes sub-objects
        /// inside its own update bracket; other keys are not handled here.
        /// </summary>
        private void OnPropertyChanged(PropertyValueChangedEventArgs e, ObjectPropertyKeys eChangedProperty, ODNode modelnode)
        {
            switch (eChangedProperty)
            {
                case ObjectPropertyKeys.SUBINDEX_COUNT_KEY:
                    try
                    {
                        _model.BeginUpdate();
                        OnSubindexCountPropertyChanged(e, modelnode);
                    }
                    finally
                    {
                        _model.EndUpdate();
                    }
                    break;

                case ObjectPropertyKeys.SUBINDEX_KEY:
                    UpdateSub0((modelnode.ItemData as ISimpleObject)?.ParentObject);
                    break;
            }
        }

        /// <summary>
        /// Compares the count entered in the grid with the node's current child count. Example: 5
        /// children and a new count of 3 removes two children; a new count of 7 on a structured
        /// object fills in two more. Sub-index 0 is then refreshed.
        /// </summary>
        private void OnSubindexCountPropertyChanged(PropertyValueChangedEventArgs e, ODNode modelnode)
        {
            byte byNewSubCount = (byte)e.ChangedItem.Value;
            IStructuredObject structuredObject = modelnode.ItemData as IStructuredObject;

            if (modelnode.ChildCount > byNewSubCount)
            {
                RemoveSubObjects(modelnode, byNewSubCount);
            }
            else if (modelnode.ChildCount < byNewSubCount && structuredObject != null)
            {
                this.FillGaps(byNewSubCount, structuredObject);
            }
            UpdateSub0(structuredObject);
        }

        /// <summary>
        /// iDiff is the target count minus the current list size, and new sub-indices continue
        /// after the highest existing one. Example: 3 sub-objects with highest 2 and target 5 gives
        /// iDiff 2, creating sub-indices 3 and 4. Above 0xFE the loop takes free sub-indices from
        /// the list's Gaps instead, fetched once and consumed from the front, and stops adding once
        /// no gaps are left.
        /// </summary>
        private void FillGaps(byte byNewSubCount, IStructuredObject obj)
        {
            int iDiff = byNewSubCount - obj.SubObjectList.Count;
            int iMaxSubIndex = obj.SubObjectList.HighestSubIndex;
            LList<uint> gaps = null;

            // With highest 0xFD and iDiff 3, the loop visits 0xFE, 0xFF and 0x100: 0xFE is created
            // directly, and the other two come from gaps.
            for (int iNewSubIndex = iMaxSubIndex + 1; iNewSubIndex < (iMaxSubIndex + 1 + iDiff); iNewSubIndex++)
            {
                // problem: fill objects with subindex at index 255
                if (iNewSubIndex > 0xFE) // max of subindex is 0xFF, but 0xFF is not assignable, since it is used from the stack for special things
                {
                    if (gaps == null)
                        gaps = obj.SubObjectList.Gaps;

                    if (gaps.Count > 0)
                    {
                        _OD.AddObject(_OD.CreateObject(obj.Index, (int)gaps[0], _database, ObjectOwner.User));
                        gaps.RemoveAt(0);
                    }
                }
                else
                    _OD.AddObject(_OD.CreateObject(obj.Index, iNewSubIndex, _database, ObjectOwner.User));
            }
        }

        /// <summary>
        /// Removes children by tree position, from the last one down to position byNewSubCount,
        /// using each child's own sub-index. Going backwards keeps the lower positions stable while
        /// removing. Example: 5 children and count 3 removes positions 4 and 3.
        /// </summary>
        private void RemoveSubObjects(ODNode modelnode, byte byNewSubCount)
        {
            for (int i = modelnode.ChildCount - 1; i >= byNewSubCount; i--)
            {
                _OD.RemoveObject(modelnode.ItemData.Index, ((ODNode)modelnode.GetChild(i)).ItemData.SubIndex);
            }
        }

        /// <summary>
        /// Add Sub-Object is enabled only for a single selected node whose structured object
        /// (itself, or its parent for a sub-object) has fewer than 255 sub-objects. Clone is
        /// enabled for any single selected ODNode, and Delete follows CanDelete. With exactly one
        /// ODNode selected, the context menu shows the sub-object, clone and delete items and hides
        /// Add Object; with none or several, it shows only Add Object.
        /// </summary>
        private void UpdateButtons()
        {
            bool bAddSubObject = false;
            bool bObjectDeletion = this.CanDelete;
            bool bClone = false;

            bool bEntryIsStructuredObject = false;
            bool bEntryIsFirstSubindex = false;
            bool bEntryIsVariable = false;

            if (_parametersTree.SelectedNodes.Count == 1)
            {
                ODNode modelnode = _parametersTree.GetModelNode(_parametersTree.SelectedNodes[0]) as ODNode;
                if (modelnode != null)
                {
                    IStructuredObject structuredObject = null;

                    if (modelnode.ItemData is IStructuredObject)
                    {
                        structuredObject = modelnode.ItemData as IStructuredObject;
                        bEntryIsStructuredObject = true;
                    }
                    else if (modelnode.Parent != null)
                    {
                        // Set for any node that has a parent, that is, a sub-object; the parent's
                        // structured object decides whether more sub-objects can be added.
                        structuredObject = (modelnode.Parent as ODNode)?.ItemData as IStructuredObject;
                        bEntryIsFirstSubindex = true;
                    }
                    else
                    {
                        bEntryIsVariable = true;
                    }

                    if (structuredObject != null
                        && structuredObject.SubObjectList.Count < 255)
                    {
                        bAddSubObject = true;
                    }

                    bClone = true;
                }
            }

            _btAddSubObject.Enabled = bAddSubObject;
			_btAddSubObjectToolStripMenuItem.Enabled = bAddSubObject;

            _btDelete.Enabled = bObjectDeletion;
			_btDeleteToolStripMenuItem.Enabled = bObjectDeletion;

            _btClone.Enabled = bClone;
			_btCloneToolStripMenuItem.Enabled = bClone;

            if (bEntryIsFirstSubindex || bEntryIsVariable || bEntryIsStructuredObject)
            {
                _btAddObjectToolStripMenuItem.Visible = false;

                _btAddSubObjectToolStripMenuItem.Visible = true;
                _btCloneToolStripMenuItem.Visible = true;
                _btDeleteToolStripMenuItem.Visible = true;
            }
            else
            {
                _btAddObjectToolStripMenuItem.Visible = true;

                _btAddSubObjectToolStripMenuItem.Visible = false;
                _btCloneToolStripMenuItem.Visible = false;
                _btDeleteToolStripMenuItem.Visible = false;
            }
        }

        /// <summary>
        /// Asks for confirmation (default Yes), then collects the selected objects. If
        /// CheckPermission refuses any of them, the list is emptied and nothing is deleted. Objects
        /// the database marks as MANDATORY are noted separately, so each gets a further
        /// confirmation before removal. The whole run sits in one model update bracket.
        /// </summary>
        private void DeleteSelectedObjects()
        {
            if (APEnvironment.Engine.MessageService.Prompt(Strings.ReallyDeleteQuestion, PromptChoice.YesNo, PromptResult.Yes) == PromptResult.No)
            {
                return;
            }

            try
            {
                _model.BeginUpdate();

                List<IODObject> lSelected = new List<IODObject>();
                List<IODObject> lMandatorySelected = new List<IODObject>();

                foreach (TreeTableViewNode item in _parametersTree.SelectedNodes)
                {
                    ODNode modelnode = _parametersTree.GetModelNode(item) as ODNode;
                    if (modelnode != null)
                    {
                        lSelected.Add(modelnode.ItemData);

                        // CheckPermission can release SDO, IO or safe IO ranges as soon as the
                        // user agrees, before anything is deleted.
                        if (!this.CheckPermission(modelnode.ItemData))
                        {
                            lSelected.Clear();
                            break;
                        }

                        if (_database != null)
                        {
                            CODBEntry dbRow = _database.GetDatabaseEntry(modelnode.ItemData.Index, modelnode.ItemData.SubIndex);

                            if (dbRow != null &&
                                dbRow.eObjectKind == ObjectKind.MANDATORY)
                            {
                                if (item.Parent == null || !item.Parent.Selected) // Takes mandatory objects except subindices
                                {
                                    lMandatorySelected.Add(modelnode.ItemData);
                                }
                            }
                        }
                    }
                }

                // One conflict dialog is reused for all mandatory prompts. The count passed is the
                // number of mandatory objects still pending, and it shrinks as each one is
                // confirmed.
                using (FormConflictedObject formConflictedObject = new FormConflictedObject())
                {
                    List<uint> lTreatedObjectsIndex = new List<uint>();
                    foreach (IODObject objDel in lSelected)
                    {
                        // Skips objects that are no longer in a dictionary, such as sub-objects of
                        // a whole object already removed earlier in this loop.
                        if (objDel.OD != null)
                        {
                            if (!lTreatedObjectsIndex.Contains(objDel.Index))
                            {
                                if (lMandatorySelected.Contains(objDel))
                                {
                                    // Delete mandatory item
                                    if (formConflictedObject.ShowConflictedObjectDialog(Conflicts.MANDATORY_OBJECT, objDel, (uint)lMandatorySelected.Count, this) != DialogResult.Yes)
                                    {
                                        // Declining a whole mandatory object records its index, so
                                        // its selected sub-objects are skipped as well.
                                        if (objDel.SubIndex == -1)
                                        {
                                            // If a mandatory is selected and 'NO' then put the index to not treat the childs of the mandatory
                                            lTreatedObjectsIndex.Add(objDel.Index);
                                        }
                                        continue;
                                    }
                                    else
                                    {
                                        lMandatorySelected.Remove(objDel);
                                    }
                                }


                                // A sub-index of -1 marks a whole object, which is removed from
                                // _OD by index. A sub-object is removed from its parent's list
                                // instead, and the parent's sub-index 0 is refreshed.
                                if (objDel.SubIndex == -1)
                                {
                                    _OD.RemoveObject(objDel.Index);
                                }
                                else
                                {
                                    IStructuredObject parent = (objDel as ISimpleObject)?.ParentObject;
                                    if (parent != null)
                                    {
                                        parent.SubObjectList.RemoveSubObject((uint)objDel.SubIndex);
                                        UpdateSub0(parent);
                                    }
                                }
                            }
                        }
                    }
                }
            }
            finally
            {
                _model.EndUpdate();
            }
        }

        /// <summary>
        /// Creates the add form on first use and hooks its visibility to the button refresh. A
        /// hidden form is shown modeless, centred, with the current database; an open form is only
        /// focused.
        /// </summary>
        private void _btAddObject_Click(object sender, EventArgs e)
        {
            if (_addForm == null)
            {
                _addForm = new FormAddODObject(this);
                _addForm.VisibleChanged += new EventHandler(_addForm_VisibleChanged);

            }
            if (_addForm.Visible == false)
            {
                _addForm.StartPosition = FormStartPosition.CenterParent;
                _addForm.Database = this.Database;
                _addForm.Show(this);
            }
            else
            {
                _addForm.Focus();
            }
        }

        private void _addForm_VisibleChanged(object sender, EventArgs e)
        {
            this.UpdateButtons();
        }

        /// <summary>
        /// For a top-level node, the node itself is the parent and the start sub-index stays 0. For
        /// a sub-object, its parent is used and its own sub-index is passed as the start. Confirmed
        /// new sub-objects are added in one update bracket, sub-index 0 is refreshed, and the new
        /// entries are selected.
        /// </summary>
        private void _btAddSubObject_Click(object sender, EventArgs e)
        {
            uint subIndex = 0;
            IStructuredObject structuredObject = null;
            ODNode modelNode = _parametersTree.GetModelNode(_parametersTree.SelectedNodes[0]) as ODNode;
            ODNode parent;

            if (modelNode?.Parent == null)
            {
                parent = modelNode;
            }
            else
            {
                subIndex = (uint)modelNode.ItemData.SubIndex;
                parent = modelNode.Parent as ODNode;
            }

            if (parent != null)
            {
                structuredObject = parent.ItemData as IStructuredObject;
            }
            if (CheckPermission(structuredObject))
            {
                using (FormAddSubObject formAddSubObject = new FormAddSubObject(structuredObject, _OD, subIndex))
                {
                    formAddSubObject.StartPosition = FormStartPosition.CenterParent;
                    formAddSubObject.Database = this._database;
                    if (formAddSubObject.ShowDialog(this) == DialogResult.OK)
                    {
                        LList<ISimpleObject> lSubs = formAddSubObject.NewObjects;
                        try
                        {
                            _model.BeginUpdate();
                            foreach (ISimpleObject newObject in lSubs)
                            {
                                _OD.AddObject(newObject);
                            }
                            UpdateSub0(structuredObject);
                            SelectObjects(lSubs.ToList<IODObject>());
                        }
                        finally
                        {
                            _model.EndUpdate();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Unless the database marks sub-index 0's default value as OPTIONAL, sets the default of
        /// an UNSIGNED8 sub-index 0 to the hex of the highest sub-index, without padding. Example:
        /// highest 10 gives "0xA" and highest 17 gives "0x11". If sub-index 0 is missing or has
        /// another type, nothing changes.
        /// </summary>
        private void UpdateSub0(IStructuredObject obj)
        {
            bool bGenerateSub0 = true;

            // check, if object 0 is optional
            if (_database != null)
            {
                CODBEntry dbEntry = _database.GetDatabaseEntry(obj.Index, 0);
                if (dbEntry != null &&
                    dbEntry.eDefaultValueAttribute == ValueAttribute.OPTIONAL)
                    bGenerateSub0 = false;
            }

            if (bGenerateSub0)
            {
                ISimpleObject object0 = _OD.GetObject(obj.Index, 0) as ISimpleObject;
                if (object0 != null
                    && object0.DataType == DataTypes.UNSIGNED8)
                {
                    object0.DefaultValue = "0x" + obj.SubObjectList.HighestSubIndex.ToString("X");
                }
            }
        }

        private void _btDelete_Click(object sender, EventArgs e)
        {
            DeleteSelectedObjects();
        }

		#region implement ICommands

        /// <summary>
        /// True only when editing is allowed and at least one tree node is selected.
        /// </summary>
        public bool CanDelete
        {
            get { return !_bReadonly && _parametersTree.SelectedNodes.Count > 0; }
        }

        public bool CanSelectAll
        {
            get { return true; }
        }

        /// <summary>
        /// Expands the tree, then selects every top-level node and its direct children; deeper
        /// levels are not selected. All of this happens in one update bracket.
        /// </summary>
        public void SelectAll()
        {
            try
            {
                _model.BeginUpdate();
                _parametersTree.ExpandAll();

                for (int i = 0; i < _parametersTree.Nodes.Count; i++)
                {
                    TreeTableViewNode node = _parametersTree.Nodes[i];
                    node.Selected = true;

                    for (int j = 0; j < node.Nodes.Count; j++)
                        node.Nodes[j].Selected = true;
                }
            }
            finally
            {
                _model.EndUpdate();
            }
        }

        /// <summary>
        /// Same path as the delete button, including the confirmation prompt, but does nothing in
        /// read-only mode.
        /// </summary>
        public void DeleteSelectedItems()
        {
            if (_bReadonly)
            {
                return;
            }
            this.DeleteSelectedObjects();
        }
		#endregion
		#endregion


        /// <summary>
        /// The context-menu items forward to the toolbar handlers, so both paths behave the same.
        /// </summary>
        private void addObjectToolStripMenuItem_Click(object sender, EventArgs e)
        {
            _btAddObject_Click(sender, e);
        }

        private void addSubObjectToolStripMenuItem_Click(object sender, EventArgs e)
        {
            _btAddSubObject_Click(sender, e);
        }

        private void deleteToolStripMenuItem_Click(object sender, EventArgs e)
        {
            _btDelete_Click(sender, e);
        }

        private void cloneToolStripMenuItem_Click(object sender, EventArgs e)
        {
            _btClone_Click(sender, e);
        }

        /// <summary>
        /// Refreshes enablement and item visibility for the current selection each time the menu
        /// opens.
        /// </summary>
        private void _contextMenuStrip_Opening(object sender, System.ComponentModel.CancelEventArgs e)
        {
            UpdateButtons();
        }

        /// <summary>
        /// A selected sub-object (sub-index 0 or more) is cloned over a sub-index range that starts
        /// one past it, capped at 254. Example: sub-index 5 starts at 6, and 254 stays at 254. A
        /// whole object is cloned over an index range starting at its index plus one, capped at
        /// 0xFFFF. Example: 0x2000 starts at 0x2001.
        /// </summary>
        private void _btClone_Click(object sender, EventArgs e)
        {
            try
            {
                IODObject selectedObject = (_parametersTree.GetModelNode(_parametersTree.SelectedNodes[0]) as ODNode)?.ItemData;

                // clone sub objects
                if (selectedObject != null
                    && selectedObject.SubIndex >= 0)
                {
                    using (FormCloneSubObject form = new FormCloneSubObject())
                    {
                        form.StartSubIndex = Math.Min((selectedObject.SubIndex + 1), 254);
                        if (form.ShowDialog(this) == DialogResult.OK)
                        {
                            int iStartSubIndex = form.StartSubIndex;
                            int iEndSubIndex = form.EndSubIndex;
                            CloneSubObject(selectedObject, iStartSubIndex, iEndSubIndex);
                        }
                    }
                }
                else // clone object
                {
                    using (FormCloneObject form = new FormCloneObject())
                    {
                        if (selectedObject != null)
                        {
                            form.StartIndex = Math.Min(selectedObject.Index + 1, 0xFFFF);
                            if (form.ShowDialog(this) == DialogResult.OK)
                            {
                                uint uiStartIndex = form.StartIndex;
                                uint uiEndIndex = form.EndIndex;
                                CloneObject(selectedObject, uiStartIndex, uiEndIndex);
                            }
                        }
                    }
                }
            }
            catch { }
        }

        /// <summary>
        /// The template is taken with Clone before anything is removed, and each new sub-object is
        /// a further Clone of it. Permission is checked on the parent structured object.
        /// </summary>
        private void CloneSubObject(IODObject obj, int iStartSubIndex, int iEndSubIndex)
        {
            IODObject oldObject = (obj.Clone() as IODObject);

            IStructuredObject structuredObject = _OD.GetObject(obj.Index) as IStructuredObject;
            if (!CheckPermission(structuredObject))
            {
                return;
            }

            // get all sub objects, which should be cloned, to decide if there are conflicted subindex
            SortedList<int, IODObject> slSubObjects = new SortedList<int, IODObject>();
            // Collects the existing sub-objects in the range first, so each conflict can be asked
            // about along with how many remain.
            for (int i = iStartSubIndex; i <= iEndSubIndex;i++)
            {
                if (oldObject != null)
                {
                    IODObject o = _OD.GetObject(oldObject.Index, i);
                    if (o != null)
                        slSubObjects.Add(i, o);
                }
            }

            try
            {
                _model.BeginUpdate();

                // delete conflicted objects
                using (FormConflictedObject formConflictedObject = new FormConflictedObject())
                {
                    // Example: range 3..5 with an existing sub-index 4 adds 3 and 5 directly and
                    // asks about 4 with a count of 1. On Yes the old one is replaced; on No it is
                    // kept and no copy is made there. Each copy gets User ownership and PDO
                    // mapping turned off.
                    for (int iSubIndex = iStartSubIndex; iSubIndex <= iEndSubIndex; iSubIndex++)
                    {
                        bool bSubObjectIsToClone =  true;
                        if (slSubObjects.ContainsKey(iSubIndex))
                        {
                            IODObject existingObject = slSubObjects[iSubIndex];
                            bSubObjectIsToClone = formConflictedObject.ShowConflictedObjectDialog(Conflicts.DUPLICATE_OBJECT, existingObject, (uint)slSubObjects.Count, this) == DialogResult.Yes;
                            if (bSubObjectIsToClone)
                            {
                                _OD.RemoveObject(existingObject.Index, existingObject.SubIndex);
                            }
                            slSubObjects.Remove(iSubIndex);
                        }
                        if (bSubObjectIsToClone && oldObject != null)
                        {
                            IODObject newObject = oldObject.Clone() as IODObject;
                            if (newObject != null)
                            {
                                newObject.SubIndex = iSubIndex;
                                newObject.Owner = ObjectOwner.User;
                                (newObject as ISimpleObject).PDOMapping = false;
                                _OD.AddObject(newObject);
                            }
                        }
                    }
                }

                UpdateSub0(structuredObject);
            }
            finally
            {
                _model.EndUpdate();
            }
        }

        /// <summary>
        /// Works like CloneSubObject over whole indices. A conflicting object is replaced only if
        /// the user agrees and CheckPermission accepts it. Each copy gets the new index, User
        /// ownership and PDO mapping turned off on all its sub-objects.
        /// </summary>
        private void CloneObject(IODObject obj, uint uiStartIndex, uint uiEndIndex)
        {
            IODObject oldObject = obj.Clone() as IODObject;

            // get all objects, which should be cloned, to decide if there are conflicted indices
            SortedList<uint, IODObject> slObjects = new SortedList<uint, IODObject>();
            for (uint i = uiStartIndex; i <= uiEndIndex; i++)
            {
                IODObject o = _OD.GetObject(i);
                if (o != null)
                    slObjects.Add(i, o);
            }

            try
            {
                _model.BeginUpdate();

                // delete conflicted objects
                using (FormConflictedObject formConflictedObject = new FormConflictedObject())
                {
                    for (uint i = uiStartIndex; i <= uiEndIndex; i++)
                    {
                        bool bObjectIsToClone = true;
                        if (slObjects.ContainsKey(i))
                        {
                            IODObject existingObject = slObjects[i];
                            bObjectIsToClone = formConflictedObject.ShowConflictedObjectDialog(Conflicts.DUPLICATE_OBJECT, existingObject, (uint)slObjects.Count, this) == DialogResult.Yes;
                            if (bObjectIsToClone)
                            {
                                bObjectIsToClone = CheckPermission(existingObject);
                            }
                            if (bObjectIsToClone)
                            {
                                _OD.RemoveObject(existingObject.Index);
                            }
                            slObjects.Remove(i);
                        }
                        if (bObjectIsToClone && oldObject != null)
                        {
                            IODObject newObject = oldObject.Clone() as IODObject;
                            if (newObject != null)
                            {
                                newObject.Index = i;
                                newObject.Owner = ObjectOwner.User;
                                if (newObject is IStructuredObject)
                                {
                                    foreach (ISimpleObject item in (newObject as IStructuredObject).SubObjectList)
                                    {
                                        item.PDOMapping = false;
                                    }
                                }

                                _OD.AddObject(newObject);
                            }
                        }
                    }
                }
            }
            finally
            {
                _model.EndUpdate();
            }
        }

        /// <summary>
        /// Objects owned by an SDO range, an IO range or a safe IO range need a confirmation. On
        /// Yes, every range of that kind is released and the method returns true, whatever the
        /// release call returns; on No it returns false. Objects with any other owner pass at once.
        /// Safe IO objects use the IO-range conflict dialog.
        /// </summary>
        public bool CheckPermission(IODObject obj)
        {
            if (obj.Owner == ObjectOwner.SDORange)
            {
                using (FormConflictedObject formConflictedObject = new FormConflictedObject())
                {
                    if (formConflictedObject.ShowConflictedObjectDialog(Conflicts.SDORANGE_OBJECT, obj, 1, this) == DialogResult.Yes)
                    {
                        DeleteSDORanges();
                        return true;
                    }
                }
            }
            else if (obj.Owner == ObjectOwner.IORange)
            {
                using (FormConflictedObject formConflictedObject = new FormConflictedObject())
                {
                    if (formConflictedObject.ShowConflictedObjectDialog(Conflicts.IORANGE_OBJECT, obj, 1, this) == DialogResult.Yes)
                    {
                        DeleteIoRanges();
                        return true;
                    }
                }
            }
            else if (obj.Owner == ObjectOwner.SafeIORange)
            {
                using (FormConflictedObject formConflictedObject = new FormConflictedObject())
                {
                    if (formConflictedObject.ShowConflictedObjectDialog(Conflicts.IORANGE_OBJECT, obj, 1, this) == DialogResult.Yes)
                    {
                        DeleteSafeIoRanges();
                        return true;
                    }
                }
            }
            else
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Acts only on a safety slave: every SafeIORange-owned object becomes User-owned, and the
        /// safety editor's IO range list is emptied.
        /// </summary>
        private bool DeleteSafeIoRanges()
        {
            if (_SlaveParameter != null && _SlaveParameter.IsSafety)
            {
                foreach (IODObject odobj in _OD)
                {
                    if (odobj.Owner == ObjectOwner.SafeIORange)
                    {
                        odobj.Owner = ObjectOwner.User;
                    }
                }
                _SlaveParameter.Editor.SafetyEditor.SlaveParameter.SafetyIoRangeMgr.IoRanges.Clear();
                return true;
            }
            return false;
        }

        /// <summary>
        /// Every IORange-owned object becomes User-owned, and the slave's IO range list is emptied;
        /// returns false only without a slave parameter.
        /// </summary>
        private bool DeleteIoRanges()
        {
            if (_SlaveParameter != null)
            {
                foreach (IODObject odobj in _OD)
                {
                    if (odobj.Owner == ObjectOwner.IORange)
                    {
                        odobj.Owner = ObjectOwner.User;
                    }
                }
                _SlaveParameter.IoRangeMgr.IoRanges.Clear();
                return true;
            }
            return false;
        }

        /// <summary>
        /// Every SDORange-owned object becomes User-owned, and the slave's SDO range list is
        /// emptied; returns false only without a slave parameter.
        /// </summary>
        private bool DeleteSDORanges()
        {
            if (_SlaveParameter != null)
            {
                foreach (IODObject odobj in _OD)
                {
                    if (odobj.Owner == ObjectOwner.SDORange)
                    {
                        odobj.Owner = ObjectOwner.User;
                    }
                }
                _SlaveParameter.SdoRangeMgr.SDORanges.Clear();
                return true;
            }
            return false;
        }

		#region IVisibleEditor Members

        /// <summary>
        /// Hiding a visible view hides the add form, opens a model update, and stores the expanded
        /// and selected nodes. Showing a hidden view focuses the tree and refreshes the grid. If an
        /// update is still open, it restores the tree state before closing the update. Setting the
        /// current state again changes nothing but the flag.
        /// </summary>
        public bool IsHidden
        {
            get
            {
                return !_bIsVisible;
            }
            set
            {
                if (_bIsVisible && value)
                {
                    if (_addForm != null && _addForm.Visible)
                    {
                        _addForm.Hide();
                    }
                    _model.BeginUpdate();
                    _parametersTree.StoreExpandedNodes();
                    _parametersTree.StoreSelectedNodes();
                }
                else if (!_bIsVisible && !value)
                {
                    _parametersTree.Focus();
                    _parametersTree_SelectionChanged(this, EventArgs.Empty);

                    if (_model.InUpdate)
                    {
                        _parametersTree.RestoreExpandedNodes();
                        _parametersTree.RestoreSelectedNodes();
                        _model.EndUpdate();
                    }
                }
                _bIsVisible = !value;
            }
        }

		#endregion

        /// <summary>
        /// Reads the chosen EDS file into a separate dictionary and asks for confirmation, default
        /// No. If the import skipped objects, it lists them and asks again. On approval it copies
        /// the SRDO direction, removes every existing object, moves each imported object across,
        /// clears the IO, SDO and safety IO ranges, and takes the vendor and product names. Early
        /// returns still run the finally block, so the cursor is reset and EndUpdate balances
        /// BeginUpdate.
        /// </summary>
        private void _btImportEDS_Click(object sender, EventArgs e)
        {
            if (_SlaveParameter.Editor == null)
            {
                return;
            }

            // If CANopenSafetySlaveDeviceEditor is cleared from BeginUpdate() of model while creating, it returns null.
            CANopenSafetySlaveDeviceEditor safetyEditor = _SlaveParameter.Editor.SafetyEditor;

            if (_openFileDialog.ShowDialog(APEnvironment.FrameForm) != DialogResult.OK)
            {
                return;
            }

            try
            {
                this.BeginUpdate();
                Cursor.Current = Cursors.WaitCursor;
                EDSImport edsImport = new EDSImport(_openFileDialog.FileName);
                List<string> lIgnoredObjects;
                CANObjectDictionary od = edsImport.GetObjectDictionary(out lIgnoredObjects);
                Cursor.Current = Cursors.Default;

                if (APEnvironment.Engine.MessageService.Prompt(Strings.WarningImportEDSFile, PromptChoice.YesNo, PromptResult.No) == PromptResult.No)
                {
                    return;
                }

                if (lIgnoredObjects.Count > 0)
                {
                    StringBuilder ignoredObjects = new StringBuilder(Strings.EDSImportObjectSkipped);
                    foreach (string sObject in lIgnoredObjects)
                    {
                        ignoredObjects.Append(sObject + " ");
                    }
                    if (APEnvironment.Engine.MessageService.Prompt(ignoredObjects.ToString(), PromptChoice.YesNo, PromptResult.No) == PromptResult.No)
                    {
                        return;
                    }
                }

                _SlaveParameter.OD.dtSRDODirection = od.dtSRDODirection;

                // Both passes work on ToList copies, so neither dictionary is modified while it is
                // being enumerated; each imported object is removed from the imported dictionary
                // before it is added to the slave's.
                foreach (uint uiIndex in _SlaveParameter.OD.Select(obj => obj.Index).ToList())
                {
                    _SlaveParameter.OD.RemoveObject(uiIndex);
                }
                foreach (IODObject obj in od.Select(obj => obj).ToList())
                {
                    od.RemoveObject(obj.Index);
                    _SlaveParameter.OD.AddObject(obj);
                }

                _SlaveParameter.IoRangeMgr.IoRanges.Clear();
                _SlaveParameter.SdoRangeMgr.SDORanges.Clear();
                if (safetyEditor != null)
                {
                    safetyEditor.SlaveParameter.SafetyIoRangeMgr.IoRanges.Clear();
                }

                _SlaveParameter.stVendorName = edsImport.VendorName;
                _SlaveParameter.stProductName = edsImport.ProductName;
            }
            catch (Exception ex)
            {
                // Any failure while reading or applying the import is reported as an error
                // message; objects already moved before the failure stay moved.
                APEnvironment.Engine.MessageService.Error(ex.Message);
            }
            finally
            {
                Cursor.Current = Cursors.Default;
                this.EndUpdate();
            }
        }

        /// <summary>
        /// The model is disposed together with the designer components, and only when disposing
        /// with a component container present.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
                _model?.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the toolbar and a split container with the tree on one side and the property grid
        /// on the other, attaches the context menu to the tree, and wires every click, selection,
        /// menu-opening and property-change handler; texts and layout come from the resources.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ODView));
            this.toolStrip1 = new ToolStrip();
            this._btAddObject = new ToolStripButton();
            this._btAddSubObject = new ToolStripButton();
            this._btDelete = new ToolStripButton();
            this._btClone = new ToolStripButton();
            this._btImportEDS = new ToolStripButton();
            this._btCheckOD = new ToolStripButton();
            this.splitContainer1 = new SplitContainer();
            this._parametersTree = new TreeTableView();
            this._contextMenuStrip = new ContextMenuStrip(this.components);
            this._btAddObjectToolStripMenuItem = new ToolStripMenuItem();
            this._btAddSubObjectToolStripMenuItem = new ToolStripMenuItem();
            this._btDeleteToolStripMenuItem = new ToolStripMenuItem();
            this._btCloneToolStripMenuItem = new ToolStripMenuItem();
            this._propGrid = new RPropertyGrid();
            this._openFileDialog = new OpenFileDialog();
            this.toolStrip1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).BeginInit();
            this.splitContainer1.Panel1.SuspendLayout();
            this.splitContainer1.Panel2.SuspendLayout();
            this.splitContainer1.SuspendLayout();
            this._contextMenuStrip.SuspendLayout();
            this.SuspendLayout();
            // 
            // toolStrip1
            // 
            this.toolStrip1.GripStyle = ToolStripGripStyle.Hidden;
            this.toolStrip1.Items.AddRange(new ToolStripItem[] {
                this._btAddObject,
                this._btAddSubObject,
                this._btDelete,
                this._btClone,
                this._btImportEDS,
                this._btCheckOD});
            resources.ApplyResources(this.toolStrip1, "toolStrip1");
            this.toolStrip1.Name = "toolStrip1";
            // 
            // _btAddObject
            // 
            this._btAddObject.AutoToolTip = false;
            this._btAddObject.Image = Icons.Add;
            resources.ApplyResources(this._btAddObject, "_btAddObject");
            this._btAddObject.Name = "_btAddObject";
            this._btAddObject.Click += new EventHandler(this._btAddObject_Click);
            // 
            // _btAddSubObject
            // 
            this._btAddSubObject.AutoToolTip = false;
            this._btAddSubObject.ForeColor = SystemColors.ControlText;
            this._btAddSubObject.Image = Icons.Add;
            resources.ApplyResources(this._btAddSubObject, "_btAddSubObject");
            this._btAddSubObject.Name = "_btAddSubObject";
            this._btAddSubObject.Click += new EventHandler(this._btAddSubObject_Click);
            // 
            // _btDelete
            // 
            this._btDelete.AutoToolTip = false;
            this._btDelete.Image = Icons.Delete;
            resources.ApplyResources(this._btDelete, "_btDelete");
            this._btDelete.Name = "_btDelete";
            this._btDelete.Click += new EventHandler(this._btDelete_Click);
            // 
            // _btClone
            // 
            this._btClone.AutoToolTip = false;
            this._btClone.Image = Icons.Clone;
            resources.ApplyResources(this._btClone, "_btClone");
            this._btClone.Name = "_btClone";
            this._btClone.Click += new EventHandler(this._btClone_Click);
            // 
            // _btImportEDS
            // 
            this._btImportEDS.AutoToolTip = false;
            this._btImportEDS.Image = Icons.ImportFile;
            resources.ApplyResources(this._btImportEDS, "_btImportEDS");
            this._btImportEDS.Name = "_btImportEDS";
            this._btImportEDS.Click += new EventHandler(this._btImportEDS_Click);
            // 
            // _btCheckOD
            // 
            this._btCheckOD.AutoToolTip = false;
            resources.ApplyResources(this._btCheckOD, "_btCheckOD");
            this._btCheckOD.Name = "_btCheckOD";
            this._btCheckOD.Click += new EventHandler(this._btCheckOD_Click);
            // 
            // splitContainer1
            // 
            resources.ApplyResources(this.splitContainer1, "splitContainer1");
            this.splitContainer1.Name = "splitContainer1";
            this.splitContainer1.Panel1.Controls.Add(this._parametersTree);
            this.splitContainer1.Panel2.Controls.Add(this._propGrid);
            // 
            // _parametersTree
            // 
            this._parametersTree.AllowColumnReorder = false;
            this._parametersTree.AutoRestoreSelection = true;
            this._parametersTree.BackColor = SystemColors.Window;
            this._parametersTree.BorderStyle = BorderStyle.Fixed3D;
            this._parametersTree.ContextMenuStrip = this._contextMenuStrip;
            resources.ApplyResources(this._parametersTree, "_parametersTree");
            this._parametersTree.DoNotShrinkColumnsAutomatically = true;
            this._parametersTree.ForceFocusOnClick = false;
            this._parametersTree.GridLines = true;
            this._parametersTree.HeaderStyle = ColumnHeaderStyle.Nonclickable;
            this._parametersTree.HideSelection = false;
            this._parametersTree.ImmediateEdit = false;
            this._parametersTree.Indent = 20;
            this._parametersTree.KeepColumnWidthsAdjusted = false;
            this._parametersTree.Model = null;
            this._parametersTree.MultiSelect = true;
            this._parametersTree.Name = "_parametersTree";
            this._parametersTree.NoSearchStrings = false;
            this._parametersTree.OnlyWhenFocused = false;
            this._parametersTree.OpenEditOnDblClk = true;
            this._parametersTree.ReadOnly = false;
            this._parametersTree.Scrollable = true;
            this._parametersTree.ShowLines = true;
            this._parametersTree.ShowPlusMinus = true;
            this._parametersTree.ShowRootLines = true;
            this._parametersTree.ToggleOnDblClk = false;
            this._parametersTree.SelectionChanged += new EventHandler(this._parametersTree_SelectionChanged);
            // 
            // _contextMenuStrip
            // 
            this._contextMenuStrip.Items.AddRange(new ToolStripItem[] {
                this._btAddObjectToolStripMenuItem,
                this._btAddSubObjectToolStripMenuItem,
                this._btDeleteToolStripMenuItem,
                this._btCloneToolStripMenuItem});
            this._contextMenuStrip.Name = "_contextMenuStrip";
            resources.ApplyResources(this._contextMenuStrip, "_contextMenuStrip");
            this._contextMenuStrip.Opening += new System.ComponentModel.CancelEventHandler(this._contextMenuStrip_Opening);
            // 
            // _btAddObjectToolStripMenuItem
            // 
            resources.ApplyResources(this._btAddObjectToolStripMenuItem, "_btAddObjectToolStripMenuItem");
            this._btAddObjectToolStripMenuItem.Name = "_btAddObjectToolStripMenuItem";
            this._btAddObjectToolStripMenuItem.Click += new EventHandler(this.addObjectToolStripMenuItem_Click);
            // 
            // _btAddSubObjectToolStripMenuItem
            // 
            resources.ApplyResources(this._btAddSubObjectToolStripMenuItem, "_btAddSubObjectToolStripMenuItem");
            this._btAddSubObjectToolStripMenuItem.Name = "_btAddSubObjectToolStripMenuItem";
            this._btAddSubObjectToolStripMenuItem.Click += new EventHandler(this.addSubObjectToolStripMenuItem_Click);
            // 
            // _btDeleteToolStripMenuItem
            // 
            resources.ApplyResources(this._btDeleteToolStripMenuItem, "_btDeleteToolStripMenuItem");
            this._btDeleteToolStripMenuItem.Name = "_btDeleteToolStripMenuItem";
            this._btDeleteToolStripMenuItem.Click += new EventHandler(this.deleteToolStripMenuItem_Click);
            // 
            // _btCloneToolStripMenuItem
            // 
            this._btCloneToolStripMenuItem.Image = Icons.Clone;
            this._btCloneToolStripMenuItem.Name = "_btCloneToolStripMenuItem";
            resources.ApplyResources(this._btCloneToolStripMenuItem, "_btCloneToolStripMenuItem");
            this._btCloneToolStripMenuItem.Click += new EventHandler(this.cloneToolStripMenuItem_Click);
            // 
            // _propGrid
            // 
            resources.ApplyResources(this._propGrid, "_propGrid");
            this._propGrid.Name = "_propGrid";
            this._propGrid.ReadOnly = false;
            this._propGrid.PropertyValueChanged += new PropertyValueChangedEventHandler(this._propGrid_PropertyValueChanged);
            // 
            // _openFileDialog
            // 
            resources.ApplyResources(this._openFileDialog, "_openFileDialog");
            // 
            // ODView
            // 
            this.AutoScaleMode = AutoScaleMode.Inherit;
            this.Controls.Add(this.splitContainer1);
            this.Controls.Add(this.toolStrip1);
            resources.ApplyResources(this, "$this");
            this.Name = "ODView";
            this.toolStrip1.ResumeLayout(false);
            this.toolStrip1.PerformLayout();
            this.splitContainer1.Panel1.ResumeLayout(false);
            this.splitContainer1.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).EndInit();
            this.splitContainer1.ResumeLayout(false);
            this._contextMenuStrip.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}

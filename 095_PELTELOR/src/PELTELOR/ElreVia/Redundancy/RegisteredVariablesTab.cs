/*
 * User control that lists program and GVL objects in a tree table with one checkbox per row, used
 * to mark them as non-redundant areas on the redundancy object supplied by the editor frame. The
 * model is built over the view in the constructor and reloaded once the control's handle exists.
 * At that point the control subscribes to the object manager's add, modify and remove events and
 * to the redundancy object's default-area event, and it unsubscribes when the handle is destroyed.
 * A click in a row's checkbox area registers or unregisters areas, and the view's check state is
 * kept as the inverse of registration. The default-area buttons and the select-all box are wired
 * but hidden in the constructor.
 */
using System;
using System.ComponentModel;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using PELTELOR.ElreVia.Controls;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.Redundancy
{
    public class RegisteredVariablesTab : UserControl
    {
        /// <summary>
        /// Source of the redundancy object. Every read-only use in this control passes false to
        /// GetRedundancyObject, and every register or unregister call is preceded by a call that
        /// passes true.
        /// </summary>
        private IRedundancyEditorFrame _editorFrame;
        private RegisteredVariablesTreeTableModel _areasModel;
        private System.ComponentModel.IContainer components;
        private TreeTableView _areasView;
        private CheckBox _selectAllCheckBox;
        private Button _deleteAllButton;
        private Button _addDefaultButton;
        private Button _deleteDefaultButton;

        public RegisteredVariablesTab(IRedundancyEditorFrame editorFrame)
        {
            this.InitializeComponent();

            _editorFrame = editorFrame;
            // The model receives the view as well as the frame, so it must be created after
            // InitializeComponent has built _areasView.
            _areasModel = new RegisteredVariablesTreeTableModel(_editorFrame, _areasView);
            _areasView.Model = _areasModel;
            
            _addDefaultButton.Hide();
            _deleteDefaultButton.Hide();
            _deleteAllButton.Hide();
            _selectAllCheckBox.Hide();
        }

        protected override void OnSizeChanged(EventArgs e)
        {
            base.OnSizeChanged(e);

            for (int i = 0; i < _areasView.Columns.Count; i++)
            {
                // All columns share the width equally after 5 pixels are removed, using integer
                // division. For example, a width of 505 with 2 columns gives 250 each.
                _areasView.Columns[i].Width = (this._areasView.Width - 5) / _areasView.Columns.Count;
            }
        }


        #region eventhandlers
        protected override void OnHandleCreated(EventArgs e)
        {
            base.OnHandleCreated(e);
            // Subscriptions are made per handle and undone in OnHandleDestroyed, so a recreated
            // handle does not leave duplicate handlers. Removal with new delegates works because
            // delegates compare equal by target and method.
            _areasModel.Reload();
            

            // questions to the ObjectManager
            APEnvironment.ObjectMgr.ObjectAdded += new ObjectEventHandler(OnObjectAdded);
            APEnvironment.ObjectMgr.ObjectModified += new ObjectModifiedEventHandler(OnObjectModified);
            APEnvironment.ObjectMgr.ObjectRemoved += new ObjectRemovedEventHandler(OnObjectRemoved);
            // When the frame returns no redundancy object, only the object manager events are
            // hooked.
            IRedundancyObject redObj = _editorFrame.GetRedundancyObject(false);
            if (redObj != null)
            {
                redObj.DefaultNonRedundantAreasChanged += new DefaultNonRedundantAreasChangedEventHandler(OnDefaultNonRedundantAreasChanged);
            }
        }

        protected override void OnHandleDestroyed(EventArgs e)
        {
            // remove questions to the ObjectManager
            APEnvironment.ObjectMgr.ObjectAdded -= new ObjectEventHandler(OnObjectAdded);
            APEnvironment.ObjectMgr.ObjectModified -= new ObjectModifiedEventHandler(OnObjectModified);
            APEnvironment.ObjectMgr.ObjectRemoved -= new ObjectRemovedEventHandler(OnObjectRemoved);
            // Errors raised while reaching the redundancy object during teardown are caught, so
            // base.OnHandleDestroyed still runs.
            try
            {
                IRedundancyObject redObj = _editorFrame.GetRedundancyObject(false);
                if (redObj != null)
                {
                    redObj.DefaultNonRedundantAreasChanged -= new DefaultNonRedundantAreasChangedEventHandler(OnDefaultNonRedundantAreasChanged);
                }
            }
            catch
            {

            }
            base.OnHandleDestroyed(e);
        }
        #region objectManager
        private void OnDefaultNonRedundantAreasChanged(object sender, EventArgs e)
        {
            _areasModel.Reload();
        }

        private void OnObjectAdded(object sender, ObjectEventArgs e)
        {
            //only handle objects of the correct type
            IMetaObject mo = APEnvironment.ObjectMgr.GetObjectToRead(e.ProjectHandle, e.ObjectGuid);

            // Only GVLs, and POUs accepted by IsPLCPRG, are considered. A row is added only if the
            // object's guid appears in one of the four program or GVL lists of the redundancy
            // object.
            if (((mo.Object is PELTELOR.ElreVia.GVLObject.IGVLObject) || ((mo.Object is PELTELOR.ElreVia.POUObject.IPOUObject) && IsPLCPRG(mo.Object))))
            {
                IRedundancyObject redObj = _editorFrame.GetRedundancyObject(false);
                LList<Guid> gList = new LList<Guid>();
                gList.AddRange(redObj.GetLocalPrograms());
                gList.AddRange(redObj.GetGlobalPrograms());
                gList.AddRange(redObj.GetLocalGVLs());
                gList.AddRange(redObj.GetGlobalGVLs());

                if (gList.Contains(e.ObjectGuid))
                {
                    _areasModel.AddItem(e.ProjectHandle, e.ObjectGuid);
                }
            }

        }

        private void OnObjectModified(object sender, ObjectModifiedEventArgs e)
        {
            

            IMetaObject mo = APEnvironment.ObjectMgr.GetObjectToRead(e.ProjectHandle, e.ObjectGuid);

            if (((mo.Object is PELTELOR.ElreVia.GVLObject.IGVLObject) || ((mo.Object is PELTELOR.ElreVia.POUObject.IPOUObject) && IsPLCPRG(mo.Object))))
            {
                // Scans only top-level view nodes. Each node whose model node matches the guid is
                // refreshed by its index in the view.
                foreach (TreeTableViewNode nde in _areasView.Nodes)
                {
                    if ((_areasView.GetModelNode(nde) as RegisteredVariablesTreeTableNode).ObjGuid == e.ObjectGuid)
                    {
                        _areasModel.ModifyItem(_areasView.Nodes.IndexOf(nde));
                    }
                }
            }
        }

        private void OnObjectRemoved(object sender, ObjectRemovedEventArgs e)
        {
            if ((e.MetaObject.Object is PELTELOR.ElreVia.GVLObject.IGVLObject) || 
                ((e.MetaObject.Object is PELTELOR.ElreVia.POUObject.IPOUObject) && IsPLCPRG(e.MetaObject.Object)))
            {
                // Uses the first object in the project whose type is assignable to
                // IRedundancyObject and opens it for modification to drop the removed guid.
                Guid[] gArr = APEnvironment.ObjectMgr.GetAllObjects(e.MetaObject.ProjectHandle);
                IMetaObjectStub mos = null;
                IMetaObject mo = null; 
                foreach (Guid gObj in gArr)
                {
                    mos = APEnvironment.ObjectMgr.GetMetaObjectStub(e.MetaObject.ProjectHandle, gObj);
                    if (typeof(IRedundancyObject).IsAssignableFrom(mos.ObjectType))
                    {
                        mo = APEnvironment.ObjectMgr.GetObjectToModify(mos.ProjectHandle, gObj);
                        break;
                    }
                }
                try
                {
                    if (mo != null)
                    {
                        (mo.Object as IRedundancyObject).UnregisterNonRedundantArea(e.MetaObject.ObjectGuid);
                    }
                }
                finally
                {
                    // The finally block stores the object even if unregistering throws, but only
                    // when it is still open for modification.
                    if ((mo != null) && mo.IsToModify)
                    {
                        APEnvironment.ObjectMgr.SetObject(mo, true);
                    }
                }
                

                // The row is removed from the model even when no redundancy object was found.
                _areasModel.RemoveItem(e.MetaObject.ObjectGuid);
            }
        }

        /// <summary>
        /// Scans the POU's declaration snippet and returns true only when the first operator token
        /// found is Operator.Redundancy. AddressOf is the value left when no operator token occurs,
        /// which yields false, as does a null snippet.
        /// </summary>
        private static bool IsPLCPRG(ElreVia.Core.Objects.IObject obj)
        {
            PELTELOR.ElreVia.POUObject.IPOUObject PLCPrgPOU = obj as PELTELOR.ElreVia.POUObject.IPOUObject;
            if (obj == null)
            {
                return false;
            }
            String st = (PLCPrgPOU.Interface as PELTELOR.ElreVia.Core.LanguageModel.ILanguageModelSnippetProvider).GetDeclarationSnippet();
            if (st != null)
            {
                ElreVia.Core.LanguageModel.IScanner pScanner = APEnvironment.LanguageModelMgr.CreateScanner(st, false, false, false, false);
                ElreVia.Core.LanguageModel.IToken tmpToken;
                ElreVia.Core.LanguageModel.Operator opFound = ElreVia.Core.LanguageModel.Operator.AddressOf;
                while (pScanner.GetNext(out tmpToken) != ElreVia.Core.LanguageModel.TokenType.EndOfStream)
                {
                    if (tmpToken.Type == ElreVia.Core.LanguageModel.TokenType.Operator)
                    {
                        opFound = pScanner.GetOperator(tmpToken);
                        break;
                    }
                }
                return (opFound == ElreVia.Core.LanguageModel.Operator.Redundancy);
            }
            return false;
        }
        # endregion

        #endregion
        internal IRedundancyEditorFrame EditorFrame
        {
            get
            {
                return _editorFrame;
            }
        }

        /// <summary>
        /// initializes the View after construction
        /// </summary>
        internal void Reload()
        {
            _areasModel.Reload();
        }

        #region OnAreasView Events

        /// <summary>
        /// Checked means not registered. Clicking a checked row gives bChecked false and calls
        /// RegisterNonRedundantArea, while clicking an unchecked row unregisters it.
        /// </summary>
        private void OnAreasViewMouseDown(object sender, MouseEventArgs e)
        {          
            // no inputs allowed, when readonly mode is set
            if (_areasView.ReadOnly)
            {
                return;
            }

            TreeTableViewNode nodAt = _areasView.GetNodeAt(e.X, e.Y);
            RegisteredVariablesTreeTableNode node = _areasView.GetModelNode(nodAt) as RegisteredVariablesTreeTableNode;
            if(node != null) 
            {
                IRedundancyObject redObj = _editorFrame.GetRedundancyObject(true);
                Rectangle boundary = nodAt.GetBounds(0, CellBoundsPortion.Content);
                // make checkbox hot
                Rectangle hotArea = new Rectangle(boundary.X, boundary.Y, 20, boundary.Height);
                if(hotArea.Contains(e.X, e.Y)) 
                {
                    bool bChecked = !node.Checked;

                    node.Checked = bChecked;
                    try
                    {
                        _areasView.BeginUpdate();
                        // If the clicked row is part of the selection, every selected row, the
                        // clicked one included, gets the same new state. Otherwise only the
                        // clicked row changes.
                        if (nodAt.Selected)
                        {
                            foreach (TreeTableViewNode iter in _areasView.SelectedNodes)
                            {
                                RegisteredVariablesTreeTableNode var = _areasView.GetModelNode(iter) as RegisteredVariablesTreeTableNode;
                                if (var != null)
                                {
                                    if (!bChecked)
                                    {
                                        redObj.RegisterNonRedundantArea(var.ObjGuid);
                                    }
                                    else
                                    {
                                        redObj.UnregisterNonRedundantArea(var.ObjGuid);
                                    }
                                    _areasModel.SetCheck(var, bChecked);
                                }
                            }
                        }
                        else
                        {
                            if (!bChecked)
                            {
                                redObj.RegisterNonRedundantArea(node.ObjGuid);
                            }
                            else
                            {
                                redObj.UnregisterNonRedundantArea(node.ObjGuid);
                            }
                            _areasModel.SetCheck(node, bChecked);
                        }
                    }
                    finally
                    {
                        // EndUpdate is called in finally so that the view is not left suspended
                        // when a registration call throws.
                        _areasView.EndUpdate();
                    }
                }
            }
        }  
       
        #endregion

        /// <summary>
        /// Applies the same inverse mapping to every top-level row: clearing the box registers each
        /// row, and checking it unregisters each row.
        /// </summary>
        private void OnSelAllCheckedChanged(object sender, EventArgs e)
        {
            ITreeTableNode nde;
            RegisteredVariablesTreeTableNode objNode;
            IRedundancyObject redObj = _editorFrame.GetRedundancyObject(true);
            foreach (TreeTableViewNode nd in _areasView.Nodes)
            {
                nde = _areasView.GetModelNode(nd);
                objNode = nde as RegisteredVariablesTreeTableNode;
                if (!_selectAllCheckBox.Checked)
                {
                    redObj.RegisterNonRedundantArea(objNode.ObjGuid);
                }
                else
                {
                    redObj.UnregisterNonRedundantArea(objNode.ObjGuid);
                }
                _areasModel.SetCheck(nde, _selectAllCheckBox.Checked);
            }
        }

        /// <summary>
        /// Acts only on the first selected row. The row is treated as a GVL when its type is
        /// assignable to IGVLObject and as a POU otherwise. A modifiable redundancy object is
        /// requested only when a default entry with that name and type exists.
        /// </summary>
        private void OnDeleteDefaultButtonClick(object sender, EventArgs e)
        {
            if (_areasView.SelectedNodes.Count > 0)
            {
                TreeTableViewNode nde = _areasView.SelectedNodes[0] ;
                RegisteredVariablesTreeTableNode objNode = _areasView.GetModelNode(nde) as RegisteredVariablesTreeTableNode;
                IRedundancyObject redObj = _editorFrame.GetRedundancyObject(false);
                if (redObj != null)
                {
                    IMetaObjectStub mos = APEnvironment.ObjectMgr.GetMetaObjectStub(objNode.ProjectHandle, objNode.ObjGuid);
                    ObjectType ot;
                    if (typeof(PELTELOR.ElreVia.GVLObject.IGVLObject).IsAssignableFrom(mos.ObjectType))
                    {
                        ot = ObjectType.GVL;
                    }
                    else
                    {
                        ot = ObjectType.POU;
                    }

                    if (redObj.IsDefaultNonRedundantArea(mos.Name, ot))
                    {
                        redObj = _editorFrame.GetRedundancyObject(true);
                        redObj.UnregisterDefaultNonRedundantArea(mos.Name, ot);
                        _areasModel.Reload();
                    }
                }
            }
        }

        /// <summary>
        /// Opens the dialog modally over the main frame. On OK it registers the entered name and
        /// type as a default non-redundant area and reloads the list.
        /// </summary>
        private void OnAddDefaultButtonClick(object sender, EventArgs e)
        {
            Guid g = (_editorFrame.GetRedundancyObject(false) as ElreVia.Core.Objects.IObject).MetaObject.ParentObjectGuid;
            RegisterNonRedundantObjectDialog regDlg = new RegisterNonRedundantObjectDialog();
            regDlg.Text = Properties.Resources.DialogNameRegisterNonRedundantObject;
            if (regDlg.ShowDialog(APEnvironment.FrameForm) == DialogResult.OK)
            {
                _editorFrame.GetRedundancyObject(true).RegisterDefaultNonRedundantArea(regDlg.ObjectName, regDlg.ObjectType);
                _areasModel.Reload();
            }
        }

        private void OnDeleteAllButtonClick(object sender, EventArgs e)
        {
            // Removes every default non-redundant area and then rebuilds the rows from the updated
            // object.
            _editorFrame.GetRedundancyObject(true).UnregisterAllDefaultNonRedundantAreas();
            _areasModel.Reload();
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(RegisteredVariablesTab));
            this._areasView = new PELTELOR.ElreVia.Controls.Controls.TreeTableView();
            this._selectAllCheckBox = new System.Windows.Forms.CheckBox();
            this._deleteAllButton = new System.Windows.Forms.Button();
            this._addDefaultButton = new System.Windows.Forms.Button();
            this._deleteDefaultButton = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // _areasView
            // 
            this._areasView.AllowColumnReorder = false;
            resources.ApplyResources(this._areasView, "_areasView");
            this._areasView.AutoRestoreSelection = false;
            this._areasView.BackColor = System.Drawing.SystemColors.Window;
            this._areasView.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this._areasView.DoNotShrinkColumnsAutomatically = false;
            this._areasView.ForceFocusOnClick = false;
            this._areasView.GridLines = false;
            this._areasView.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
            this._areasView.ImmediateEdit = false;
            this._areasView.Indent = 20;
            this._areasView.KeepColumnWidthsAdjusted = false;
            this._areasView.Model = null;
            this._areasView.MultiSelect = true;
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
            this._areasView.MouseDown += new System.Windows.Forms.MouseEventHandler(this.OnAreasViewMouseDown);
            // 
            // _selectAllCheckBox
            // 
            resources.ApplyResources(this._selectAllCheckBox, "_selectAllCheckBox");
            this._selectAllCheckBox.Name = "_selectAllCheckBox";
            this._selectAllCheckBox.UseVisualStyleBackColor = true;
            this._selectAllCheckBox.CheckedChanged += new System.EventHandler(this.OnSelAllCheckedChanged);
            // 
            // _deleteAllButton
            // 
            resources.ApplyResources(this._deleteAllButton, "_deleteAllButton");
            this._deleteAllButton.Name = "_deleteAllButton";
            this._deleteAllButton.UseVisualStyleBackColor = true;
            this._deleteAllButton.Click += new System.EventHandler(this.OnDeleteAllButtonClick);
            // 
            // _addDefaultButton
            // 
            resources.ApplyResources(this._addDefaultButton, "_addDefaultButton");
            this._addDefaultButton.Name = "_addDefaultButton";
            this._addDefaultButton.UseVisualStyleBackColor = true;
            this._addDefaultButton.Click += new System.EventHandler(this.OnAddDefaultButtonClick);
            // 
            // _deleteDefaultButton
            // 
            resources.ApplyResources(this._deleteDefaultButton, "_deleteDefaultButton");
            this._deleteDefaultButton.Name = "_deleteDefaultButton";
            this._deleteDefaultButton.UseVisualStyleBackColor = true;
            this._deleteDefaultButton.Click += new System.EventHandler(this.OnDeleteDefaultButtonClick);
            // 
            // RegisteredVariablesTab
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
            resources.ApplyResources(this, "$this");
            this.Controls.Add(this._deleteAllButton);
            this.Controls.Add(this._deleteDefaultButton);
            this.Controls.Add(this._addDefaultButton);
            this.Controls.Add(this._selectAllCheckBox);
            this.Controls.Add(this._areasView);
            this.MinimumSize = new System.Drawing.Size(500, 200);
            this.Name = "RegisteredVariablesTab";
            this.ResumeLayout(false);
            this.PerformLayout();
        }
        #endregion
	}
}

/*
 * Fills a single-column list with the programs and GVLs that a redundancy object reports, one root
 * row per object, each with a check state. Reload asks the editor frame for the redundancy object
 * and gathers local and global programs, then local and global GVLs. It clears the rows between
 * BeginUpdate and EndUpdate and calls AddItem for each Guid. AddItem sets the check state from the
 * object's non-redundant areas: objects listed there start unchecked but checkable, and matching
 * default areas make the row unchecked and locked. SetCheck, ModifyItem and RemoveItem update
 * rows, and GetCheckedItems returns the Guids that are still checked.
 */
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Controls;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.Redundancy
{
    class RegisteredVariablesTreeTableModel : AbstractTreeTableModel
    {
        private IRedundancyEditorFrame _editorFrame;
        private TreeTableView _view;
        internal RegisteredVariablesTreeTableModel(IRedundancyEditorFrame editorFrame,
                                                TreeTableView view)
        {
            _editorFrame = editorFrame;
            _view = view;

            UnderlyingModel.AddColumn(Properties.Resources.RegisteredVariablesColumnText,
                System.Windows.Forms.HorizontalAlignment.Left,
                RedundancyTreeTableViewRenderer.Singleton,
                TextBoxTreeTableViewEditor.TextBox,
                false);
        }
        /// <summary>
        /// Rows start checked and checkable. The first pass over NonRedundantAreas matches by
        /// ObjectGuid. The second pass over DefaultNonRedundantAreas matches by ObjectType and Name
        /// and can also lock the row. Because the second pass runs later, a default match overrides
        /// the first. For example, a GVL whose name equals a default GVL area ends unchecked and
        /// not checkable even if it is also in NonRedundantAreas.
        /// </summary>
        internal void AddItem(int nProjectHandle, Guid objGuid)
        {
            IRedundancyObject redObj = _editorFrame.GetRedundancyObject(false);

            IMetaObjectStub mos = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, objGuid);

            // determine the type of the node		
            ObjectType oType = ObjectType.Undefined;
            bool bChecked = true;
            bool bCheckable = true;

            foreach (INonRedundantArea ny in redObj.NonRedundantAreas)
            {
                if (ny.ObjectGuid == mos.ObjectGuid)
                {
                    bChecked = false;
                    bCheckable = true;
                }
            }
            // The GVL test comes first, so a type assignable to both interfaces is classed as GVL.
            if (typeof(GVLObject.IGVLObject).IsAssignableFrom(mos.ObjectType))
            {
                oType = ObjectType.GVL;
            }
            else if (typeof(POUObject.IPOUObject).IsAssignableFrom(mos.ObjectType))
            {
                oType = ObjectType.POU;
            }
            foreach (INonRedundantArea ny in redObj.DefaultNonRedundantAreas)
            {
                if (ny.ObjectType == oType && ny.Name == mos.Name)
                {
                    // A POU match locks the row only when IsPLCPRG is true; otherwise the state
                    // from the first pass stands. Any non-POU match always locks the row.
                    if (oType == ObjectType.POU)
                    {
                        if (IsPLCPRG(APEnvironment.ObjectMgr.GetObjectToRead(mos.ProjectHandle, mos.ObjectGuid).Object))
                        {
                            bChecked = false;
                            bCheckable = false;
                        }
                    }
                    else
                    {
                        bChecked = false;
                        bCheckable = false;
                    }
                }
            }

            RegisteredVariablesTreeTableNode ttNode = new RegisteredVariablesTreeTableNode(nProjectHandle,
                                                                                        objGuid,
                                                                                        bCheckable, bChecked);

            // add to ModelNode
            UnderlyingModel.AddRootNode(ttNode);
        }

        /// <summary>
        /// Takes the POU's declaration snippet and scans tokens until the first operator token or a
        /// token of type Progma, whichever comes first. It returns true only when the operator
        /// found is Program. A null snippet gives false.
        /// </summary>
        private static bool IsPLCPRG(PELTELOR.ElreVia.Core.Objects.IObject obj)
        {
            PELTELOR.ElreVia.POUObject.IPOUObject pou = obj as PELTELOR.ElreVia.POUObject.IPOUObject;
            if (obj == null)
            {
                return false;
            }
            string stIntCode = pou.Interface.GetDeclarationSnippet();
            if (stIntCode != null)
            {
                Core.LanguageModel.IScanner iScan = APEnvironment.LanguageModelMgr.CreateScanner(stIntCode, false, false, false, false);
                Core.LanguageModel.IToken tOut;
                Core.LanguageModel.Operator opOut = Core.LanguageModel.Operator.Unknown;
                while (iScan.GetNext(out tOut) != Core.LanguageModel.TokenType.Progma)
                {
                    if (tOut.Type == Core.LanguageModel.TokenType.Operator)
                    {
                        opOut = iScan.GetOperator(tOut);
                        break;
                    }
                }
                return opOut == Core.LanguageModel.Operator.Program;
            }
            else
            {
                return false;
            }
        }      
        /// <summary>
        /// Walks the view's top-level rows, maps each back to its model node and removes the first
        /// one whose ObjGuid matches. If no row matches, nothing changes.
        /// </summary>
        internal void RemoveItem(Guid objGuid)
        {
            foreach (TreeTableViewNode ttvnRoot in _view.Nodes)
            {
                RegisteredVariablesTreeTableNode ttNode = _view.GetModelNode(ttvnRoot) as RegisteredVariablesTreeTableNode;
                if (ttNode.ObjGuid == objGuid)
                {
                    UnderlyingModel.RemoveRootNode(ttNode);
                    break;
                }
            }
        }
        /// <summary>
        /// nItemIdx indexes the view's top-level rows. No node data is altered here; only a change
        /// notification is raised, carrying the node's position under Sentinel.
        /// </summary>
        internal void ModifyItem(int nItemIdx)
        {
            TreeTableViewNode ttvnNode = _view.Nodes[nItemIdx];

            RegisteredVariablesTreeTableNode ttNode = _view.GetModelNode(ttvnNode) as RegisteredVariablesTreeTableNode;

            RaiseChanged(new TreeTableModelEventArgs(null, UnderlyingModel.Sentinel.GetIndex(ttNode), ttNode));
        }
        /// <summary>
        /// Null nodes and nodes of other types are ignored. The change event is raised even for a
        /// locked node, whose Checked setter keeps the old value.
        /// </summary>
        internal void SetCheck(ITreeTableNode node, bool bCheck)
        {
            if (node == null)
                return;
            if (node is RegisteredVariablesTreeTableNode)
            {
                RegisteredVariablesTreeTableNode rvNode = (RegisteredVariablesTreeTableNode)node;
                rvNode.Checked = bCheck;

                RaiseChanged(new TreeTableModelEventArgs(null, Sentinel.GetIndex(rvNode), rvNode));
            }
        }
        internal bool IsChecked(ITreeTableNode node)
        {
            if (node == null)
                return false;
            return node is RegisteredVariablesTreeTableNode && ((RegisteredVariablesTreeTableNode)node).Checked;
        }
        /// <summary>
        /// Iterates Sentinel's children in order and casts each to
        /// RegisteredVariablesTreeTableNode, so every root row must be one. The result follows row
        /// order, and an empty model yields an empty array.
        /// </summary>
        internal Guid[] GetCheckedItems()
        {
            LList<Guid> rgResult = new LList<Guid>();

            for (int i = 0; i < Sentinel.ChildCount; i++)
            {
                RegisteredVariablesTreeTableNode rvNode = (RegisteredVariablesTreeTableNode)Sentinel.GetChild(i);
                if (rvNode.Checked)
                {
                    rgResult.Add(rvNode.ObjGuid);
                }
            }

            return rgResult.ToArray();
        }
        internal void Reload()
        {
            IRedundancyObject redObj = _editorFrame.GetRedundancyObject(false);

            // The project handle comes from the redundancy object's own meta object and is used
            // for every row added below.
            int nProjectHandle = ((IObject)redObj).MetaObject.ProjectHandle;

            LList<Guid> rgObjGuids = new LList<Guid>();
            rgObjGuids.AddRange(redObj.GetLocalPrograms());
            rgObjGuids.AddRange(redObj.GetGlobalPrograms());
            rgObjGuids.AddRange(redObj.GetLocalGVLs());
            rgObjGuids.AddRange(redObj.GetGlobalGVLs());

            // The clear and all additions run between BeginUpdate and EndUpdate on the view.
            _view.BeginUpdate();
            UnderlyingModel.ClearRootNodes();

            foreach (Guid objGuid in rgObjGuids)
            {
                AddItem(nProjectHandle, objGuid);
            }

            _view.EndUpdate();
        }
    }
}

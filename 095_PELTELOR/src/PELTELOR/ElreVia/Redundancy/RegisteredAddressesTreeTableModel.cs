using System.Windows.Forms;
using PELTELOR.ElreVia.Controls.Collections;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Project;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.Controls.Utilities;    


namespace PELTELOR.ElreVia.Redundancy
{
    /// <summary>
    /// Represents all redundancy areas.
    /// </summary>
    class RegisteredAddressesTreeTableModel : AbstractTreeTableModel
    {
        /// <summary>
        /// The editor frame for redundancy.
        /// </summary>
        private IRedundancyEditorFrame _editorFrame;
        
        /// <summary>
        /// The tree table view.
        /// </summary>
        private TreeTableView _view;

        /// <summary>
        /// Creates an instance of a <see cref="RegisteredAddressesTreeTableModel"/>.
        /// </summary>
        /// <param name="editorFrame">The editor frame for redundancy.</param>
        /// <param name="view">The tree table view.</param>
        internal RegisteredAddressesTreeTableModel(IRedundancyEditorFrame editorFrame, TreeTableView view): base()
        {
            _editorFrame = editorFrame;
            _view = view;
            // There are two columns. The tab's OnSizeChanged splits the view width evenly between
            // them.
            UnderlyingModel.AddColumn("Start", HorizontalAlignment.Left, RedundancyTreeTableViewRenderer.Singleton, TextBoxTreeTableViewEditor.TextBox, false);
            UnderlyingModel.AddColumn("Size", HorizontalAlignment.Left, RedundancyTreeTableViewRenderer.Singleton, TextBoxTreeTableViewEditor.TextBox, false);
        }

        /// <summary>
        /// Adds a new redundancy area.
        /// </summary>
        /// <param name="area">The redundancy area.</param>
        /// <param name="bModifyable">Specifies if the area is modifyable.</param>
        internal void AddItem(IRedundantArea area, bool bModifyable)
        {
            RegisteredAddressesTreeTableNode taNode = new RegisteredAddressesTreeTableNode(area, bModifyable);
            UnderlyingModel.AddRootNode(taNode);
        }

        /// <summary>
        /// Removes a redundancy area from the model.
        /// </summary>
        /// <param name="area">The redundancy area to remove.</param>
        internal void RemoveItem(IRedundantArea area)
        {
            foreach (TreeTableViewNode node in _view.Nodes)
            {
                RegisteredAddressesTreeTableNode taNode = _view.GetModelNode(node) as RegisteredAddressesTreeTableNode;
                // Rows are matched by area Id, and only the first row with that Id is removed.
                if (taNode.Area.Id == area.Id)
                {
                    UnderlyingModel.RemoveRootNode(taNode);
                    break;
                }
            }
        }

        /// <summary>
        /// Modifies an item in the RedundancyTreeTableModel.
        /// </summary>
        /// <param name="nItemIdx">The index of the model item.</param>
        internal void ModifyItem(int nItemIdx)
        {
            TreeTableViewNode node = _view.Nodes[nItemIdx];
            RegisteredAddressesTreeTableNode taNode = _view.GetModelNode(node) as RegisteredAddressesTreeTableNode;
            // nItemIdx is an index into the view's top-level nodes and must be in range. The
            // change is raised at the node's index under the sentinel so the view redraws that
            // row.
            TreeTableModelEventArgs args = new TreeTableModelEventArgs(
                null, UnderlyingModel.Sentinel.GetIndex(taNode), taNode);

            RaiseChanged(args);
        }

        /// <summary>
        /// Reloads all redundancy areas.
        /// </summary>
        internal void Reload()
        {
            IRedundancyObject redObj = _editorFrame.GetRedundancyObject();
            int nProjectHandle = redObj.MetaObject.ProjectHandle;
            // BeginUpdate and EndUpdate keep the view from redrawing after every node while the
            // list is rebuilt.
            _view.BeginUpdate();
            UnderlyingModel.ClearRootNodes();
            
            // Default areas are added first as read-only rows, then registered areas as modifiable
            // rows, in that order.
            foreach (IRedundantArea area in redObj.DefaultRedundantAreas)
            {
                AddItem(area, false);
            }

            foreach (IRedundantArea area in redObj.RedundantAreas)
            {
                AddItem(area, true);
            }
            
            _view.EndUpdate();
        }
    }
}

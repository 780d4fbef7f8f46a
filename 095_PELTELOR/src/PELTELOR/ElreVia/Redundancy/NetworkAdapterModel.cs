/*
 * Table model for the adapter-selection dialog. The constructor defines three left-aligned,
 * label-rendered columns in this order: MAC address, name, description. Each AddAdapter call wraps
 * one NetworkAdapter in a NetworkAdapterNode and adds it as a root row. The column order must
 * match the indices NetworkAdapterNode.GetValue switches on (0 MAC, 1 name, 2 description), or the
 * values land under the wrong headers.
 */
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Controls;
using System.Windows.Forms;

namespace PELTELOR.ElreVia.Redundancy
{
    class NetworkAdapterModel : AbstractTreeTableModel
    {
        private TreeTableView _view;

        public NetworkAdapterModel(TreeTableView view)
        {
            _view = view;

            // create columns			  
            UnderlyingModel.AddColumn(Properties.Resources.NetworkAdapterColumnMacAddress,
                HorizontalAlignment.Left,
                LabelTreeTableViewRenderer.NormalString,
                TextBoxTreeTableViewEditor.TextBox,
                false);

            UnderlyingModel.AddColumn(Properties.Resources.NetworkAdapterColumnName,
                HorizontalAlignment.Left,
                LabelTreeTableViewRenderer.NormalString,
                TextBoxTreeTableViewEditor.TextBox,
                false);

            UnderlyingModel.AddColumn(Properties.Resources.NetworkAdapterColumnDescription,
                HorizontalAlignment.Left,
                LabelTreeTableViewRenderer.NormalString,
                TextBoxTreeTableViewEditor.TextBox,
                false);
        }

        /// <summary>
        /// Each call adds a new row, so an adapter passed twice appears twice.
        /// </summary>
        public void AddAdapter(NetworkAdapter adapter)
        {
            NetworkAdapterNode node = new NetworkAdapterNode(adapter);

            // add to model node
            UnderlyingModel.AddRootNode(node);
        }
    }
}

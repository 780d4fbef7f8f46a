/*
 * Table model for the startup parameter list, wrapping each SDOITEM in an SDONode as one root row.
 * The eight columns are the same for SDOs and Sercos IDNs, only two headers change, and only Value
 * has an editor. Adding, inserting and removing go straight to the underlying model. After
 * changing an item's fields directly, callers raise a change for one node or call Invalidate to
 * refresh every row.
 */
using System.Collections;
using System.Windows.Forms;
using PELTELOR.ElreVia.Controls.Controls;

namespace PELTELOR.ElreVia.Ethercat
{
	/// <summary>
	/// The model of the startup parameter list: one root node per item.
	/// </summary>
	public class RemoteDeviceSDOConfigModel : AbstractTreeTableModel
	{
		/// <summary>
		/// Kept only so Invalidate can repaint it.
		/// </summary>
		private readonly TreeTableView _view;

		public RemoteDeviceSDOConfigModel(TreeTableView view, bool bSercos)
		{
			_view = view;
			// The order of the columns must match the indexes in SDONode.GetValue; Value is column
			// 4, SDONode.COLUMN_VALUE.
			UnderlyingModel.AddColumn("Line", HorizontalAlignment.Left, LabelTreeTableViewRenderer.NormalString, null, true);
			UnderlyingModel.AddColumn(bSercos ? "IDN" : "Index", HorizontalAlignment.Left, LabelTreeTableViewRenderer.NormalString, null, true);
			UnderlyingModel.AddColumn(bSercos ? "Drive" : "Subindex", HorizontalAlignment.Left, LabelTreeTableViewRenderer.NormalString, null, true);
			UnderlyingModel.AddColumn("Name", HorizontalAlignment.Left, LabelTreeTableViewRenderer.NormalString, null, true);
			UnderlyingModel.AddColumn("Value", HorizontalAlignment.Left, LabelTreeTableViewRenderer.NormalString, TextBoxTreeTableViewEditor.TextBox, true);
			UnderlyingModel.AddColumn("Bit length", HorizontalAlignment.Left, LabelTreeTableViewRenderer.NormalString, null, true);
			UnderlyingModel.AddColumn("Abort if error", HorizontalAlignment.Left, LabelTreeTableViewRenderer.NormalString, null, true);
			UnderlyingModel.AddColumn("Comment", HorizontalAlignment.Left, LabelTreeTableViewRenderer.NormalString, null, true);
		}

		public void ClearAll()
		{
			UnderlyingModel.ClearRootNodes();
		}

		public SDONode AddSDONode(SDOITEM item)
		{
			SDONode node = new SDONode(this, item);
			UnderlyingModel.AddRootNode(node);
			return node;
		}

		public SDONode InsertSDONode(int nIndex, SDOITEM item)
		{
			SDONode node = new SDONode(this, item);
			UnderlyingModel.InsertRootNode(nIndex, node);
			return node;
		}

		public void RemoveNode(SDONode node)
		{
			UnderlyingModel.RemoveRootNode(node);
		}

		public void RaiseChanged(SDONode node)
		{
			// The row index comes from Sentinel.GetIndex, since every node is a root node.
			RaiseChanged(new TreeTableModelEventArgs(null, Sentinel.GetIndex(node), node));
		}

		/// <summary>
		/// Shows the items' changed values.
		/// </summary>
		public void Invalidate()
		{
			// Unlike RaiseChanged(node), this event names no row; the view is then repainted
			// directly as well.
			RaiseChanged(new TreeTableModelEventArgs(null, -1, null));
			_view.Invalidate();
		}
	}
}

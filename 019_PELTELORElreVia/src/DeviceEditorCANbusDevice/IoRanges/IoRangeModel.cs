using System.Windows.Forms;

using PELTELOR.ElreVia.Controls.Controls;

namespace PELTELOR.ElreVia.DeviceEditorCANbusDevice.IoRanges
{
	/// <summary>
	/// Model for io range entries in the io range treetable
	/// </summary>
	/// <seealso cref="PELTELOR.ElreVia.DeviceEditorCANbusDevice.IoRanges.IoRangeModelBase" />
	internal class IoRangeModel : IoRangeModelBase
	{
		#region public

		/// <summary>
		/// Creates the model.
		/// </summary>
		/// <param name="view">The view.</param>
		public IoRangeModel(TreeTableView view) : base(view)
		{
			// The force new PDO column is added after the four base columns, so its index follows
			// theirs.
			ColumnIndex_NewTelegram = ColumnIndex_NewTelegram = UnderlyingModel.AddColumn(Strings.TreetableColumnForceNewPdo, HorizontalAlignment.Right, CheckBoxTreeTableViewRenderer.CheckBoxWithReadOnly, CheckBoxTreeTableViewEditor.CheckBox, false);
		}

		/// <summary>
		/// Adds the node.
		/// </summary>
		/// <param name="item">The item.</param>
		/// <returns></returns>
		public IoRangeNode AddNode(IoRange item)
		{
			// Each call adds a new root node; nothing checks whether the item is already in the
			// table.
			IoRangeNode node = new IoRangeNode(item, this);
			//update view
			AddNode(node);
			return node;
		}

		#endregion public
	}
}

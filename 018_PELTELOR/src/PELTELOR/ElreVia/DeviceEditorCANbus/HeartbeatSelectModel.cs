/*
 * Tree-table model for the heartbeat selection list: it creates the three columns on the given
 * view and adds heartbeat records as root rows.
 */
using PELTELOR.ElreVia.Controls.Controls;

namespace PELTELOR.ElreVia.DeviceEditorCANbus
{
	/// <summary>
	/// TreeModell for Hearbeatproducers in selection list
	/// </summary>
	class HeartbeatSelectModel : AbstractTreeTableModel
	{
		public HeartbeatSelectModel(TreeTableView view)
		{
			View = view;

			// create columns
			UnderlyingModel.AddColumn(Strings.Heartbeat_Enable, System.Windows.Forms.HorizontalAlignment.Left, CheckBoxTreeTableViewRenderer.CheckBoxWithReadOnly, CheckBoxTreeTableViewEditor.CheckBox, true);
			// The column order must match HeartbeatNode's COLUMN_ENABLE, COLUMN_NODEID and
			// COLUMN_GUARDTIME indices, because nodes answer by index.
			UnderlyingModel.AddColumn(Strings.Heartbeat_NodeID, System.Windows.Forms.HorizontalAlignment.Left, LabelTreeTableViewRenderer.NormalStringWithReadOnly, NumericTableViewEditor.HeartbeatNodeID, true);
			UnderlyingModel.AddColumn(Strings.Heartbeat_Time, System.Windows.Forms.HorizontalAlignment.Left, LabelTreeTableViewRenderer.NormalStringWithReadOnly, NumericTableViewEditor.GuardTime, true);

		} // HeartbeatSelectModel

		public HeartbeatNode AddHeartbeatNode(HeartbeatProperties item)
		{
			HeartbeatNode n = null;
			try
			{
				// BeginUpdate and EndUpdate bracket the insertion, and the finally block makes
				// EndUpdate run even if adding the node throws.
				View.BeginUpdate();
				n = new HeartbeatNode(item, this, null);
				UnderlyingModel.AddRootNode(n);
			}
			finally
			{
				View.EndUpdate();
			}
			return n;
		}

		public TreeTableView View { get; }

	} // HeartbeatSelectModel
}

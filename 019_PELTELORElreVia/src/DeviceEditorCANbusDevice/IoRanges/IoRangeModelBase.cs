using System.Windows.Forms;

using PELTELOR.ElreVia.Controls.Controls;

namespace PELTELOR.ElreVia.DeviceEditorCANbusDevice.IoRanges
{
	/// <summary>
	/// Base model for io range entries in the io range treetable
	/// </summary>
	/// <seealso cref="PELTELOR.ElreVia.Controls.Controls.AbstractTreeTableModel" />
	internal abstract class IoRangeModelBase : AbstractTreeTableModel
	{
		#region public

		/// <summary>
		/// The column index for the count of repetition.
		/// </summary>
		public int ColumnIndex_Count;
		/// <summary>
		/// The column index for the datatype.
		/// </summary>
		public int ColumnIndex_Datatype;
		/// <summary>
		/// The column index for the OD index.
		/// </summary>
		public int ColumnIndex_Index;
		/// <summary>
		/// The column index for the forcing a new telegram
		/// </summary>
		public int ColumnIndex_NewTelegram = -1;
		/// <summary>
		/// The column index for the range name.
		/// </summary>
		public int ColumnIndex_RangeName;

		#endregion public


		#region protected

		/// <summary>
		/// Creates the IO range model base.
		/// </summary>
		/// <param name="view">The view.</param>
		protected IoRangeModelBase(TreeTableView view)
		{
			// The view must be set before any node is added, because AddNode brackets its work
			// with the view's update calls.
			View = view;

			//columns
			ColumnIndex_RangeName = UnderlyingModel.AddColumn(Strings.TreetableColumnRangeName, HorizontalAlignment.Left, IconLabelTreeTableViewRenderer.NormalString, TextBoxTreeTableViewEditor.TextBox, false);
			// The columns are numbered in the order they are added; GetValue maps indexes to
			// fields through these stored values.
			ColumnIndex_Count = UnderlyingModel.AddColumn(Strings.TreetableColumnCount, HorizontalAlignment.Left, LabelTreeTableViewRenderer.NormalString, TextBoxTreeTableViewEditor.TextBox, false);
			ColumnIndex_Datatype = UnderlyingModel.AddColumn(Strings.TreetableColumnDatatype, HorizontalAlignment.Left, LabelTreeTableViewRenderer.NormalString, TextBoxTreeTableViewEditor.TextBox, false);
			ColumnIndex_Index = UnderlyingModel.AddColumn(Strings.TreetableColumnIndex, HorizontalAlignment.Left, LabelTreeTableViewRenderer.NormalString, TextBoxTreeTableViewEditor.TextBox, false);
		}

		/// <summary>
		/// Adds a node
		/// </summary>
		/// <param name="item">The item.</param>
		protected void AddNode(IoRangeNodeBase item)
		{
			try
			{
				// EndUpdate runs in the finally block, so the view is never left in update mode.
				View.BeginUpdate();
				UnderlyingModel.AddRootNode(item);
			}
			finally
			{
				View.EndUpdate();
			}
		}

		/// <summary>
		/// Gets the view.
		/// </summary>
		/// <value>
		/// The view.
		/// </value>
		public TreeTableView View { get; }

		#endregion protected
	}
}

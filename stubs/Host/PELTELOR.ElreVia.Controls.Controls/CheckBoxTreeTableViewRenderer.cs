// Stands in for the host framework's CheckBoxTreeTableViewRenderer: it draws a cell's bool value as a check box.
using System;
using System.Drawing;
using System.Windows.Forms;

namespace PELTELOR.ElreVia.Controls.Controls
{
	public class CheckBoxTreeTableViewRenderer : ITreeTableViewRenderer
	{
		public static readonly CheckBoxTreeTableViewRenderer CheckBox = new CheckBoxTreeTableViewRenderer();

		// The same check box, drawn greyed for a cell that can't be edited.
		public static readonly CheckBoxTreeTableViewRenderer CheckBoxWithReadOnly = new CheckBoxTreeTableViewRenderer();

		public virtual void DrawCell(TreeTableViewNode node, int nColumnIndex, Graphics g)
		{
			Rectangle bounds = node.GetBounds(nColumnIndex, CellBoundsPortion.Label);
			ControlPaint.DrawCheckBox(g, bounds.X, bounds.Y + (bounds.Height - 13) / 2, 13, 13, true.Equals(node.CellValues[nColumnIndex]) ? ButtonState.Checked : ButtonState.Normal);
		}

		public int GetPreferredWidth(TreeTableViewNode node, int nColumnIndex, Graphics g)
		{
			return 13;
		}

		public Rectangle GetEditableArea(TreeTableViewNode node, int nColumnIndex, Graphics g)
		{
			return node.GetBounds(nColumnIndex, CellBoundsPortion.Label);
		}

		public string GetStringRepresentation(TreeTableViewNode node, int nColumnIndex)
		{
			object value = node.CellValues[nColumnIndex];
			return value != null ? value.ToString() : string.Empty;
		}
	}
}

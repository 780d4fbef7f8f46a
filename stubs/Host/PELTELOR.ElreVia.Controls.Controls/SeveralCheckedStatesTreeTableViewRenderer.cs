// Stands in for the host framework's SeveralCheckedStatesTreeTableViewRenderer: it draws a cell's SeveralCheckedStates value as a check box.
using System;
using System.Drawing;
using System.Windows.Forms;

namespace PELTELOR.ElreVia.Controls.Controls
{
	public class SeveralCheckedStatesTreeTableViewRenderer : ITreeTableViewRenderer
	{
		public virtual void DrawCell(TreeTableViewNode node, int nColumnIndex, Graphics g)
		{
			Rectangle bounds = node.GetBounds(nColumnIndex, CellBoundsPortion.Label);
			ButtonState state = ButtonState.Normal;
			object value = node.CellValues[nColumnIndex];
			if (value is SeveralCheckedStates)
			{
				SeveralCheckedStates checkState = (SeveralCheckedStates)value;
				if (checkState == SeveralCheckedStates.Checked || checkState == SeveralCheckedStates.CheckedDisabled)
					state |= ButtonState.Checked;
				if (checkState == SeveralCheckedStates.UncheckedDisabled || checkState == SeveralCheckedStates.CheckedDisabled)
					state |= ButtonState.Inactive;
			}
			ControlPaint.DrawCheckBox(g, bounds.X, bounds.Y + (bounds.Height - 13) / 2, 13, 13, state);
		}

		public virtual int GetPreferredWidth(TreeTableViewNode node, int nColumnIndex, Graphics g)
		{
			return 13;
		}

		public virtual Rectangle GetEditableArea(TreeTableViewNode node, int nColumnIndex, Graphics g)
		{
			return node.GetBounds(nColumnIndex, CellBoundsPortion.Label);
		}

		public virtual string GetStringRepresentation(TreeTableViewNode node, int nColumnIndex)
		{
			object value = node.CellValues[nColumnIndex];
			return value != null ? value.ToString() : string.Empty;
		}
	}
}

// Stands in for the host framework's LabelTreeTableViewRenderer: it draws a cell's value as plain text.
using System;
using System.Drawing;
using System.Windows.Forms;

namespace PELTELOR.ElreVia.Controls.Controls
{
	public class LabelTreeTableViewRenderer : ITreeTableViewRenderer
	{
		public static readonly LabelTreeTableViewRenderer NormalString = new LabelTreeTableViewRenderer();

		public void DrawCell(TreeTableViewNode node, int nColumnIndex, Graphics g)
		{
			TextRenderer.DrawText(g, GetStringRepresentation(node, nColumnIndex), node.View.Font, node.GetBounds(nColumnIndex, CellBoundsPortion.Label), node.View.ForeColor, TextFormatFlags.Left | TextFormatFlags.VerticalCenter);
		}

		public int GetPreferredWidth(TreeTableViewNode node, int nColumnIndex, Graphics g)
		{
			return TextRenderer.MeasureText(g, GetStringRepresentation(node, nColumnIndex), node.View.Font).Width;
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

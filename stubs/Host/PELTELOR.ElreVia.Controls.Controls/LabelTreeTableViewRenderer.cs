// Stands in for the host framework's LabelTreeTableViewRenderer: it draws a cell's value as plain text.
using System;
using System.Drawing;
using System.Windows.Forms;

namespace PELTELOR.ElreVia.Controls.Controls
{
	public class LabelTreeTableViewRenderer : ITreeTableViewRenderer
	{
		public static readonly LabelTreeTableViewRenderer NormalString = new LabelTreeTableViewRenderer();

		public static readonly LabelTreeTableViewRenderer NormalStringWithReadOnly = new LabelTreeTableViewRenderer();

		private readonly bool _bPathEllipses;

		// Whether cells of a read-only view or node are drawn with the read-only colour.
		protected bool _bConsiderReadOnly = true;

		public LabelTreeTableViewRenderer()
			: this(false)
		{
		}

		public LabelTreeTableViewRenderer(bool bPathEllipses)
		{
			_bPathEllipses = bPathEllipses;
		}

		public virtual void DrawCell(TreeTableViewNode node, int nColumnIndex, Graphics g)
		{
			Rectangle bounds = node.GetBounds(nColumnIndex, CellBoundsPortion.Label);
			using (Brush brush = GetForeColorBrush(node, nColumnIndex))
			using (Font font = new Font(node.View.Font, GetFontStyle(node, nColumnIndex)))
			{
				Color color = brush is SolidBrush ? ((SolidBrush)brush).Color : node.View.ForeColor;
				TextRenderer.DrawText(g, GetStringRepresentation(node, nColumnIndex), font, bounds, color, TextFormatFlags.Left | TextFormatFlags.VerticalCenter);
			}
		}

		public virtual int GetPreferredWidth(TreeTableViewNode node, int nColumnIndex, Graphics g)
		{
			return TextRenderer.MeasureText(g, GetStringForPreferredWidth(node, nColumnIndex), node.View.Font).Width;
		}

		protected virtual string GetStringForPreferredWidth(TreeTableViewNode node, int nColumnIndex)
		{
			return GetStringRepresentation(node, nColumnIndex);
		}

		public virtual Rectangle GetEditableArea(TreeTableViewNode node, int nColumnIndex, Graphics g)
		{
			return node.GetBounds(nColumnIndex, CellBoundsPortion.Label);
		}

		public virtual string GetStringRepresentation(TreeTableViewNode node, int nColumnIndex)
		{
			return ConvertToString(node.CellValues[nColumnIndex]);
		}

		protected virtual string ConvertToString(object value)
		{
			return value != null ? value.ToString() : string.Empty;
		}

		protected virtual Brush GetBackColorBrush(TreeTableViewNode node, int nColumnIndex)
		{
			return new SolidBrush(node.Selected ? SystemColors.Highlight : node.View.BackColor);
		}

		protected virtual Brush GetForeColorBrush(TreeTableViewNode node, int nColumnIndex)
		{
			return new SolidBrush(node.Selected ? SystemColors.HighlightText : node.View.ForeColor);
		}

		protected virtual Brush GetReadOnlyForeColorBrush(TreeTableViewNode node, int nColumnIndex)
		{
			return new SolidBrush(SystemColors.GrayText);
		}

		protected virtual FontStyle GetFontStyle(TreeTableViewNode node, int nColumnIndex)
		{
			return FontStyle.Regular;
		}

		protected virtual StringFormat GetStringFormat(TreeTableView view, int nColumnIndex)
		{
			StringFormat format = new StringFormat(StringFormatFlags.NoWrap);
			format.LineAlignment = StringAlignment.Center;
			format.Trimming = _bPathEllipses ? StringTrimming.EllipsisPath : StringTrimming.EllipsisCharacter;
			return format;
		}
	}
}

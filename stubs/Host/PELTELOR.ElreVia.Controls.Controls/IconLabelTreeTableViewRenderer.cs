// Stands in for the host framework's IconLabelTreeTableViewRenderer: it draws a cell's icon, then its label.
using System.Drawing;
using System.Windows.Forms;

namespace PELTELOR.ElreVia.Controls.Controls
{
	public class IconLabelTreeTableViewRenderer : LabelTreeTableViewRenderer
	{
		public static new readonly IconLabelTreeTableViewRenderer NormalString = new IconLabelTreeTableViewRenderer(false);

		public IconLabelTreeTableViewRenderer(bool bPathEllipses)
			: base(bPathEllipses)
		{
		}

		public IconLabelTreeTableViewRenderer(bool bPathEllipses, bool bConsiderReadOnly)
			: base(bPathEllipses)
		{
			_bConsiderReadOnly = bConsiderReadOnly;
		}

		public override void DrawCell(TreeTableViewNode node, int nColumnIndex, Graphics g)
		{
			IconLabelTreeTableViewCellData data = node.CellValues[nColumnIndex] as IconLabelTreeTableViewCellData;
			Rectangle bounds = node.GetBounds(nColumnIndex, CellBoundsPortion.Label);
			if (data != null && data.Image != null)
				g.DrawImage(data.Image, bounds.Left, bounds.Top, SystemInformation.SmallIconSize.Width, SystemInformation.SmallIconSize.Height);
			base.DrawCell(node, nColumnIndex, g);
		}

		public override int GetPreferredWidth(TreeTableViewNode node, int nColumnIndex, Graphics g)
		{
			return base.GetPreferredWidth(node, nColumnIndex, g) + SystemInformation.SmallIconSize.Width + 4;
		}

		protected override string ConvertToString(object value)
		{
			IconLabelTreeTableViewCellData data = value as IconLabelTreeTableViewCellData;
			return base.ConvertToString(data != null ? data.Label : value);
		}
	}
}

// Stands in for the host framework's IconLabelTreeTableViewCellData: a cell value made of an icon and a label.
using System.Drawing;

namespace PELTELOR.ElreVia.Controls.Controls
{
	public class IconLabelTreeTableViewCellData
	{
		public IconLabelTreeTableViewCellData(Image image, object label)
		{
			Image = image;
			Label = label;
		}

		public Image Image { get; }

		public object Label { get; }

		public override string ToString()
		{
			return Label != null ? Label.ToString() : string.Empty;
		}
	}
}

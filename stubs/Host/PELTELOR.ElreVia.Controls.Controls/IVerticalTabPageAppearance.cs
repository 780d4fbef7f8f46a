// Stands in for the host framework's IVerticalTabPageAppearance (how a page looks as a vertical tab).
using System.Drawing;

namespace PELTELOR.ElreVia.Controls.Controls
{
	public interface IVerticalTabPageAppearance
	{
		string ToolTipText { get; }

		Color BackgroundColor { get; set; }

		Color MarkerColor { get; set; }
	}
}

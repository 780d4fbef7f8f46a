// Stands in for the host framework's ILinkLabelControlBackgroundProvider: the back colour of a link-label cell.
using System.Drawing;

namespace PELTELOR.ElreVia.Controls.Controls
{
	public interface ILinkLabelControlBackgroundProvider
	{
		Color BackgroundColor { get; }
	}
}

// Stands in for the host framework's MenuControl: a menu bar that holds the controls put on it; it holds what is set on it.
using System.Drawing;
using System.Windows.Forms;
using PELTELOR.ElreVia.ControlsContrib.Common;

namespace PELTELOR.ElreVia.ControlsContrib.Menus
{
	public class MenuControl : ContainerControl
	{
		public Animation AnimateStyle { get; set; }

		public int AnimateTime { get; set; }

		public Direction Direction { get; set; }

		public Color HighlightTextColor { get; set; }

		public VisualStyle Style { get; set; }
	}
}

// Stands in for the host framework's CommandBarContextMenu.
using System;

namespace PELTELOR.ElreVia.ControlsContrib.CommandBar
{
	public class CommandBarContextMenu : System.Windows.Forms.ContextMenuStrip
	{
	}
}

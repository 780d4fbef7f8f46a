// Stands in for the host framework's CommandBarButton: a menu item of a command bar menu.
using System;
using System.Windows.Forms;

namespace PELTELOR.ElreVia.ControlsContrib.CommandBar
{
	public class CommandBarButton : ToolStripMenuItem
	{
		public CommandBarButton(string stText, EventHandler onClick)
			: base(stText, null, onClick)
		{
		}

		public bool IsEnabled
		{
			get { return Enabled; }
			set { Enabled = value; }
		}
	}
}

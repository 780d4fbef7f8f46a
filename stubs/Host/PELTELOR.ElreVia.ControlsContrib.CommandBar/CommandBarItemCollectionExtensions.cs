// Stands in for the host framework's command bar item collection: adding a button to a command bar menu.
using System;
using System.Windows.Forms;

namespace PELTELOR.ElreVia.ControlsContrib.CommandBar
{
	public static class CommandBarItemCollectionExtensions
	{
		public static CommandBarButton AddButton(this ToolStripItemCollection items, string stText, EventHandler onClick)
		{
			CommandBarButton button = new CommandBarButton(stText, onClick);
			items.Add(button);
			return button;
		}
	}
}

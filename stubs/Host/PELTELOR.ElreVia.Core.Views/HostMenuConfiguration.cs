// Stands in for the host framework's menu configuration: the main menu's popups below one root.
using System;
using System.Globalization;
using System.Linq;
using System.Runtime.Serialization;

namespace PELTELOR.ElreVia.Core.Views
{
	[DataContract]
	public class HostMenuConfiguration : IMenuConfiguration
	{
		[DataMember]
		public HostPopupMenuItem Root { get; private set; } = new HostPopupMenuItem();

		public ICommandMenuItem FindCommandMenuItem(Guid commandGuid)
		{
			return FindCommandMenuItem(Root, commandGuid);
		}

		/// <summary>
		/// Each step of the path names a popup by its name in the culture, in any case; null when one is missing.
		/// </summary>
		public IPopupMenuItem FindPopupMenuItem(CultureInfo culture, string[] path)
		{
			IPopupMenuItem popup = Root;
			foreach (string stName in path)
			{
				popup = popup?.Items.OfType<IPopupMenuItem>().FirstOrDefault(p => p.LocalizedNames.TryGetValue(culture, out string stText) && string.Equals(stText, stName, StringComparison.OrdinalIgnoreCase));
			}
			return popup;
		}

		private static ICommandMenuItem FindCommandMenuItem(IPopupMenuItem popup, Guid commandGuid)
		{
			foreach (IMenuItem item in popup.Items)
			{
				ICommandMenuItem found = item is IPopupMenuItem child ? FindCommandMenuItem(child, commandGuid) : item as ICommandMenuItem;
				if (found != null && found.CommandGuid == commandGuid)
					return found;
			}
			return null;
		}
	}
}

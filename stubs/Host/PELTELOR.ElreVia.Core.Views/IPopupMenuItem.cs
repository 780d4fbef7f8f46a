// Stands in for the host framework's IPopupMenuItem.
using System.Collections.Generic;
using System.Globalization;

namespace PELTELOR.ElreVia.Core.Views
{
	public interface IPopupMenuItem : IMenuItem
	{
		IList<IMenuItem> Items { get; }

		IDictionary<CultureInfo, string> LocalizedNames { get; }
	}
}

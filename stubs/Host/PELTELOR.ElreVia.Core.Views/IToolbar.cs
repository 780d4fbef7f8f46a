// Stands in for the host framework's IToolbar.
using System.Collections.Generic;

namespace PELTELOR.ElreVia.Core.Views
{
	public interface IToolbar
	{
		string Name { get; }

		IList<IToolbarItem> Items { get; }
	}
}

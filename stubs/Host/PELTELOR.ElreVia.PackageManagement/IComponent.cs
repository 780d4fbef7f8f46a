// Stands in for the host framework's package component: a selectable set of items.
using System.Collections.Generic;

namespace PELTELOR.ElreVia.PackageManagement
{
	public interface IComponent
	{
		int Id { get; }

		LocalizedText Name { get; }

		IList<IItem> Items { get; }

		IList<int> Dependencies { get; }
	}
}

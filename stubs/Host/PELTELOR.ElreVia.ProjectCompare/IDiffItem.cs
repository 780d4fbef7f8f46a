// Stands in for the host framework's IDiffItem.
using System;

namespace PELTELOR.ElreVia.ProjectCompare
{
	public interface IDiffItem
	{
		DiffState DiffState { get; }

		object LeftItem { get; }

		object RightItem { get; }
	}
}

// Stands in for the host framework's Set: a set of distinct items.
using System.Collections.Generic;

namespace PELTELOR.ElreVia.Utilities
{
	public class Set<T> : HashSet<T>
	{
	}
}

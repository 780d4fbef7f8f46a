// Stands in for the host framework's LHashSet<T>, a set over System.Collections.Generic.HashSet<T>.
using System.Collections.Generic;

namespace PELTELOR.ElreVia.Utilities
{
	public class LHashSet<T> : HashSet<T>
	{
		public LHashSet()
		{
		}

		public LHashSet(IEnumerable<T> collection)
			: base(collection)
		{
		}

		public LHashSet(IEqualityComparer<T> comparer)
			: base(comparer)
		{
		}
	}
}

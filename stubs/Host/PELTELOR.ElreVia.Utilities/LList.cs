// Stands in for the host framework's LList<T>, a list over System.Collections.Generic.List<T>.
using System.Collections.Generic;

namespace PELTELOR.ElreVia.Utilities
{
	public class LList<T> : List<T>
	{
		public LList()
		{
		}

		public LList(int capacity)
			: base(capacity)
		{
		}

		public LList(IEnumerable<T> collection)
			: base(collection)
		{
		}
	}
}

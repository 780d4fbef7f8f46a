// Stands in for the host framework's LList<T>, a list over System.Collections.Generic.List<T>.
using System;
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

		public new LList<T> FindAll(Predicate<T> match)
		{
			return new LList<T>(base.FindAll(match));
		}
	}
}

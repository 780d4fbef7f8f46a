// Stands in for the host framework's LDictionary<TKey, TValue>, a dictionary over System.Collections.Generic.Dictionary<TKey, TValue>.
using System.Collections.Generic;

namespace PELTELOR.ElreVia.Utilities
{
	public class LDictionary<TKey, TValue> : Dictionary<TKey, TValue>
	{
		public LDictionary()
		{
		}

		public LDictionary(int capacity)
			: base(capacity)
		{
		}

		public LDictionary(IEqualityComparer<TKey> comparer)
			: base(comparer)
		{
		}

		public LDictionary(int capacity, IEqualityComparer<TKey> comparer)
			: base(capacity, comparer)
		{
		}

		public LDictionary(IDictionary<TKey, TValue> dictionary)
			: base(dictionary)
		{
		}
	}
}

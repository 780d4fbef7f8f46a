// Stands in for the host framework's id generator of an object: it hands out the ids that are not used yet, counting up.
using System.Collections.Generic;

namespace PELTELOR.ElreVia.Core.Objects
{
	public class HostUniqueIdGenerator : IUniqueIdGenerator
	{
		private readonly HashSet<long> _used = new HashSet<long>();

		private long _nNext = 1;

		public long GetNext(bool bUse)
		{
			while (_used.Contains(_nNext))
				_nNext++;
			if (bUse)
				_used.Add(_nNext);
			return _nNext;
		}

		public void Use(long nId)
		{
			_used.Add(nId);
		}
	}
}

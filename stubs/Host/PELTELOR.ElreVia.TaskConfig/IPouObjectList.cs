// Stands in for the host framework's IPouObjectList (the POUs that a task calls).
using System;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.TaskConfig
{
	public interface IPouObjectList : IEnumerable<IPouObject>
	{
		int Count { get; }

		IPouObject this[int nIndex] { get; }

		void Add(IPouObject pou);

		void Insert(int nIndex, IPouObject pou);

		void Remove(IPouObject pou);
	}
}

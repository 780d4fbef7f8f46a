// Stands in for the host framework's IFbInstanceList.
using System;

namespace PELTELOR.ElreVia.DeviceObject
{
	public interface IFbInstanceList : System.Collections.IEnumerable
	{
		int Count { get; }

		IFbInstance this[int nIndex] { get; }
	}
}

// Stands in for the host framework's IRequiredLibsList.
using System;

namespace PELTELOR.ElreVia.DeviceObject
{
	public interface IRequiredLibsList : System.Collections.IEnumerable
	{
		int Count { get; }

		IRequiredLib this[int nIndex] { get; }
	}
}

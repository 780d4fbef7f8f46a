// Stands in for the host framework's ICustomItemList.
using System;

namespace PELTELOR.ElreVia.DeviceObject
{
	public interface ICustomItemList : System.Collections.IEnumerable
	{
	}
}

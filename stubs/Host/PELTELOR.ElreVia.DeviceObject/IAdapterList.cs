// Stands in for the host framework's IAdapterList.
using System;
using System.Collections;

namespace PELTELOR.ElreVia.DeviceObject
{
	public interface IAdapterList : IEnumerable
	{
	}
}

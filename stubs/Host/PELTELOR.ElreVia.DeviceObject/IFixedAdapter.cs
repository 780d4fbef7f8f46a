// Stands in for the host framework's IFixedAdapter: the adapter of a connector whose child devices are fixed by the description.
using System;

namespace PELTELOR.ElreVia.DeviceObject
{
	public interface IFixedAdapter : IAdapter
	{
	}
}

// Stands in for the host framework's IVarAdapter.
using System;

namespace PELTELOR.ElreVia.DeviceObject
{
	public interface IVarAdapter : IAdapter
	{
		int MaxDevices { get; }
	}
}

// Stands in for the host framework's IDeviceObject8.
using System;

namespace PELTELOR.ElreVia.DeviceObject
{
	public interface IDeviceObject8 : IDeviceObject5
	{
		void UnplugDeviceFromSlot(Guid objectGuid);
	}
}

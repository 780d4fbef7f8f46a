// Stands in for the host framework's IUpdateDeviceIDProvider.
using System;
using PELTELOR.ElreVia.Core.Device;

namespace PELTELOR.ElreVia.DeviceObject
{
	public interface IUpdateDeviceIDProvider
	{
		IDeviceIdentification GetTargetDeviceID(int projectHandle, Guid objectGuid, IDeviceIdentification defaultID);
	}
}

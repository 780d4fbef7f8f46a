// Stands in for the host framework's ISlotDeviceObject.
using System;

namespace PELTELOR.ElreVia.DeviceObject
{
	public interface ISlotDeviceObject : PELTELOR.ElreVia.Core.Objects.IObject
	{
		IDeviceObject GetDeviceObject();
	}
}

// Stands in for the host framework's IDeviceManager.
using System;

namespace PELTELOR.ElreVia.DeviceObject
{
	public interface IDeviceManager
	{
		event DeviceEventHandler DeviceUpdated;

		event DeviceEventHandler DevicePlugged;

		event DeviceCancelEventHandler DeviceUpdating;

		IDeviceManagerBuffer CreateDeviceBuffer(Predicate<IDeviceManagerInfo> filter);

		IDeviceManagerInfo CreateInfo(PELTELOR.ElreVia.Core.Objects.IObject device);

		IDeviceManagerInfo CreateInfo(int nProjectHandle, Guid objectGuid);

		System.Collections.Generic.IList<IDeviceManagerInfo> GetChildDevices(IConnector connector);
	}
}

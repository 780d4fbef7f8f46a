// Stands in for the host framework's IDeviceRepository.
using System;
using PELTELOR.ElreVia.Core.Device;

namespace PELTELOR.ElreVia.DeviceObject
{
	public interface IDeviceRepository
	{
		event EventHandler<DeviceRepositoryEventArgs> DescriptionInstalled;

		event EventHandler<DeviceRepositoryEventArgs> DescriptionUninstalled;

		event EventHandler<DeviceRepositoryEventArgs> DescriptionUpdated;

		IDeviceDescription GetDevice(IDeviceIdentification deviceId);

		IDeviceDescription GetDevice(IDeviceIdentification deviceId, out IRepositorySource source);

		IDeviceCollection GetAllDevices();

		IDeviceIdentification CreateDeviceIdentification(int nType, string stId, string stVersion);

		IModuleIdentification CreateModuleIdentification(int nType, string stId, string stVersion, string stModuleId);

		IDeviceCollection GetAllDevices(IDeviceIdentification contextDeviceId);
	}
}

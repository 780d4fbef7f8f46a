// Stands in for the host framework's IDeviceRepository3.

namespace PELTELOR.ElreVia.DeviceObject
{
	public interface IDeviceRepository3 : IDeviceRepository
	{
		IRepositorySourceCollection Sources { get; }

		PELTELOR.ElreVia.Core.Device.IDeviceIdentification ImportDevice(string stPath, IRepositorySource source);

		PELTELOR.ElreVia.Core.Device.IDeviceIdentification ImportDevice(System.IO.Stream stream, IRepositorySource source, string stSourcePath);
	}
}

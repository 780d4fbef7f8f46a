// Stands in for the host framework's IDeviceRepository4.
using System.IO;
using PELTELOR.ElreVia.Core.Device;

namespace PELTELOR.ElreVia.DeviceObject
{
	public interface IDeviceRepository4 : IDeviceRepository3
	{
		IDeviceIdentification ImportDevice(Stream stream, IRepositorySource source, string stSourcePath, bool bSaveDeviceCache);
	}
}

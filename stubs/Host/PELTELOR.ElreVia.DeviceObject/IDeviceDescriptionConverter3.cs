// Stands in for the host framework's IDeviceDescriptionConverter3.
using System.IO;

namespace PELTELOR.ElreVia.DeviceObject
{
	public interface IDeviceDescriptionConverter3 : IDeviceDescriptionConverter2
	{
		bool Import(Stream stream, string stStreamName, DeviceConverterNotificationHandler handler);
	}
}

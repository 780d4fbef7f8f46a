// Stands in for the host framework's IDeviceDescription.
using PELTELOR.ElreVia.Core.Device;

namespace PELTELOR.ElreVia.DeviceObject
{
	public interface IDeviceDescription
	{
		IDeviceIdentification DeviceIdentification { get; }

		IDeviceInfo DeviceInfo { get; }

		IConnectorCollection Connectors { get; }

		bool HideInCatalogue { get; }
	}
}

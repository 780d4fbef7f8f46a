// Stands in for the host framework's IDeviceDescription8.
using PELTELOR.ElreVia.Core.Device;

namespace PELTELOR.ElreVia.DeviceObject
{
	public interface IDeviceDescription8 : IDeviceDescription6
	{
		IDeviceIdentification[] MatchingLogicalDevices { get; }

		IDeviceIdentification[] DependentDevices { get; }
	}
}

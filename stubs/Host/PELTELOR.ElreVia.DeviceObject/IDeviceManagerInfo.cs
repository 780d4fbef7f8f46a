// Stands in for the host framework's IDeviceManagerInfo.

namespace PELTELOR.ElreVia.DeviceObject
{
	public interface IDeviceManagerInfo
	{
		bool IsDevice { get; }

		object Object { get; }
	}
}

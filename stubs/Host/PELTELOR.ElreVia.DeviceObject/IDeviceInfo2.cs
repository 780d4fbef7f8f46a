// Stands in for the host framework's IDeviceInfo2.

namespace PELTELOR.ElreVia.DeviceObject
{
	public interface IDeviceInfo2 : IDeviceInfo
	{
		string DefaultInstanceName { get; }
	}
}

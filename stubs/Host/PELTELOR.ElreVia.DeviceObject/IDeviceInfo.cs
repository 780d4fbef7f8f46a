// Stands in for the host framework's IDeviceInfo.

namespace PELTELOR.ElreVia.DeviceObject
{
	public interface IDeviceInfo
	{
		string Name { get; }

		int[] Categories { get; }
	}
}

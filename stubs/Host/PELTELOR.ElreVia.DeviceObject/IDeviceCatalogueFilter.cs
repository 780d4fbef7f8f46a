// Stands in for the host framework's IDeviceCatalogueFilter.

namespace PELTELOR.ElreVia.DeviceObject
{
	public interface IDeviceCatalogueFilter
	{
		bool Match(IDeviceDescription device);
	}
}

// Stands in for the host framework's IDeviceManager2.
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.DeviceObject
{
	public interface IDeviceManager2 : IDeviceManager
	{
		event DeviceCancelEventHandler DevicePlugging;

		IDeviceManagerInfo GetParent(IConnector connector);

		ICreateDeviceDialog GetCreateDeviceDialog(IMetaObject target, IDeviceCatalogueFilter filter);
	}
}

// Stands in for the host framework's IHideDeviceDisableFactory (lets a plug-in hide the "disable device" choice of a device).
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.DeviceObject
{
	public interface IHideDeviceDisableFactory
	{
		int GetMatch(IMetaObject mo);

		bool HideDisableDevice(IMetaObject mo);
	}
}

// Stands in for the host framework's INextoSpecialModule.
using PELTELOR.ElreVia.Core.Device;

namespace PELTELOR.ElreVia.DeviceObject
{
	public interface INextoSpecialModule
	{
		bool IsSpecialModule(IDeviceIdentification deviceIdentification);
	}
}

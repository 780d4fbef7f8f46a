// Stands in for the host framework's special module service: it knows no device descriptions of its own, so a device counts as a
// special module when its identification has been set in SpecialModules.
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Device;

namespace PELTELOR.ElreVia.DeviceObject
{
	[SystemInterface("PELTELOR.ElreVia.DeviceObject.INextoSpecialModule")]
	public class HostNextoSpecialModule : INextoSpecialModule
	{
		public ICollection<IDeviceIdentification> SpecialModules { get; } = new HashSet<IDeviceIdentification>();

		public bool IsSpecialModule(IDeviceIdentification deviceIdentification)
		{
			return deviceIdentification != null && SpecialModules.Contains(deviceIdentification);
		}
	}
}

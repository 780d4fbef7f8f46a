// Stands in for the host framework's DeviceRepositoryCancelEventArgs (a device description is about to be installed or updated).
using System.ComponentModel;
using PELTELOR.ElreVia.Core.Device;

namespace PELTELOR.ElreVia.DeviceObject
{
	public class DeviceRepositoryCancelEventArgs : CancelEventArgs
	{
		public DeviceRepositoryCancelEventArgs(IDeviceIdentification deviceIdentification)
		{
			DeviceIdentification = deviceIdentification;
		}

		public IDeviceIdentification DeviceIdentification { get; private set; }
	}
}

// Stands in for the host framework's ISelectDeviceService2.
using System;

namespace PELTELOR.ElreVia.DeviceObject
{
	public interface ISelectDeviceService2 : ISelectDeviceService
	{
		void Invoke(System.Windows.Forms.IWin32Window owner, out string stGatewayName, out PELTELOR.ElreVia.Core.Online.IDeviceAddress deviceAddress, out PELTELOR.ElreVia.Core.Device.IDeviceIdentification deviceIdentification);
	}
}

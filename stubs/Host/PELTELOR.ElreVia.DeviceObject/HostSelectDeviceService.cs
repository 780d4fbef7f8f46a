// Stands in for the host framework's device selection dialog: the stand-in has no gateways to scan, so the selection always comes back empty, as when the dialog is cancelled.
using System;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.Core.Online;

namespace PELTELOR.ElreVia.DeviceObject
{
	[TypeGuid("{110aa1d5-db85-45c6-845c-7d275a03876f}")]
	public class HostSelectDeviceService : ISelectDeviceService2
	{
		public void Invoke(IWin32Window owner, out string stGatewayName, out IDeviceAddress deviceAddress, out IDeviceIdentification deviceIdentification)
		{
			stGatewayName = null;
			deviceAddress = null;
			deviceIdentification = null;
		}
	}
}

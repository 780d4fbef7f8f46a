// Stands in for the host framework's scan service: it scans the fieldbus below a device through the device's gateway; the stand-in
// reaches no fieldbus, so a scan finds no devices.
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.DeviceObject;

namespace PELTELOR.ElreVia.DeviceScan
{
	[SystemInterface("PELTELOR.ElreVia.DeviceScan.ICustomScanService")]
	public class HostCustomScanService : ICustomScanService
	{
		public IList<IScannedDevice> Scan(IDeviceObject rootDevice)
		{
			return new List<IScannedDevice>();
		}
	}
}

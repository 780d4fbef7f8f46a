// Stands in for the host framework's ICustomScanService.
using System.Collections.Generic;
using PELTELOR.ElreVia.DeviceObject;

namespace PELTELOR.ElreVia.DeviceScan
{
	public interface ICustomScanService
	{
		IList<IScannedDevice> Scan(IDeviceObject rootDevice);
	}
}

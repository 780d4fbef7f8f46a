// Stands in for the host framework's ScannerDeviceItem (one device found by a bus scan).
using System.Collections.Generic;

namespace PELTELOR.ElreVia.DeviceScan
{
	public class ScannerDeviceItem
	{
		public string DeviceType { get; set; }

		public int iDeviceType { get; set; }

		public List<DeviceScanAdditionalParameters> AdditionalParams { get; set; }
	}
}

// Stands in for the host framework's IDeviceScannerTree.
using System;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.DeviceScan
{
	public interface IDeviceScannerTree
	{
		List<IScannedDevice> ScanDevicesToTree(List<IScannedDevice> scannedDevices);
	}
}

// Stands in for the host framework's IScannerBusPositionIndependent (a scanner that matches scanned devices to configured ones by their own data, not by position).
using System;

namespace PELTELOR.ElreVia.DeviceScan
{
	public interface IScannerBusPositionIndependent
	{
		Guid FindMatchingDevice(ScannerDeviceItem scannerDeviceItem, int nProjectHandle, Guid[] MatchingObjectGuids);
	}
}

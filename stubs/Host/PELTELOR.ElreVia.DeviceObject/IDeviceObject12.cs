// Stands in for the host framework's IDeviceObject12.
using System;

namespace PELTELOR.ElreVia.DeviceObject
{
	public interface IDeviceObject12 : IDeviceObject6
	{
		void UpdateScanInformation(PELTELOR.ElreVia.Core.Online.IScanInformation scanInformation);
	}
}

// Stands in for the host framework's scan service: it scans the fieldbus below a device through the controller above it. The stand-in
// reads the PROFIBUS stations of the controller's online device (devices, not rebuilt) while the controller is connected: each is a DP
// slave (type 33) with its station address as index and its ident number as product id.
using System.Collections.Generic;
using System.Linq;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.DeviceObject;

namespace PELTELOR.ElreVia.DeviceScan
{
	[SystemInterface("PELTELOR.ElreVia.DeviceScan.ICustomScanService")]
	public class HostCustomScanService : ICustomScanService
	{
		private const int DpSlaveType = 33;

		public IList<IScannedDevice> Scan(IDeviceObject rootDevice)
		{
			IMetaObjectStub plc = ComponentManager.Singleton.GetSystemInstance<IDeviceManager10>().GetPlcDevice(rootDevice.MetaObject.ProjectHandle, rootDevice.MetaObject.ObjectGuid);
			HostOnlineDevice online = plc == null ? null : ComponentManager.Singleton.GetSystemInstance<IOnlineManager>().GetOnlineDevice(plc.ObjectGuid) as HostOnlineDevice;
			if (online == null || !online.IsConnected)
				return new List<IScannedDevice>();
			return online.ProfibusStations.Select(station => (IScannedDevice)new HostScannedDevice(DpSlaveType, string.Empty, 0, station.Value, 0) { Index = station.Key }).ToList();
		}
	}
}

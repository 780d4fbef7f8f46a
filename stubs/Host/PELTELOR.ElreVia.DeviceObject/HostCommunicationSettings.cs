// Stands in for the host framework's communication settings of a device: they hold what is set on them.
using System;
using PELTELOR.ElreVia.Core.Online;

namespace PELTELOR.ElreVia.DeviceObject
{
	public class HostCommunicationSettings : ICommunicationSettings6
	{
		public IDeviceAddress Address { get; set; }

		public Guid Gateway { get; set; }

		public bool PromptAtLogin { get; set; }

		public string Name { get; set; }

		public bool SecureOnlineMode { get; set; }

		public int MonitoringIntervalMsec { get; set; } = 200;

		public DeviceTrackingMode TrackingMode { get; set; }

		public IScanInformation ScanInformation { get; set; }

		public bool IsCommunicationEncrypted { get; set; }
	}
}

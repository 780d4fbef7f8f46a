// Stands in for the host framework's ICommunicationSettings5.
using System;

namespace PELTELOR.ElreVia.DeviceObject
{
	public interface ICommunicationSettings5 : ICommunicationSettings2
	{
		DeviceTrackingMode TrackingMode { get; set; }

		PELTELOR.ElreVia.Core.Online.IScanInformation ScanInformation { get; }
	}
}

// Stands in for the host framework's ICommunicationSettings4.
using System;

namespace PELTELOR.ElreVia.DeviceObject
{
	public interface ICommunicationSettings4 : ICommunicationSettings2
	{
		int MonitoringIntervalMsec { get; }
	}
}

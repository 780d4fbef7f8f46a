// Stands in for the host framework's ITransitionMonitoringProperty.
using System;

namespace PELTELOR.ElreVia.TransitionObject
{
	public interface ITransitionMonitoringProperty
	{
		bool EnableMonitoring { get; }

		bool MonitoringByCall { get; }
	}
}

// Stands in for the host framework's SoftMotion metrics provider: the system instance of ISoftMotionMetricsProvider; the stand-in's devices hold no SoftMotion axes, so it has metrics for no application.
using System;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.DeviceEditorSoftMotion
{
	[SystemInterface("PELTELOR.ElreVia.DeviceEditorSoftMotion.ISoftMotionMetricsProvider")]
	public class HostSoftMotionMetricsProvider : ISoftMotionMetricsProvider
	{
		public ISoftMotionMetrics GetMetricsForApplication(Guid applicationGuid)
		{
			return null;
		}
	}
}

// Stands in for the host framework's ISoftMotionMetricsProvider.
using System;

namespace PELTELOR.ElreVia.DeviceEditorSoftMotion
{
	public interface ISoftMotionMetricsProvider
	{
		ISoftMotionMetrics GetMetricsForApplication(Guid applicationGuid);
	}
}

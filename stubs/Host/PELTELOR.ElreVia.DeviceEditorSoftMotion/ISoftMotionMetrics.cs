// Stands in for the host framework's SoftMotion metrics of one application.
using System.Collections.Generic;

namespace PELTELOR.ElreVia.DeviceEditorSoftMotion
{
	public interface ISoftMotionMetrics
	{
		IEnumerable<string> RealAxes { get; }

		IEnumerable<string> VirtualAxes { get; }

		IEnumerable<string> CNCInterpolators { get; }

		IEnumerable<string> AxisGroups { get; }

		int NumRealAxes { get; }

		int NumVirtualAxes { get; }

		int NumCNCInterpolators { get; }

		int NumAxisGroups { get; }
	}
}

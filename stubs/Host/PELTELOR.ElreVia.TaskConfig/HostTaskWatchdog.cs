// Stands in for the host framework's watchdog settings of a task.
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.TaskConfig
{
	public class HostTaskWatchdog : GenericObject2, ITaskWatchdog
	{
		[DefaultSerialization("Enabled")]
		public bool Enabled { get; set; }

		[DefaultSerialization("Sensitivity")]
		public string Sensitivity { get; set; } = "1";

		[DefaultSerialization("Time")]
		public string Time { get; set; } = string.Empty;

		[DefaultSerialization("TimeUnit")]
		public string TimeUnit { get; set; } = "ms";
	}
}

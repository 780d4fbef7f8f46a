// Stands in for the host framework's ITaskWatchdog.
namespace PELTELOR.ElreVia.TaskConfig
{
	public interface ITaskWatchdog
	{
		bool Enabled { get; set; }

		string Sensitivity { get; set; }

		string Time { get; set; }

		string TimeUnit { get; set; }
	}
}

// Stands in for the host framework's TimeFormat: how a device log entry gives its time.

namespace PELTELOR.ElreVia.Core.Online
{
	public enum TimeFormat
	{
		TF_TIME,
		TF_DATETIME_ELAPSED,
		TF_UTC,
		TF_LOCALTIME,
		TF_TICKS
	}
}

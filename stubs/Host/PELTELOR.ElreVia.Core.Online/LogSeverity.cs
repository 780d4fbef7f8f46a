// Stands in for the host framework's LogSeverity.

namespace PELTELOR.ElreVia.Core.Online
{
	public enum LogSeverity
	{
		LOGSV_INFO,
		LOGSV_WARNING,
		LOGSV_ERROR,
		LOGSV_COMPILE_ERROR,
		LOGSV_EXCEPTION,
		LOGSV_DEBUG
	}
}

// Stands in for the host framework's NoMonitoringValueException: a monitored value is not available.
using System;

namespace PELTELOR.ElreVia.Core.Online
{
	public class NoMonitoringValueException : Exception
	{
		public NoMonitoringValueException(string stMessage)
			: base(stMessage)
		{
		}
	}
}

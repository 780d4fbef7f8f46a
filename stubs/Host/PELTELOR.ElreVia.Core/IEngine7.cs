// Stands in for the host framework's IEngine7.

namespace PELTELOR.ElreVia.Core
{
	public interface IEngine7 : IEngine6
	{
		void ReportConsoleReady();
	}
}

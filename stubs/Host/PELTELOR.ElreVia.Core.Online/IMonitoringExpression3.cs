// Stands in for the host framework's IMonitoringExpression3.

namespace PELTELOR.ElreVia.Core.Online
{
	public interface IMonitoringExpression3 : IMonitoringExpression
	{
	}
}

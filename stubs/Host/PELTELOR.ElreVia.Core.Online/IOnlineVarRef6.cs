// Stands in for the host framework's IOnlineVarRef6.

namespace PELTELOR.ElreVia.Core.Online
{
	public interface IOnlineVarRef6 : IOnlineVarRef3
	{
		bool FlowControl { get; }

		bool Writeable { get; }

		IMonitoringExpression3 GetMonitoringExpression();
	}
}

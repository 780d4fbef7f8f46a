// Stands in for the host framework's IOnlineApplication.
using System;

namespace PELTELOR.ElreVia.Core.Online
{
	public interface IOnlineApplication
	{
		Guid ApplicationGuid { get; }

		bool IsLoggedIn { get; }

		IOnlineDevice OnlineDevice { get; }

		ICallStackEntry[] CallStack { get; }

		IOnlineVarRef[] PreparedVarRefs { get; }

		void Logout();

		void WriteVariables(IOnlineVarRef[] varRefs);

		void ForceVariables(IOnlineVarRef[] varRefs);

		uint ApplicationSessionId { get; }

		void AddMonitoringExpression(IMonitoringExpression expression);

		void RemoveMonitoringExpression(IMonitoringExpression expression);

		ApplicationState ApplicationState { get; }
	}
}

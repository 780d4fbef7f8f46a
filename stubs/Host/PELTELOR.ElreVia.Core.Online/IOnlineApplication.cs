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
	}
}

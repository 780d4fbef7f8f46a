// Stands in for the host framework's IFdtIntegration4 (the DTMs of the project's device objects).
using System;

namespace PELTELOR.ElreVia.FdtIntegration
{
	public interface IFdtIntegration4
	{
		event EventHandler<FdtEventArgs> DtmStateChanged;

		bool IsObjectDtmEnabled(int nProjectHandle, Guid objectGuid);

		string GetDtmStateString(int nProjectHandle, Guid objectGuid);

		void SetDtmOffline(int nProjectHandle, Guid objectGuid);

		string ExecuteStandardDtmCommand(int nProjectHandle, Guid objectGuid, StandardDtmCommands command, string stArgument);
	}
}

// Stands in for the host framework's PLC shell service: runs a shell command on a controller.
using System;

namespace PELTELOR.ElreVia.Core.Online
{
	public interface IPLCShellServiceHandler
	{
		IAsyncResult BeginExecuteShellCommand(AsyncCallback callback, object asyncState, string stCommand);

		string EndExecuteShellCommand(IAsyncResult asyncResult);

		void CancelCommand(IAsyncResult asyncResult);
	}
}

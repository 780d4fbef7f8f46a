// Stands in for the host framework's IBPManager.
using System;

namespace PELTELOR.ElreVia.Breakpoints
{
	public interface IBPManager
	{
		IBP[] GetBreakpoints(Guid applicationGuid);

		void DisableBreakpoint(IBP breakpoint);

		IBP[] GetBreakpoints(Guid applicationGuid, int nProjectHandle, Guid objectGuid);

		bool GetCurrentStatement(Guid applicationGuid, out int nProjectHandle, out Guid objectGuid, out long nPosition, out int nOrigin, out string stInstancePath, out string stReserved, out int nReserved);

		event BPEventHandler BreakpointSet;

		event BPEventHandler BreakpointCleared;

		event BPEventHandler BreakpointChanged;

		event EventHandler CurrentStatementChanged;
	}
}

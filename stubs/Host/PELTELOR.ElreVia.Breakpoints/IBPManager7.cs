// Stands in for the host framework's IBPManager7.
using System;

namespace PELTELOR.ElreVia.Breakpoints
{
	public interface IBPManager7 : IBPManager
	{
		IBPHelper CreateBreakpointHelper();
		bool SetBreakpoint(IBP breakpoint);
		void EnableBreakpoint(IBP breakpoint);
		void ClearBreakpoint(IBP breakpoint);


		IBP4 CreateBreakpoint(Guid applicationGuid, int nProjectHandle, Guid objectGuid, long nPosition, string[] instancePaths, string stCondition, HitCountCondition hitCountCondition, int nHitCount, bool bEnabled, string stTaskName, string stCodeToExecute, string stReserved);
	}
}

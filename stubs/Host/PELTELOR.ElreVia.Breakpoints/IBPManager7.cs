// Stands in for the host framework's IBPManager7.
using System;

namespace PELTELOR.ElreVia.Breakpoints
{
	public interface IBPManager7 : IBPManager
	{
		event BPEventHandler BreakpointSet;
		event BPEventHandler BreakpointCleared;
		IBPHelper CreateBreakpointHelper();
		bool SetBreakpoint(IBP breakpoint);
		void EnableBreakpoint(IBP breakpoint);
		void ClearBreakpoint(IBP breakpoint);
	}
}

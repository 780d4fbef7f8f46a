// Stands in for the host framework's IBPManager.
using System;

namespace PELTELOR.ElreVia.Breakpoints
{
	public interface IBPManager
	{
		IBP[] GetBreakpoints(Guid applicationGuid);

		void DisableBreakpoint(IBP breakpoint);
	}
}

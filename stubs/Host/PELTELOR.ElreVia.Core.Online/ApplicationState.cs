// Stands in for the host framework's ApplicationState.

namespace PELTELOR.ElreVia.Core.Online
{
	public enum ApplicationState
	{
		Unknown, NotLoaded, Running, Stopped, HaltOnBreakpoint,
		run
	}
}

// Stands in for the host framework's OperatingState.
using System;

namespace PELTELOR.ElreVia.Core.Online
{
	[Flags]
	public enum OperatingState
	{
		Running = 0x1,
		Run = Running,
	}
}

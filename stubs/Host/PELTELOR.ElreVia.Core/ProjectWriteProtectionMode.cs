// Stands in for the host framework's ProjectWriteProtectionMode.
using System;

namespace PELTELOR.ElreVia.Core
{
	[Flags]
	public enum ProjectWriteProtectionMode
	{
		None = 0,
		none = None,
		ReadOnly = 0x1,
		ProductionRelease = 0x2
	}
}

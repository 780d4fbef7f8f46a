// Stands in for the host framework's ItemFlags: what an input assistant item is.
using System;

namespace PELTELOR.ElreVia.InputAssistant
{
	[Flags]
	public enum ItemFlags
	{
		None = 0,
		IecStandard = 0x1,
		Library = 0x2,
		Local = 0x4
	}
}

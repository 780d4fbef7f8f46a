// Stands in for the host framework's FindChangesFlags.
using System;

namespace PELTELOR.ElreVia.Core.Objects
{
	[Flags]
	public enum FindChangesFlags
	{
		None = 0,
		PersistentChange = 1,
	}
}

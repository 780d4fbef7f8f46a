// Stands in for the host framework's GatewayFlags.
using System;

namespace PELTELOR.ElreVia.Core.Online
{
	[Flags]
	public enum GatewayFlags
	{
		None = 0,
		HIDDEN = 1,
		INVALID = 2
	}
}

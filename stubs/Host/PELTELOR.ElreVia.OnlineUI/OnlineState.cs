// Stands in for the host framework's OnlineState.
using System;

namespace PELTELOR.ElreVia.OnlineUI
{
	public enum OnlineState
	{
		Offline, Online
	}
}

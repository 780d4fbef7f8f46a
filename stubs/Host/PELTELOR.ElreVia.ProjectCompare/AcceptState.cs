// Stands in for the host framework's AcceptState.
using System;

namespace PELTELOR.ElreVia.ProjectCompare
{
	public enum AcceptState
	{
		Off,
		On,
		Accepted,
		NotAccepted
	}
}

// Stands in for the host framework's IPSChange (one change of the project structure).
using System;

namespace PELTELOR.ElreVia.Core.Objects
{
	public interface IPSChange
	{
		IPSNode AffectedNode { get; }

		PSChangeAction Action { get; }
	}
}

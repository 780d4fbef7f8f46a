// Stands in for the host framework's ITargetIdent.
using System;

namespace PELTELOR.ElreVia.Core.Online
{
	public interface ITargetIdent
	{
		uint Type { get; }

		uint Id { get; }

		uint Version { get; }
	}
}

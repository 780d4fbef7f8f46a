// Stands in for the host framework's IDirInfo.
using System;

namespace PELTELOR.ElreVia.Core.Online
{
	public interface IDirInfo
	{
		string Name { get; }

		uint Flag { get; }

		DateTime LastModification { get; }
	}
}

// Stands in for the host framework's IDirInfo3.
using System;

namespace PELTELOR.ElreVia.Core.Online
{
	public interface IDirInfo3 : IDirInfo
	{
		DateTime Creation { get; }

		DateTime LastAccess { get; }

		uint Size { get; }

		AdditionalDirInfo AdditionalDirInfoFlags { get; }
	}
}

// Stands in for the host framework's IBP.

using System;

namespace PELTELOR.ElreVia.Breakpoints
{
	public interface IBP
	{
		long Position { get; }

		int ProjectHandle { get; }

		Guid ObjectGuid { get; }

		bool IsEnabled { get; }
	}
}

// Stands in for the host framework's IAdapter.
using System;

namespace PELTELOR.ElreVia.DeviceObject
{
	public interface IAdapter
	{
		Guid[] Modules { get; }

		int ModulesCount { get; }
	}
}

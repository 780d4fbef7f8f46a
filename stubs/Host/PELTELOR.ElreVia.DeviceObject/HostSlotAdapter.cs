// Stands in for the host framework's slot adapter of a connector: the guids of the devices in its slots.
using System;

namespace PELTELOR.ElreVia.DeviceObject
{
	public class HostSlotAdapter : ISlotAdapter
	{
		public HostSlotAdapter(params Guid[] modules)
		{
			Modules = modules;
		}

		public Guid[] Modules { get; }

		public int ModulesCount => Modules.Length;
	}
}

/*
 * Device-id tests used by this set. A target must be a PLC and pass Devicer.IsDevice with 4096 and
 * one of the family's target ids. A CPU must pass it with 43700 and a CPU id. Any device passing
 * with 43702 is a module, and nothing is a bus device.
 */
namespace NextoXF.NextoDevices
{
	using System.Linq;
	using PELTELOR.ElreVia.Core.Components;
	using PELTELOR.ElreVia.Core.Device;
	using CodeObject;
	using NextoSet;

	[TypeGuid("{5f848ced-7994-4526-86ae-337ff963278a}")]
	internal class NextoXFSetMatchCriteria : INextoSetMatchCriteria
	{
		public bool IsTargetDevice(IDeviceIdentification deviceIdentification)
		{
			if (!Devicer.IsPlcDevice(deviceIdentification))
				return false;

			// ToArray builds a fresh array from the id list on every call.
			return Devicer.IsDevice(deviceIdentification, 4096, NextoXfTargetCpus.TargetDeviceIds.ToArray());
		}

		public bool IsBusDevice(IDeviceIdentification deviceIdentification) => false;

		public bool IsCpuDevice(IDeviceIdentification deviceIdentification)
		{
			return Devicer.IsDevice(deviceIdentification, 43700, NextoXfTargetCpus.CpuDeviceIds.ToArray());
		}

		public bool IsModuleDevice(IDeviceIdentification deviceIdentification) => Devicer.IsDevice(deviceIdentification, 43702);
	}
}

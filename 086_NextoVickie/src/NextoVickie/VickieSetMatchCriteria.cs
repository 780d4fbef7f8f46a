/*
 * Decides which devices belong to one bus-device set. The bus device is the bus-slave type with
 * the given id. CPUs are module-type devices whose id is among the pairs' CPU ids. Modules are any
 * module-type device, or any device the special-module service recognizes. Targets are devices
 * Devicer.IsPlcDevice accepts whose id is among the target ids.
 */
using System.Collections.Generic;
using System.Linq;

using PELTELOR.ElreVia.Core.Device;

using CodeObject;

using NetExtensions;

using NextoSet;

namespace NextoVickie {
	internal class VickieSetMatchCriteria : INextoSetMatchCriteria {
		/// <summary>
		/// Device type numbers passed to Devicer.IsDevice; only the bus check also matches an id.
		/// </summary>
		private const int BusSlaveDeviceType = 40064;
		private const int ModuleDeviceType = 40065;

		private readonly HashSet<string> plcDeviceIds;
		private readonly HashSet<string> cpuDeviceIds;
		private readonly string busDeviceId;

		public VickieSetMatchCriteria(string busDeviceId, IEnumerable<TargetCpuPair> targetCpuPairs) {
			Contracts.RequireArgNotNull(busDeviceId, nameof(busDeviceId));

			// Materialized so the two projections below enumerate the pairs once each, rather than
			// rerunning a query.
			if (targetCpuPairs is not IList<TargetCpuPair>) {
				targetCpuPairs = targetCpuPairs!.ToArray(); }


			this.busDeviceId = busDeviceId;
			// Hash sets drop duplicate ids and give constant-time lookups in the checks below.
			plcDeviceIds = targetCpuPairs.Select(p => p.TargetDeviceId).ToHashSet();
			cpuDeviceIds = targetCpuPairs.Select(p => p.CpuDeviceId).ToHashSet();
		}

		public bool IsTargetDevice(IDeviceIdentification deviceIdentification) {
			return Devicer.IsPlcDevice(deviceIdentification) && plcDeviceIds.Contains(deviceIdentification.Id);
		}

		public bool IsBusDevice(IDeviceIdentification deviceIdentification) {
			return Devicer.IsDevice(deviceIdentification, BusSlaveDeviceType, busDeviceId);
		}

		public bool IsCpuDevice(IDeviceIdentification deviceIdentification) {
			return Devicer.IsDevice(deviceIdentification, ModuleDeviceType) && cpuDeviceIds.Contains(deviceIdentification.Id);
		}

		/// <summary>
		/// No id filter applies here, so any module-type device counts, including one that also
		/// passes IsCpuDevice.
		/// </summary>
		public bool IsModuleDevice(IDeviceIdentification deviceIdentification) {
			var isModule = Devicer.IsDevice(deviceIdentification, ModuleDeviceType);
			var isSpecialModule = AP.Deps.NextoSpecialModule.IsSpecialModule(deviceIdentification);
			return isModule || isSpecialModule;
		}
	}
}

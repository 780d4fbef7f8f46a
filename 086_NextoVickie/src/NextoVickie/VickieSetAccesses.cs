/*
 * Walks a target's device tree down a fixed path: the bus device under the target, then the CPU
 * under that bus device, then the module devices under the CPU. Each level picks children by
 * reading their device identification and asking the match criteria.
 */
using System.Collections.Generic;

using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceObject;

using CodeObject;

using NetExtensions;

using NextoSet;

namespace NextoVickie {
	internal class VickieSetAccesses : INextoSetAccesses {
		private readonly INextoSetMatchCriteria criteria;

		public VickieSetAccesses(INextoSetMatchCriteria criteria) {
			Contracts.RequireArgNotNull(criteria, nameof(criteria));
			this.criteria = criteria;
		}

		public IMetaObjectStub? GetBusDevice(IMetaObjectStub? targetStub) {
			return targetStub.GetChild<IDeviceObject>(IsBusDevice);
		}

		public IMetaObjectStub? GetCpuDevice(IMetaObjectStub? targetStub) {
			// Chains on the bus lookup, so the CPU is searched only among the bus device's
			// children.
			return GetBusDevice(targetStub).GetChild<IDeviceObject>(IsCpuDevice);
		}

		/// <summary>
		/// Yields the CPU first, then its module children, and yields nothing when no CPU is found.
		/// It runs lazily, so the tree is read only when enumerated.
		/// </summary>
		public IEnumerable<IMetaObjectStub> GetModuleDevices(IMetaObjectStub? targetStub) {
			var cpuStub = GetCpuDevice(targetStub);
			if (cpuStub is null) {
				yield break; }

			yield return cpuStub;


			var moduleStubs = cpuStub.GetChildren<IDeviceObject>(IsModuleDevice);

			foreach (var moduleStub in moduleStubs) {
				yield return moduleStub; }
		}


		private bool IsBusDevice(IMetaObjectStub stub) {
			var identification = stub.GetDeviceIdentification();
			return criteria.IsBusDevice(identification);
		}

		private bool IsCpuDevice(IMetaObjectStub stub) {
			var identification = stub.GetDeviceIdentification();
			return criteria.IsCpuDevice(identification);
		}
		
		private bool IsModuleDevice(IMetaObjectStub stub) {
			var identification = stub.GetDeviceIdentification();
			return criteria.IsModuleDevice(identification);
		}
	}
}

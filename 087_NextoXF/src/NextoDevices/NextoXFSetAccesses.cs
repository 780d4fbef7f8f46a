/*
 * Walks a target's object tree with the match criteria. It finds the CPU child of the target, then
 * the module devices under the CPU's connector with module type 60006. Bus devices play no part
 * here, so GetBusDevice returns null.
 */
namespace NextoXF.NextoDevices
{
	using System.Collections.Generic;
	using PELTELOR.ElreVia.Core.Components;
	using PELTELOR.ElreVia.Core.Device;
	using CodeObject;
	using PELTELOR.ElreVia.Core.Objects;
	using PELTELOR.ElreVia.DeviceObject;
	using NextoSet;
	using CommunityToolkit.Diagnostics;

	[TypeGuid("{6beffdbd-3743-4bcf-8cf2-d06f6ef51fd0}")]
	internal class NextoXFSetAccesses : INextoSetAccesses
	{
		private readonly INextoSetMatchCriteria criteria;

		public NextoXFSetAccesses(INextoSetMatchCriteria criteria)
		{
			Guard.IsNotNull(criteria, nameof(criteria));

			this.criteria = criteria;
		}

		public IMetaObjectStub GetBusDevice(IMetaObjectStub targetStub) => null;

		public IMetaObjectStub GetCpuDevice(IMetaObjectStub targetStub) => targetStub.GetChild<IDeviceObject>(IsCpuDevice);

		/// <summary>
		/// Runs lazily, so nothing executes until enumeration starts. The CPU comes first, followed
		/// by each module child of the matching connector. When the target has no CPU, the sequence
		/// is empty.
		/// </summary>
		public IEnumerable<IMetaObjectStub> GetModuleDevices(IMetaObjectStub targetStub)
		{
			var cpuStub = GetCpuDevice(targetStub);
			if (cpuStub == null)
				yield break;

			yield return cpuStub;

			// GetChild returns the child connector that IsBusConnector accepts, which is the one
			// with module type 60006.
			var busConnectorStub = cpuStub.GetChild<IExplicitConnector>(IsBusConnector);
			var deviceStubs = busConnectorStub.GetChildren<IDeviceObject>(IsModuleDevice);
			foreach (var stub in deviceStubs)
				yield return stub;
		}

		private bool IsCpuDevice(IMetaObjectStub stub)
		{
			var id = stub.GetDeviceIdentification();
			return criteria.IsCpuDevice(id);
		}

		private bool IsBusConnector(IMetaObjectStub stub) => stub.To<IExplicitConnector>().ModuleType == 60006;

		private bool IsModuleDevice(IMetaObjectStub stub)
		{
			var id = stub.GetDeviceIdentification();
			return criteria.IsModuleDevice(id);
		}
	}
}

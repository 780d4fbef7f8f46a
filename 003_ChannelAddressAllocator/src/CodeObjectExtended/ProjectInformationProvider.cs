using System.Collections.Generic;
using System.Linq;
using CdsObjectsHelper.Devices;
using CodeBase.Helper;
using CodeObject;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceObject;
using AP = ChannelAddressAllocator.AP;

namespace Nexto.CodeObjectExtended
{
	/// <summary>
	/// Reads the project-wide facts from the parameters of the controller device that a reference
	/// object belongs to.
	/// </summary>
	[TypeGuid("{5DC2370F-92F0-44C3-97EF-018B51ED5FFC}")]
	public sealed class ProjectInformationProvider : IProjectInformationProvider
	{
		private readonly IParameterHelper parameterHelper = new CdsObjectsHelper.Devices.ParameterHelper();

		public bool IsClusterRedundancyEnabledFrom(IMetaObjectStub referenceStub)
		{
			return GetPlcConnectors(referenceStub)
				.Any(connector => parameterHelper.GetBoolValue(connector, RedundancyHelper.EnableClusterRedundancyParameterId, false));
		}

		/// <summary>
		/// Nothing names the high-performance controllers; read plainly, they are the controllers
		/// whose device offers the Enable_Cluster_Redundancy parameter at all, since only those can
		/// run cluster redundancy.
		/// </summary>
		public bool IsHighPerformancePlc(IMetaObjectStub referenceStub)
		{
			return GetPlcConnectors(referenceStub)
				.Any(connector => parameterHelper.GetParameter(connector, RedundancyHelper.EnableClusterRedundancyParameterId) != null);
		}

		private static IEnumerable<IConnector> GetPlcConnectors(IMetaObjectStub referenceStub)
		{
			var plcStub = referenceStub == null ? null : AP.Deps.FinderFactory.CreateFrom(referenceStub).PlcDeviceStub;
			var plcDevice = plcStub.To<IDeviceObject>();
			return plcDevice == null ? Enumerable.Empty<IConnector>() : plcDevice.Connectors.Cast<IConnector>();
		}
	}
}

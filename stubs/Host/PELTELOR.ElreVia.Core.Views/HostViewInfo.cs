// Stands in for the host framework's view information: the factory guid and instance data that a view was opened with.
using System;

namespace PELTELOR.ElreVia.Core.Views
{
	public class HostViewInfo : IViewInfo
	{
		public HostViewInfo(Guid factoryGuid, string instanceData)
		{
			FactoryGuid = factoryGuid;
			InstanceData = instanceData;
		}

		public Guid FactoryGuid { get; }

		public string InstanceData { get; }
	}
}

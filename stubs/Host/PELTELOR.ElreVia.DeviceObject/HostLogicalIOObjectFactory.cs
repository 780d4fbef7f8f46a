// Stands in for the host framework's factory of the logical I/O object.
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.DeviceObject
{
	[TypeGuid("{006c004a-6473-4aa7-bee4-1a7c84cef829}")]
	public class HostLogicalIOObjectFactory : HostObjectFactory<HostLogicalIOObject>
	{
		public HostLogicalIOObjectFactory() : base("Logical I/O")
		{
		}

		public override IObject Create(string[] stBatchArguments)
		{
			return new HostLogicalIOObject();
		}
	}
}

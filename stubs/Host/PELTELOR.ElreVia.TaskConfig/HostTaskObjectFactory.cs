// Stands in for the host framework's task factory.
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.TaskConfig
{
	[TypeGuid("{EBBE0F73-C9FF-42e3-9DF9-113EF094F267}")]
	public class HostTaskObjectFactory : HostObjectFactory<HostTaskObject>
	{
		public HostTaskObjectFactory() : base("Task")
		{
		}

		public override IObject Create(string[] stBatchArguments) => new HostTaskObject();
	}
}

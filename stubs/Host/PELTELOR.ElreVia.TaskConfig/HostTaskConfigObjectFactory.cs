// Stands in for the host framework's task configuration factory.
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.TaskConfig
{
	[TypeGuid("{977AAA11-CA74-4883-9815-218B43EEE295}")]
	public class HostTaskConfigObjectFactory : HostObjectFactory<HostTaskConfigObject>
	{
		public HostTaskConfigObjectFactory() : base("Task Configuration")
		{
		}

		public override IObject Create(string[] stBatchArguments) => new HostTaskConfigObject();
	}
}

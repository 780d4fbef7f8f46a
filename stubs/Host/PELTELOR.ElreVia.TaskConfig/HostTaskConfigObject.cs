// Stands in for the host framework's task configuration object (the task configuration plug-in is not in the repository).
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.TaskConfig
{
	[PELTELOR.ElreVia.Core.Components.TypeGuid("{ae1de277-a207-4a28-9efb-456c06bd52f3}")]
	public class HostTaskConfigObject : HostObject, ITaskConfigObject
	{
	}
}

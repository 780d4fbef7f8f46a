// Stands in for the host framework's task configuration object (the task configuration plug-in is not in the repository).
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.TaskConfig
{
	public class HostTaskConfigObject : HostObject, ITaskConfigObject
	{
	}
}

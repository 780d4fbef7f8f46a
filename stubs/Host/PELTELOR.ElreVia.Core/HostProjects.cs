// Stands in for the host framework's project list: it holds the primary project that is set on it (none until a project is opened).

namespace PELTELOR.ElreVia.Core
{
	public class HostProjects : IProjects
	{
		public IProject PrimaryProject { get; set; }
	}
}

// Stands in for the host framework's task object: it holds the kind and interval set on it; the stand-in keeps no list of called POUs.
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.TaskConfig
{
	public class HostTaskObject : HostObject, ITaskObject
	{
		public KindOfTask KindOf { get; set; }

		public string Interval { get; set; }

		public string IntervalUnit { get; set; }

		public IPouObjectList POUs => null;
	}
}

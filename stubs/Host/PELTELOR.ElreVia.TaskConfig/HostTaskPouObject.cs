// Stands in for the host framework's call of a POU by a task: the POU's name with a comment.
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.TaskConfig
{
	public class HostTaskPouObject : GenericObject2, IPouObject
	{
		[DefaultSerialization("Name")]
		public string Name { get; set; }

		[DefaultSerialization("Id")]
		public long Id { get; set; }

		[DefaultSerialization("Comment")]
		public string Comment { get; set; } = string.Empty;
	}
}

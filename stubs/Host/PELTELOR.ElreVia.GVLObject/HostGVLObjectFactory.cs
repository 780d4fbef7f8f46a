// Stands in for the host framework's GVL factory.
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.GVLObject
{
	[TypeGuid("{5b8aa524-6574-48c0-b33e-215c0dabb02d}")]
	public class HostGVLObjectFactory : HostTextObjectFactory<HostGVLObject>
	{
		public HostGVLObjectFactory() : base("GVL", -1, -1, "VAR_GLOBAL\nEND_VAR\n")
		{
		}
	}
}

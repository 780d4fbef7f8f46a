// Stands in for the host framework's Method factory.
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.MethodObject
{
	[TypeGuid("{5c7d9e1f-2a3b-4c5d-8e7f-9a0b1c2d3e41}")]
	public class HostMethodObjectFactory : HostTextObjectFactory<HostMethodObject>
	{
		public HostMethodObjectFactory() : base("Method", 1, 2, "")
		{
		}
	}
}

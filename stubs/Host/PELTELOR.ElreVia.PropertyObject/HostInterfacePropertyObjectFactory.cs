// Stands in for the host framework's Interface property factory.
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.PropertyObject
{
	[TypeGuid("{1f2a3b4c-5d6e-4f7a-8b8c-9d0e1f2a3b47}")]
	public class HostInterfacePropertyObjectFactory : HostTextObjectFactory<HostInterfacePropertyObject>
	{
		public HostInterfacePropertyObjectFactory() : base("Interface property", 1, -1, "")
		{
		}
	}
}

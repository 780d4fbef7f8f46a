// Stands in for the host framework's Interface factory.
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.InterfaceObject
{
	[TypeGuid("{4c5d2f7e-9a1b-4f3c-8e6d-1a2b3c4d5e60}")]
	public class HostInterfaceObjectFactory : HostTextObjectFactory<HostInterfaceObject>
	{
		public HostInterfaceObjectFactory() : base("Interface", 1, -1, "")
		{
		}
	}
}

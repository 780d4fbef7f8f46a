// Stands in for the host framework's Interface method factory.
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.MethodObject
{
	[TypeGuid("{8c9d0e1f-2a3b-4c4d-8e5f-6a7b8c9d0e13}")]
	public class HostInterfaceMethodObjectFactory : HostTextObjectFactory<HostInterfaceMethodObject>
	{
		public HostInterfaceMethodObjectFactory() : base("Interface method", 1, -1, "")
		{
		}
	}
}

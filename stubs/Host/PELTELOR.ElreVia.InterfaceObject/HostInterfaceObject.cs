// Stands in for the host framework's Interface object: its contents are text.
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.InterfaceObject
{
	[TypeGuid("{6654496c-404d-479a-aad2-8551054e5f1e}")]
	public class HostInterfaceObject : HostTextObject, IInterfaceObject
	{
		public HostInterfaceObject() : base(true, false)
		{
		}
	}
}

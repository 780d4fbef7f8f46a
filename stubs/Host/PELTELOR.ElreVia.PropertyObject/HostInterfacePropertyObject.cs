// Stands in for the host framework's Interface property object: its contents are text.
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.PropertyObject
{
	[TypeGuid("{0e1f2a3b-4c5d-4e6f-9a7b-8c9d0e1f2a36}")]
	public class HostInterfacePropertyObject : HostTextObject, IInterfacePropertyObject
	{
		public HostInterfacePropertyObject() : base(true, false)
		{
		}
	}
}

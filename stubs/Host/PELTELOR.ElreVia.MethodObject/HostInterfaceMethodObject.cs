// Stands in for the host framework's Interface method object: its contents are text.
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.MethodObject
{
	[TypeGuid("{7b8c9d0e-1f2a-4b3c-9d4e-5f6a7b8c9d02}")]
	public class HostInterfaceMethodObject : HostTextObject, IInterfaceMethodObject
	{
		public HostInterfaceMethodObject() : base(true, false)
		{
		}
	}
}

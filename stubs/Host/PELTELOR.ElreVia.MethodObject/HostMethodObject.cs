// Stands in for the host framework's Method object: its contents are text.
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.MethodObject
{
	[TypeGuid("{f8a58466-d7f6-439f-bbb8-d4600e41d099}")]
	public class HostMethodObject : HostTextObject, IPOUMethodObject
	{
		public HostMethodObject() : base(true, true)
		{
		}
	}
}

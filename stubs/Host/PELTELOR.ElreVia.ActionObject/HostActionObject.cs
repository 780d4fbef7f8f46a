// Stands in for the host framework's Action object: its contents are text.
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.ActionObject
{
	[TypeGuid("{8ac092e5-3128-4e26-9e7e-11475e8086cc}")]
	public class HostActionObject : HostTextObject, IActionObject
	{
		public HostActionObject() : base(false, true)
		{
		}
	}
}

// Stands in for the host framework's Property object: its contents are text.
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.PropertyObject
{
	[TypeGuid("{5a7a3c2d-8e9f-4a0b-b1c2-d3e4f5a6b704}")]
	public class HostPropertyObject : HostTextObject, IPropertyObject
	{
		public HostPropertyObject() : base(true, false)
		{
		}
	}
}

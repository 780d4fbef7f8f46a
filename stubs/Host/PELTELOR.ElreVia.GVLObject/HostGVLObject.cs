// Stands in for the host framework's GVL object: its contents are text.
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.GVLObject
{
	[TypeGuid("{ffbfa93a-b94d-45fc-a329-229860183b1d}")]
	public class HostGVLObject : HostTextObject, IGVLObject
	{
		public HostGVLObject() : base(true, false)
		{
		}
	}
}

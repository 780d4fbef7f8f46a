// Stands in for the host framework's DUT object: its contents are text.
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.DUTObject
{
	[TypeGuid("{2db5746d-d284-4425-9f7f-2663a34b0ebc}")]
	public class HostDUTObject : HostTextObject, IDUTObject
	{
		public HostDUTObject() : base(true, false)
		{
		}
	}
}

// Stands in for the host framework's DUT factory.
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.DUTObject
{
	[TypeGuid("{661FEE33-9787-4975-9672-A21A5E4D3FB2}")]
	public class HostDUTObjectFactory : HostTextObjectFactory<HostDUTObject>
	{
		public HostDUTObjectFactory() : base("DUT", 1, -1, "TYPE DUT :\nSTRUCT\nEND_STRUCT\nEND_TYPE\n")
		{
		}
	}
}

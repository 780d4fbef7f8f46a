// Stands in for the host framework's Action factory.
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.ActionObject
{
	[TypeGuid("{2a3b4c5d-6e7f-4a8b-9c9d-0e1f2a3b4c58}")]
	public class HostActionObjectFactory : HostTextObjectFactory<HostActionObject>
	{
		public HostActionObjectFactory() : base("Action", -1, 0, "")
		{
		}
	}
}

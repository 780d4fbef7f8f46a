// Stands in for the host framework's factory of network implementations (FBD, LD and IL bodies).
// It bears the guid by which 004 and 102 name the FBD language.
using System.Drawing;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.ImplementationObject;

namespace PELTELOR.ElreVia.NWLObject
{
	[TypeGuid("{c2e2244b-c806-41b4-8ad3-7a0e25ce1393}")]
	public class HostNWLImplementationObjectFactory : IImplementationObjectFactory
	{
		public string Name => "Function Block Diagram (FBD)";

		public string Description => Name;

		public Icon SmallIcon => null;

		public Icon LargeIcon => null;

		public IImplementationObject Create() => new HostNWLImplementationObject { DefaultViewMode = "Fbd" };
	}
}

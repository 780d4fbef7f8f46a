// Stands in for the host framework's factory of network implementations (FBD, LD and IL bodies).
using System.Drawing;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.ImplementationObject;

namespace PELTELOR.ElreVia.NWLObject
{
	[TypeGuid("{6a1b0f54-8c1e-4c56-9f0e-0b2d1c8e7a31}")]
	public class HostNWLImplementationObjectFactory : IImplementationObjectFactory
	{
		public string Name => "Function Block Diagram (FBD)";

		public string Description => Name;

		public Icon SmallIcon => null;

		public Icon LargeIcon => null;

		public IImplementationObject Create() => new HostNWLImplementationObject { DefaultViewMode = "Fbd" };
	}
}

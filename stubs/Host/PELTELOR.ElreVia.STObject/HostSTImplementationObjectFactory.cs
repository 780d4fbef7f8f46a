// Stands in for the host framework's factory of structured-text implementations.
using System.Drawing;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.ImplementationObject;

namespace PELTELOR.ElreVia.STObject
{
	[TypeGuid("{cc393387-a21c-4f68-a3e3-84c36951965d}")]
	public class HostSTImplementationObjectFactory : IImplementationObjectFactory
	{
		public string Name => "Structured Text (ST)";

		public string Description => Name;

		public Icon SmallIcon => null;

		public Icon LargeIcon => null;

		public IImplementationObject Create() => new HostSTImplementationObject();
	}
}

// Stands in for the host framework's Property factory.
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.PropertyObject
{
	[TypeGuid("{9d0e1f2a-3b4c-4d5e-8f6a-7b8c9d0e1f25}")]
	public class HostPropertyObjectFactory : HostTextObjectFactory<HostPropertyObject>
	{
		public HostPropertyObjectFactory() : base("Property", 1, -1, "")
		{
		}
	}
}

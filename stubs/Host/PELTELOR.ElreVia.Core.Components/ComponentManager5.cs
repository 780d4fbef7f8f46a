// Stands in for the host framework's ComponentManager5: the program's start builds it; its plug-in cache holds the loaded assemblies of the product, and it creates every [SystemInterface] class as a system instance.

namespace PELTELOR.ElreVia.Core.Components
{
	public class ComponentManager5 : ComponentManager3
	{
		public ComponentManager5()
		{
		}
	}
}

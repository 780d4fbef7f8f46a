// Stands in for the host framework's ComponentManager3: the component manager that the plug-in installer builds (the plug-in cache, installation and profile checks are the base class's).

namespace PELTELOR.ElreVia.Core.Components
{
	public class ComponentManager3 : ComponentManager
	{
		public ComponentManager3()
		{
		}
	}
}

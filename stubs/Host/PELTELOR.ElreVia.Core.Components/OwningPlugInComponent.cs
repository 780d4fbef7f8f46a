// Stands in for the host framework's OwningPlugInComponent: the plug-in that holds a component class.

namespace PELTELOR.ElreVia.Core.Components
{
	public class OwningPlugInComponent
	{
		public OwningPlugInComponent(PlugInName plugInName)
		{
			PlugInName = plugInName;
		}

		public PlugInName PlugInName { get; }
	}
}

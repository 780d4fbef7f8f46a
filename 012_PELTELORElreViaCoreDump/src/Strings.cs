/*
 * Creates the ResourceManager for this assembly's embedded PELTELOR.ElreVia.CoreDump.Strings
 * resources on first use and keeps it.
 */
using System.Resources;

namespace PELTELOR.ElreVia.CoreDump
{
	internal static class Strings
	{
		static ResourceManager s_resourceManager;

		internal static ResourceManager ResourceManager
		{
			get
			{
				if (s_resourceManager == null)
					s_resourceManager = new ResourceManager("PELTELOR.ElreVia.CoreDump.Strings", typeof(Strings).Assembly);
				return s_resourceManager;
			}
		}
	}
}

// Stands in for the host framework's PlugInInformation: what the plug-in cache knows of one installed plug-in.

namespace PELTELOR.ElreVia.Core.Components
{
	public class PlugInInformation
	{
		public PlugInInformation(PlugInName name, string title, string fileName)
		{
			Name = name;
			Title = title;
			FileName = fileName;
		}

		public PlugInName Name { get; }

		public string Title { get; }

		public string FileName { get; }
	}
}

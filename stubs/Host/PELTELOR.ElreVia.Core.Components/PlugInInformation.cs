// Stands in for the host framework's PlugInInformation: what the plug-in cache knows of one installed plug-in.
using System.Collections.Generic;
using System.Linq;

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

		public string Company { get; set; }

		/// <summary>
		/// The component classes of the plug-in's assembly (those of a loaded assembly only).
		/// </summary>
		public TypeInformation[] TypeInfos => TypeInfosFast.ToArray();

		public IEnumerable<TypeInformation> TypeInfosFast => ComponentManager.Singleton.ComponentTypes
			.Where(t => t.Assembly.Location == FileName)
			.Select(t => new TypeInformation(t, new OwningPlugInComponent(Name)));
	}
}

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
			_stCodeBase = fileName;
		}

		/// <summary>
		/// Where the plug-in's assembly lies.
		/// </summary>
		private readonly string _stCodeBase;

		public PlugInName Name { get; }

		public string Title { get; }

		public string FileName => _stCodeBase;

		public string Company { get; set; }

		/// <summary>
		/// The component classes of the plug-in's assembly, which is loaded when they are asked for.
		/// </summary>
		public TypeInformation[] TypeInfos => TypeInfosFast.ToArray();

		public IEnumerable<TypeInformation> TypeInfosFast => ComponentManager.Singleton.GetPlugInTypes(_stCodeBase)
			.Select(t => new TypeInformation(t, new OwningPlugInComponent(Name)));
	}
}

// Stands in for the host framework's persistent variable: it holds the name and types set on it.
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.RecipeManObject
{
	[TypeGuid("{6B0C3E4F-2D71-4E0A-9C55-3A8E1F20B7D4}")]
	public class PersistentVariable : IPersistentVariable
	{
		public string Name { get; set; }

		public string Type { get; set; }

		public string TypeUserdef { get; set; }
	}
}

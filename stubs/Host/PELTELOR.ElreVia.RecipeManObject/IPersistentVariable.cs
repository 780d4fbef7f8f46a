// Stands in for the host framework's IPersistentVariable.
namespace PELTELOR.ElreVia.RecipeManObject
{
	public interface IPersistentVariable
	{
		string Name { get; set; }

		string Type { get; set; }

		string TypeUserdef { get; set; }
	}
}

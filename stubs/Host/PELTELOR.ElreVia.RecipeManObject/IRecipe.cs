// Stands in for the host framework's IRecipe.
namespace PELTELOR.ElreVia.RecipeManObject
{
	public interface IRecipe
	{
		string Name { get; }
	}
}

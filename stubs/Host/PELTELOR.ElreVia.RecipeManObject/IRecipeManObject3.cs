// Stands in for the host framework's IRecipeManObject3.
namespace PELTELOR.ElreVia.RecipeManObject
{
	public interface IRecipeManObject3 : IRecipeManObject
	{
		bool RecipesInPlc { get; set; }
	}
}

// Stands in for the host framework's IRecipeDefinitionObject2.
namespace PELTELOR.ElreVia.RecipeManObject
{
	public interface IRecipeDefinitionObject2 : IRecipeDefinitionObject
	{
		IRecipe CreateRecipe(string stName);

		IRecipeVariable CreateVariable();

		IRecipeDefinitionOnlineAccess CreateOnlineAccess();
	}
}

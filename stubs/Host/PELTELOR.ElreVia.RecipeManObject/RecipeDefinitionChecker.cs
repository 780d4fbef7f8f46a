// Stands in for the host framework's RecipeDefinitionChecker: checking the variables' types needs the recipe manager's compiled types, which are not rebuilt, so it reports nothing.
namespace PELTELOR.ElreVia.RecipeManObject
{
	public class RecipeDefinitionChecker
	{
		public void CheckForInvalidTypesToMessageStorage(IRecipeDefinitionObject rdo)
		{
		}
	}
}

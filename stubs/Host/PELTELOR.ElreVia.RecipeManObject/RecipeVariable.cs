// Stands in for the host framework's recipe variable: it holds the variable name set on it.
namespace PELTELOR.ElreVia.RecipeManObject
{
	public class RecipeVariable : IRecipeVariable
	{
		public string VariableName { get; set; }
	}
}

// Stands in for the host framework's IRecipeVariable.
namespace PELTELOR.ElreVia.RecipeManObject
{
	public interface IRecipeVariable
	{
		string VariableName { get; set; }
	}
}

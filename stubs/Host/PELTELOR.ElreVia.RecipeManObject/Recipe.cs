// Stands in for the host framework's recipe: it holds its name.
namespace PELTELOR.ElreVia.RecipeManObject
{
	public class Recipe : IRecipe
	{
		public Recipe(string stName)
		{
			Name = stName;
		}

		public string Name { get; }
	}
}

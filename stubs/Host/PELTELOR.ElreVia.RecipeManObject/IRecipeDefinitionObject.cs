// Stands in for the host framework's IRecipeDefinitionObject.
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.RecipeManObject
{
	public interface IRecipeDefinitionObject : IObject
	{
		IList<IRecipe> Recipes { get; }

		IList<IRecipeVariable> Variables { get; }
	}
}

// Stands in for the host framework's IRecipeManObject.
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.RecipeManObject
{
	public interface IRecipeManObject : IObject
	{
	}
}

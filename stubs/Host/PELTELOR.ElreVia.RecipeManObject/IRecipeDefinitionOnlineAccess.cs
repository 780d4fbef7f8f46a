// Stands in for the host framework's IRecipeDefinitionOnlineAccess.
using System;

namespace PELTELOR.ElreVia.RecipeManObject
{
	public interface IRecipeDefinitionOnlineAccess : IDisposable
	{
		void WriteRecipe(string stRecipeName, int nTimeout, bool bWait);

		void ReadToRecipe(string stRecipeName, int nTimeout, string[] variableNames);
	}
}

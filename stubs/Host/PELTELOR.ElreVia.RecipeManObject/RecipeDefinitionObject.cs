// Stands in for the host framework's recipe definition object: it holds its recipes and variables; the controller's values are not reached (the online layer is not rebuilt), so it gives no online access.
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.RecipeManObject
{
	public class RecipeDefinitionObject : IRecipeDefinitionObject2
	{
		public IMetaObject MetaObject { get; set; }

		public IUniqueIdGenerator UniqueIdGenerator { get; set; }

		public IEmbeddedObject[] EmbeddedObjects { get; } = new IEmbeddedObject[0];

		public string GetPositionText(long nPosition)
		{
			return null;
		}

		public IList<IRecipe> Recipes { get; } = new List<IRecipe>();

		public IList<IRecipeVariable> Variables { get; } = new List<IRecipeVariable>();

		public IRecipe CreateRecipe(string stName)
		{
			return new Recipe(stName);
		}

		public IRecipeVariable CreateVariable()
		{
			return new RecipeVariable();
		}

		public IRecipeDefinitionOnlineAccess CreateOnlineAccess()
		{
			return null;
		}

		public bool CanRename => true;

		public bool AcceptsParentObject(IObject parentObject) => true;

		public bool CheckName(string stName) => !string.IsNullOrEmpty(stName);

		/// <summary>
		/// The object holds no text content.
		/// </summary>
		public string GetContentString(ref long nPosition, ref int nLength, bool bWord)
		{
			return string.Empty;
		}
	}
}

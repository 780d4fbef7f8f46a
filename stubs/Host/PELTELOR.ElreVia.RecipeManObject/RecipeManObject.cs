// Stands in for the host framework's recipe manager object: it holds what is set on it.
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.RecipeManObject
{
	public class RecipeManObject : IRecipeManObject3
	{
		public IMetaObject MetaObject { get; set; }

		public IUniqueIdGenerator UniqueIdGenerator { get; set; }

		public IEmbeddedObject[] EmbeddedObjects { get; } = new IEmbeddedObject[0];

		public string GetPositionText(long nPosition)
		{
			return null;
		}

		public bool RecipesInPlc { get; set; } = true;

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

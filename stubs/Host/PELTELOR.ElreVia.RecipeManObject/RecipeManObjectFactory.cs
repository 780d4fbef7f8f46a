// Stands in for the host framework's factory of the RecipeManObject stand-in.
using System;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.RecipeManObject
{
	[TypeGuid("{E0FF89FC-3462-44FD-9A21-620B3680F5E6}")]
	public class RecipeManObjectFactory : IObjectFactory
	{
		public string Name => "Recipe Manager";

		public string Description => "Recipe Manager";

		public Type ObjectType => typeof(RecipeManObject);

		public string ObjectBaseName => "Recipe Manager";

		public Guid Namespace => Guid.Empty;

		public IObject Create()
		{
			return new RecipeManObject();
		}

		public IObject Create(string[] stBatchArguments)
		{
			return Create();
		}

		public void ObjectCreated(int nProjectHandle, Guid guidObject)
		{
		}

		public bool AcceptsParentObject(IObject parentObject) => true;
	}
}

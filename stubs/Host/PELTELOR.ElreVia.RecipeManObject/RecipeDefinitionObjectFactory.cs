// Stands in for the host framework's factory of the RecipeDefinitionObject stand-in.
using System;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.RecipeManObject
{
	[TypeGuid("{9A012DC5-D96A-468E-B79B-735DAE2DBD47}")]
	public class RecipeDefinitionObjectFactory : IObjectFactory
	{
		public string Name => "Recipe Definition";

		public string Description => "Recipe Definition";

		public Type ObjectType => typeof(RecipeDefinitionObject);

		public string ObjectBaseName => "Recipe Definition";

		public Guid Namespace => Guid.Empty;

		public IObject Create()
		{
			return new RecipeDefinitionObject();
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

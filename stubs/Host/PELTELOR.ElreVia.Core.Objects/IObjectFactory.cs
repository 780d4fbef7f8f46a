// Stands in for the host framework's IObjectFactory.
using System;

namespace PELTELOR.ElreVia.Core.Objects
{
	public interface IObjectFactory
	{
		string Name { get; }

		string Description { get; }

		Type ObjectType { get; }

		IObject Create();

		IObject Create(params string[] stBatchArguments);

		string ObjectBaseName { get; }

		Guid Namespace { get; }

		void ObjectCreated(int nProjectHandle, Guid guidObject);

		bool AcceptsParentObject(IObject parentObject);
	}
}

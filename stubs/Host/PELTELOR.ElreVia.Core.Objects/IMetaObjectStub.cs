// Stands in for the host framework's IMetaObjectStub.
using System;

namespace PELTELOR.ElreVia.Core.Objects
{
	public interface IMetaObjectStub
	{
		int ProjectHandle { get; }

		Guid ObjectGuid { get; }

		Guid ParentObjectGuid { get; }

		string Name { get; }

		Type ObjectType { get; }

		Guid[] SubObjectGuids { get; }

		IObjectProperty[] Properties { get; }

		Type[] EmbeddedObjectTypes { get; }

		Guid Namespace { get; }

		IObjectProperty GetProperty(Guid propertyGuid);
	}
}

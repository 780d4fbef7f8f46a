// Stands in for the host framework's IMetaObject.
using System;

namespace PELTELOR.ElreVia.Core.Objects
{
	public interface IMetaObject : IMetaObjectStub
	{
		Guid ObjectGuid { get; }

		int ProjectHandle { get; }

		IObject Object { get; }

		bool IsToModify { get; }

		void AddProperty(IObjectProperty property);

		int Index { get; }

		object Clone();

		void RemoveProperty(Guid propertyGuid);
	}
}

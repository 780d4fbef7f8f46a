// Stands in for the host framework's IObjectManagerUtilities.
using System;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.ObjectManagerUtilities
{
	public interface IObjectManagerUtilities
	{
		IObject[] GetAllObjects(int nProjectHandle, Type objectType);

		IMetaObjectStub FindOwningObject(int nProjectHandle, Guid objectGuid, Type ownerType);
	}
}

// Stands in for the host framework's object manager utilities: they walk the objects of the host object manager stand-in.
using System;
using System.Linq;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.ObjectManagerUtilities
{
	[SystemInterface("PELTELOR.ElreVia.ObjectManagerUtilities.IObjectManagerUtilities")]
	public class HostObjectManagerUtilities : IObjectManagerUtilities
	{
		/// <summary>
		/// The objects of the project whose class is or derives from the given type.
		/// </summary>
		public IObject[] GetAllObjects(int nProjectHandle, Type objectType)
		{
			IObjectManager objectMgr = ComponentManager.Singleton.GetSystemInstance<IObjectManager>();
			return objectMgr.GetAllObjects(nProjectHandle)
				.Select(guid => objectMgr.GetObjectToRead(nProjectHandle, guid).Object)
				.Where(obj => obj != null && objectType.IsInstanceOfType(obj))
				.ToArray();
		}

		/// <summary>
		/// The nearest object above the given one (the object itself first) whose class is or derives from the owner type; null when there is none.
		/// </summary>
		public IMetaObjectStub FindOwningObject(int nProjectHandle, Guid objectGuid, Type ownerType)
		{
			IObjectManager objectMgr = ComponentManager.Singleton.GetSystemInstance<IObjectManager>();
			while (objectGuid != Guid.Empty && objectMgr.ExistsObject(nProjectHandle, objectGuid))
			{
				IMetaObjectStub stub = objectMgr.GetMetaObjectStub(nProjectHandle, objectGuid);
				if (ownerType.IsAssignableFrom(stub.ObjectType))
					return stub;
				objectGuid = stub.ParentObjectGuid;
			}
			return null;
		}
	}
}

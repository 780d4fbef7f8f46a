// Stands in for the host framework's IObjectManager.
using System.IO;

using System;

namespace PELTELOR.ElreVia.Core.Objects
{
	public interface IObjectManager
	{
		bool ExistsAuxiliaryFileEntry(int nProjectHandle, string stName);

		void GetAuxiliaryFileEntry(int nProjectHandle, string stName, Stream stream);

		void PutAuxiliaryFileEntry(int nProjectHandle, string stName, Stream stream);

		event ProjectClosingEventHandler ProjectClosing;

		event ProjectLoadFinishedEventHandler ProjectLoadFinished;

		bool IsLoadProjectFinished(int nProjectHandle, out int nProgress);

		event ProjectSavingEventHandler ProjectSaving;

		IMetaObjectStub GetMetaObjectStub(int nProjectHandle, Guid objectGuid);

		IMetaObject GetObjectToRead(int nProjectHandle, Guid objectGuid);

		IMetaObject GetObjectToModify(int nProjectHandle, Guid objectGuid);

		void SetObject(IMetaObject metaObject, bool bRelease, object tag);

		Guid AddObject(int nProjectHandle, Guid parentObjectGuid, Guid objectGuid, IObject obj, string stName, int nIndex = -1);

		void RemoveObject(int nProjectHandle, Guid objectGuid);

		bool ExistsObject(int nProjectHandle, Guid objectGuid);

		Guid[] GetAllObjects(int nProjectHandle);

		IObjectFactoryManager ObjectFactoryManager { get; }

		Guid[] GetAllObjects(int nProjectHandle, string stName);

		bool IsObjectToModify(IMetaObject metaObject);

		string GetDottedFullName(int nProjectHandle, Guid objectGuid);

		IUndoManager GetUndoManager(int nProjectHandle);

		IMetaObject GetObjectToModify(IMetaObject metaObject);

		void SetObject(IMetaObject metaObject, bool bRelease);

		event ObjectEventHandler ObjectAdded;

		event ObjectModifiedEventHandler ObjectModified;

		event ObjectRemovedEventHandler ObjectRemoved;

		event ObjectCancelEventHandler ObjectRemoving;

		event ObjectRenamedEventHandler ObjectRenamed;

		void RenameObject(int nProjectHandle, Guid objectGuid, string stNewName);

		event ProjectClosedEventHandler ProjectClosed;

		bool GetProfile(int nProjectHandle, out PELTELOR.ElreVia.Core.Components.Profile profile, out string stProfileName);

		event ObjectEventHandler ObjectLoaded;

		event ObjectAddingEventHandler ObjectAdding;

		string GetUniqueName(int nProjectHandle, Guid parentObjectGuid, Guid namespaceGuid, string stName, out Guid conflictGuid);

		bool ExistsProject(int nProjectHandle);
	}
}

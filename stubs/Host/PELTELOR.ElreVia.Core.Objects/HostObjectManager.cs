// Stands in for the host framework's object manager: the system instance of IObjectManager; it keeps the projects' auxiliary file entries in memory.
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.Core.Objects
{
	[SystemInterface("PELTELOR.ElreVia.Core.Objects.IObjectManager")]
	public class HostObjectManager : IObjectManager6, IObjectManager8, IObjectManager9, IObjectManager12, IObjectManager13, IObjectManager14, IObjectManager20, IObjectManager22
	{
		public event ProjectClosingEventHandler ProjectClosing;

		public event ProjectLoadFinishedEventHandler ProjectLoadFinished;

		public event ProjectSavingEventHandler ProjectSaving;

		public event ObjectEventHandler ObjectAdded;

		public event ObjectEventHandler ObjectModifying;

		public event ObjectRemovedEventHandler ObjectRemoved;

		public event ObjectEventHandler ObjectMoved;

		public event ObjectRenamedEventHandler ObjectRenamed;

		public event ObjectCancelEventHandler ObjectModificationRequested;

		public event ObjectCancelEventHandler ObjectRemoving;

		public event ObjectRenamingEventHandler ObjectRenaming;

		/// <summary>
		/// Asks the handlers before an object changes; the reason of a handler that cancels is thrown.
		/// </summary>
		private void Ask(ObjectCancelEventHandler handler, ObjectCancelEventArgs e)
		{
			handler?.Invoke(this, e);
			if (e.IsCancelled)
				throw e.CancelReason;
		}

		public void RenameObject(int nProjectHandle, Guid objectGuid, string stNewName)
		{
			HostMetaObject meta = Find(nProjectHandle, objectGuid);
			ObjectRenamingEventArgs renaming = new ObjectRenamingEventArgs(nProjectHandle, objectGuid, stNewName);
			ObjectRenaming?.Invoke(this, renaming);
			if (renaming.IsCancelled)
				throw renaming.CancelReason;
			string stOldName = meta.Name;
			meta.Name = stNewName;
			ObjectRenamed?.Invoke(this, new ObjectRenamedEventArgs(nProjectHandle, objectGuid, stOldName, stNewName));
		}

		public event ObjectModifiedEventHandler ObjectModified;

		public event ProjectClosedEventHandler ProjectClosed;

		public event ObjectEventHandler ObjectLoaded;

		public event ObjectAddingEventHandler ObjectAdding;

		/// <summary>
		/// The tree of the objects stored under the project handle.
		/// </summary>
		public IProjectStructure GetProjectStructure(int nProjectHandle)
		{
			return new HostProjectStructure(this, nProjectHandle);
		}

		/// <summary>
		/// The handlers of each project's TransactionCompleted, which its project structures share.
		/// </summary>
		internal readonly Dictionary<int, EventHandler<PSChangedEventArgs>> TransactionCompletedHandlers = new Dictionary<int, EventHandler<PSChangedEventArgs>>();

		/// <summary>
		/// Raised by the host's commands once a transaction that changed the project's structure is completed.
		/// </summary>
		public void RaiseTransactionCompleted(int nProjectHandle, params IPSChange[] changes)
		{
			EventHandler<PSChangedEventArgs> handler;
			lock (TransactionCompletedHandlers)
				TransactionCompletedHandlers.TryGetValue(nProjectHandle, out handler);
			handler?.Invoke(GetProjectStructure(nProjectHandle), new PSChangedEventArgs(changes));
		}

		public event EventHandler<LossOfDataWarningEventArgs> LossOfDataWarning;

		public event EventHandler<UnserializableDataErrorEventArgs> UnserializableDataError;

		public event EventHandler<UnknownDataWarningEventArgs> UnknownDataWarning;

		public event ProjectCreatedEventHandler ProjectCreated;

		public event ProjectLoadedEventHandler ProjectLoaded;

		/// <summary>
		/// Raised by the host while it loads or stores a project whose data the current profile cannot hold as it is.
		/// </summary>
		public void RaiseLossOfDataWarning(LossOfDataWarningEventArgs e)
		{
			LossOfDataWarning?.Invoke(this, e);
		}

		public void RaiseUnserializableDataError(UnserializableDataErrorEventArgs e)
		{
			UnserializableDataError?.Invoke(this, e);
		}

		public void RaiseUnknownDataWarning(UnknownDataWarningEventArgs e)
		{
			UnknownDataWarning?.Invoke(this, e);
		}

		public void RaiseProjectCreated(int nProjectHandle)
		{
			ProjectCreated?.Invoke(this, new ProjectCreatedEventArgs(nProjectHandle));
		}

		public void RaiseProjectClosing(int nProjectHandle)
		{
			ProjectClosing?.Invoke(this, new ProjectClosingEventArgs(nProjectHandle));
		}

		/// <summary>
		/// The profile is the one the project was stored with, as the engine's project list holds it.
		/// </summary>
		public bool GetProfile(int nProjectHandle, out Profile profile, out string stProfileName)
		{
			IProject project = ComponentManager.Singleton.GetSystemInstance<IEngine>().Projects.GetProjectByHandle(nProjectHandle);
			if (project == null)
			{
				profile = null;
				stProfileName = null;
				return false;
			}
			return project.GetProfile(out profile, out stProfileName);
		}

		public IProjectConverterFactoryManager ProjectConverterFactoryManager { get; } = new HostProjectConverterFactoryManager();

		/// <summary>
		/// Ends the loading of a project: ProjectLoaded is raised for it, and ProjectLoadFinished the first time.
		/// </summary>
		public void FinishLoadProject(int nProjectHandle)
		{
			ProjectLoaded?.Invoke(this, new ProjectLoadedEventArgs(nProjectHandle));
			RaiseProjectLoadFinished(nProjectHandle);
			// The stand-in loads a project's libraries at once, so they are all in now.
			(ComponentManager.Singleton.TryGetSystemInstance<PELTELOR.ElreVia.LibManObject.ILibraryLoader>() as PELTELOR.ElreVia.LibManObject.HostLibraryLoader)?.RaiseAfterLazyLibraryLoad();
		}

		private readonly HashSet<int> _loadingProjects = new HashSet<int>();

		private readonly HashSet<int> _loadFinishedProjects = new HashSet<int>();

		/// <summary>
		/// Marks a project whose objects are being read in: it has not finished loading until EndLoadProject.
		/// </summary>
		internal void BeginLoadProject(int nProjectHandle)
		{
			lock (_loadingProjects)
				_loadingProjects.Add(nProjectHandle);
		}

		internal void EndLoadProject(int nProjectHandle)
		{
			lock (_loadingProjects)
				_loadingProjects.Remove(nProjectHandle);
		}

		/// <summary>
		/// Raises ProjectLoadFinished once for a project, when it is not being read in.
		/// </summary>
		internal void RaiseProjectLoadFinished(int nProjectHandle)
		{
			lock (_loadingProjects)
			{
				if (_loadingProjects.Contains(nProjectHandle) || !_loadFinishedProjects.Add(nProjectHandle))
					return;
			}
			ProjectLoadFinished?.Invoke(this, new ProjectLoadFinishedEventArgs(nProjectHandle));
		}

		/// <summary>
		/// Tells the language model that the task configuration of the application above a task or task configuration object changed.
		/// </summary>
		private void TellTaskConfigChanged(int nProjectHandle, IObject obj, Guid parentObjectGuid)
		{
			if (!(obj is PELTELOR.ElreVia.TaskConfig.ITaskObject || obj is PELTELOR.ElreVia.TaskConfig.ITaskConfigObject))
				return;
			HostMetaObject meta;
			for (Guid guid = parentObjectGuid; ; guid = meta.ParentObjectGuid)
			{
				lock (_objects)
				{
					if (!_objects.TryGetValue(ObjectKey(nProjectHandle, guid), out meta))
						return;
				}
				if (meta.Object is PELTELOR.ElreVia.ApplicationObject.IApplicationObject)
					break;
			}
			(ComponentManager.Singleton.TryGetSystemInstance<PELTELOR.ElreVia.Core.LanguageModel.ILanguageModelManager>() as PELTELOR.ElreVia.Core.LanguageModel.HostLanguageModelManager)?.RaiseTaskConfigChanged(meta.ObjectGuid);
		}

		public Dictionary<int, ProjectCompressionLevel> CompressionLevels { get; } = new Dictionary<int, ProjectCompressionLevel>();

		public void SetProjectCompressionLevel(int nProjectHandle, ProjectCompressionLevel level)
		{
			CompressionLevels[nProjectHandle] = level;
		}

		/// <summary>
		/// The stand-in keeps objects as they are set on it, so none of them is missing from a profile.
		/// </summary>
		public IEnumerable<Guid> GetUnserializableTypes(int nProjectHandle, Profile profile)
		{
			return new Guid[0];
		}

		private readonly Dictionary<string, byte[]> _auxiliaryFileEntries = new Dictionary<string, byte[]>();

		public bool ExistsAuxiliaryFileEntry(int nProjectHandle, string stName)
		{
			lock (_auxiliaryFileEntries)
				return _auxiliaryFileEntries.ContainsKey(AuxiliaryKey(nProjectHandle, stName));
		}

		public void GetAuxiliaryFileEntry(int nProjectHandle, string stName, Stream stream)
		{
			byte[] data;
			lock (_auxiliaryFileEntries)
			{
				if (!_auxiliaryFileEntries.TryGetValue(AuxiliaryKey(nProjectHandle, stName), out data))
					throw new ArgumentException("The project has no auxiliary file entry " + stName, "stName");
			}
			stream.Write(data, 0, data.Length);
		}

		public void PutAuxiliaryFileEntry(int nProjectHandle, string stName, Stream stream)
		{
			using (MemoryStream copy = new MemoryStream())
			{
				stream.CopyTo(copy);
				lock (_auxiliaryFileEntries)
					_auxiliaryFileEntries[AuxiliaryKey(nProjectHandle, stName)] = copy.ToArray();
			}
		}

		/// <summary>
		/// The auxiliary file entries of the project, by name.
		/// </summary>
		internal Dictionary<string, byte[]> AuxiliaryFileEntriesOf(int nProjectHandle)
		{
			string stPrefix = AuxiliaryKey(nProjectHandle, string.Empty);
			lock (_auxiliaryFileEntries)
				return _auxiliaryFileEntries.Where(entry => entry.Key.StartsWith(stPrefix, StringComparison.Ordinal)).ToDictionary(entry => entry.Key.Substring(stPrefix.Length), entry => entry.Value);
		}

		private readonly Dictionary<string, HostMetaObject> _objects = new Dictionary<string, HostMetaObject>();

		public IObjectFactoryManager ObjectFactoryManager { get; } = new HostObjectFactoryManager();

		/// <summary>
		/// Stores the object under its parent; the object gets its meta object through its MetaObject setter.
		/// </summary>
		public Guid AddObject(int nProjectHandle, Guid parentObjectGuid, Guid objectGuid, IObject obj, string stName, int nIndex)
		{
			ObjectAddingEventArgs adding = new ObjectAddingEventArgs(nProjectHandle, objectGuid, stName, obj);
			ObjectAdding?.Invoke(this, adding);
			if (adding.CancelReason != null)
				throw adding.CancelReason;
			HostMetaObject meta = new HostMetaObject(this, nProjectHandle, objectGuid, parentObjectGuid, stName, obj, false);
			lock (_objects)
			{
				_objects[ObjectKey(nProjectHandle, objectGuid)] = meta;
				HostMetaObject parent;
				if (_objects.TryGetValue(ObjectKey(nProjectHandle, parentObjectGuid), out parent))
				{
					if (nIndex < 0 || nIndex > parent.Children.Count)
						parent.Children.Add(objectGuid);
					else
						parent.Children.Insert(nIndex, objectGuid);
				}
			}
			HostMetaObject.Attach(obj, meta);
			ObjectAdded?.Invoke(this, new ObjectAddedEventArgs(nProjectHandle, objectGuid, null));
			TellTaskConfigChanged(nProjectHandle, obj, parentObjectGuid);
			return objectGuid;
		}

		public void RemoveObject(int nProjectHandle, Guid objectGuid)
		{
			Ask(ObjectRemoving, new ObjectCancelEventArgs(nProjectHandle, objectGuid));
			HostMetaObject meta;
			lock (_objects)
			{
				meta = Find(nProjectHandle, objectGuid);
				foreach (Guid child in meta.Children.ToArray())
					RemoveObject(nProjectHandle, child);
				_objects.Remove(ObjectKey(nProjectHandle, objectGuid));
				HostMetaObject parent;
				if (_objects.TryGetValue(ObjectKey(nProjectHandle, meta.ParentObjectGuid), out parent))
					parent.Children.Remove(objectGuid);
			}
			ObjectRemoved?.Invoke(this, new ObjectRemovedEventArgs(meta));
			TellTaskConfigChanged(nProjectHandle, meta.Object, meta.ParentObjectGuid);
		}

		public bool ExistsProject(int nProjectHandle)
		{
			return ComponentManager.Singleton.GetSystemInstance<IEngine>().Projects.GetProjectByHandle(nProjectHandle) != null;
		}

		/// <summary>
		/// The stand-in loads a project whole when it opens it, so a project has finished loading once its objects are read in.
		/// </summary>
		public bool IsLoadProjectFinished(int nProjectHandle, out int nProgress)
		{
			lock (_loadingProjects)
				nProgress = _loadingProjects.Contains(nProjectHandle) ? 0 : 100;
			return nProgress == 100;
		}

		public bool ExistsObject(int nProjectHandle, Guid objectGuid)
		{
			lock (_objects)
				return _objects.ContainsKey(ObjectKey(nProjectHandle, objectGuid));
		}

		public Guid[] GetAllObjects(int nProjectHandle)
		{
			lock (_objects)
			{
				List<Guid> guids = new List<Guid>();
				foreach (HostMetaObject meta in _objects.Values)
				{
					if (meta.ProjectHandle == nProjectHandle)
						guids.Add(meta.ObjectGuid);
				}
				return guids.ToArray();
			}
		}

		public Guid[] GetAllObjects(int nProjectHandle, string stName)
		{
			lock (_objects)
			{
				List<Guid> guids = new List<Guid>();
				foreach (HostMetaObject meta in _objects.Values)
				{
					if (meta.ProjectHandle == nProjectHandle && meta.Name == stName)
						guids.Add(meta.ObjectGuid);
				}
				return guids.ToArray();
			}
		}

		/// <summary>
		/// The stand-in keeps one storage profile, so there is nothing to upgrade.
		/// </summary>
		public void ForceUpgradeStorageProfile(int nProjectHandle)
		{
		}

		public bool UpgradeStorageProfileWithUserInteraction(int nProjectHandle, Guid objectGuid)
		{
			return true;
		}

		public bool IsObjectToModify(IMetaObject metaObject)
		{
			return metaObject != null && metaObject.IsToModify;
		}

		/// <summary>
		/// The names of the object and its parents, separated by dots.
		/// </summary>
		public string GetDottedFullName(int nProjectHandle, Guid objectGuid)
		{
			HostMetaObject meta = Find(nProjectHandle, objectGuid);
			HostMetaObject parent;
			lock (_objects)
			{
				if (!_objects.TryGetValue(ObjectKey(nProjectHandle, meta.ParentObjectGuid), out parent))
					return meta.Name;
			}
			return GetDottedFullName(nProjectHandle, parent.ObjectGuid) + "." + meta.Name;
		}

		/// <summary>
		/// The stand-in names an object by its path of names from the top, as GetDottedFullName does.
		/// </summary>
		public string GetFullName(int nProjectHandle, Guid objectGuid)
		{
			return GetDottedFullName(nProjectHandle, objectGuid);
		}

		private readonly Dictionary<int, HostUndoManager> _undoManagers = new Dictionary<int, HostUndoManager>();

		public IUndoManager GetUndoManager(int nProjectHandle)
		{
			lock (_undoManagers)
			{
				HostUndoManager undoManager;
				if (!_undoManagers.TryGetValue(nProjectHandle, out undoManager))
					_undoManagers[nProjectHandle] = undoManager = new HostUndoManager();
				return undoManager;
			}
		}

		public IMetaObjectStub GetMetaObjectStub(int nProjectHandle, Guid objectGuid)
		{
			return Find(nProjectHandle, objectGuid);
		}

		public IMetaObject GetObjectToRead(int nProjectHandle, Guid objectGuid)
		{
			return Find(nProjectHandle, objectGuid);
		}

		/// <summary>
		/// The object is handed out for modification as it is stored; SetObject stores it back.
		/// </summary>
		public IMetaObject GetObjectToModify(int nProjectHandle, Guid objectGuid)
		{
			HostMetaObject meta = Find(nProjectHandle, objectGuid);
			Ask(ObjectModificationRequested, new ObjectCancelEventArgs(nProjectHandle, objectGuid));
			ObjectModifying?.Invoke(this, new ObjectEventArgs(nProjectHandle, objectGuid));
			HostMetaObject modify = new HostMetaObject(this, meta.ProjectHandle, meta.ObjectGuid, meta.ParentObjectGuid, meta.Name, meta.Object, true);
			modify.Properties = meta.Properties;
			HostMetaObject.Attach(modify.Object, modify);
			return modify;
		}

		public IMetaObject GetObjectToModify(IMetaObject metaObject)
		{
			return GetObjectToModify(metaObject.ProjectHandle, metaObject.ObjectGuid);
		}

		/// <summary>
		/// Stores the modified object back; the object gets the stored meta object again.
		/// </summary>
		public void SetObject(IMetaObject metaObject, bool bRelease, object tag)
		{
			HostMetaObject meta;
			lock (_objects)
			{
				meta = Find(metaObject.ProjectHandle, metaObject.ObjectGuid);
				meta.Object = metaObject.Object;
				meta.Properties = metaObject.Properties;
				meta.ModificationCounter++;
				HostMetaObject.Attach(meta.Object, meta);
			}
			ObjectModified?.Invoke(this, new ObjectModifiedEventArgs(metaObject.ProjectHandle, metaObject.ObjectGuid));
			TellTaskConfigChanged(meta.ProjectHandle, meta.Object, meta.ParentObjectGuid);
		}

		public void SetObject(IMetaObject metaObject, bool bRelease)
		{
			SetObject(metaObject, bRelease, null);
		}

		/// <summary>
		/// The name itself when no child of the parent has it, else the name with the first free number appended.
		/// </summary>
		public string GetUniqueName(int nProjectHandle, Guid parentObjectGuid, Guid namespaceGuid, string stName, out Guid conflictGuid)
		{
			conflictGuid = Guid.Empty;
			string stUnique = stName;
			for (int i = 1; ; i++)
			{
				Guid conflict = ChildrenOf(nProjectHandle, parentObjectGuid).FirstOrDefault(child => string.Equals(Find(nProjectHandle, child).Name, stUnique, StringComparison.OrdinalIgnoreCase));
				if (conflict == Guid.Empty)
					return stUnique;
				if (conflictGuid == Guid.Empty)
					conflictGuid = conflict;
				stUnique = stName + i;
			}
		}

		private HostMetaObject Find(int nProjectHandle, Guid objectGuid)
		{
			HostMetaObject meta;
			lock (_objects)
			{
				if (!_objects.TryGetValue(ObjectKey(nProjectHandle, objectGuid), out meta))
					throw new ArgumentException("The project holds no object " + objectGuid, "objectGuid");
			}
			return meta;
		}

		/// <summary>
		/// Puts the object under the new parent at the index (appended when the index is out of range).
		/// </summary>
		internal void MoveObject(int nProjectHandle, Guid objectGuid, Guid newParentObjectGuid, int nIndex)
		{
			lock (_objects)
			{
				HostMetaObject meta = Find(nProjectHandle, objectGuid);
				HostMetaObject oldParent, newParent;
				if (_objects.TryGetValue(ObjectKey(nProjectHandle, meta.ParentObjectGuid), out oldParent))
					oldParent.Children.Remove(objectGuid);
				newParent = Find(nProjectHandle, newParentObjectGuid);
				if (nIndex < 0 || nIndex > newParent.Children.Count)
					newParent.Children.Add(objectGuid);
				else
					newParent.Children.Insert(nIndex, objectGuid);
				meta.ParentObjectGuid = newParentObjectGuid;
			}
			ObjectMoved?.Invoke(this, new ObjectEventArgs(nProjectHandle, objectGuid));
		}

		/// <summary>
		/// The objects of the project that have no parent in it.
		/// </summary>
		internal Guid[] TopObjectsOf(int nProjectHandle)
		{
			lock (_objects)
				return _objects.Values.Where(meta => meta.ProjectHandle == nProjectHandle && !_objects.ContainsKey(ObjectKey(nProjectHandle, meta.ParentObjectGuid))).Select(meta => meta.ObjectGuid).ToArray();
		}

		internal Guid[] ChildrenOf(int nProjectHandle, Guid objectGuid)
		{
			lock (_objects)
			{
				HostMetaObject meta;
				return _objects.TryGetValue(ObjectKey(nProjectHandle, objectGuid), out meta) ? meta.Children.ToArray() : new Guid[0];
			}
		}

		private static string ObjectKey(int nProjectHandle, Guid objectGuid)
		{
			return nProjectHandle + "/" + objectGuid;
		}

		private static string AuxiliaryKey(int nProjectHandle, string stName)
		{
			return nProjectHandle + "/" + stName;
		}

		public event PromptEncryptionPasswordEventHandler ProvideEncryptionPassword;

		/// <summary>
		/// Every view of the stand-in shows the project's objects as they are stored.
		/// </summary>
		public IStructuredView GetStructuredView(int nProjectHandle, Guid structuredViewGuid)
		{
			return new HostStructuredView(this, nProjectHandle, structuredViewGuid);
		}

		/// <summary>
		/// The top node of the view: the project's objects as they are stored.
		/// </summary>
		ISVNode IObjectManager6.GetStructuredView(int nProjectHandle, Guid structuredViewGuid)
		{
			return new HostSVNode(this, nProjectHandle, Guid.Empty);
		}

		/// <summary>
		/// The stand-in reads a project's objects at once, so this is never raised.
		/// </summary>
		public event EventHandler ProjectLoading;

		public void SetObject(IMetaObject metaObject)
		{
			SetObject(metaObject, true, null);
		}

		/// <summary>
		/// The passwords of the projects that are stored encrypted; the stand-in writes no project contents.
		/// </summary>
		public Dictionary<int, string> EncryptionPasswords { get; } = new Dictionary<int, string>();

		public void EnableEncryption(int nProjectHandle, string stPassword)
		{
			EncryptionPasswords[nProjectHandle] = stPassword;
		}

		public void DisableEncryption(int nProjectHandle)
		{
			EncryptionPasswords.Remove(nProjectHandle);
		}

		private readonly HashSet<int> _integrityCheckedProjects = new HashSet<int>();

		public void EnableProjectIntegrityCheck(int nProjectHandle)
		{
			_integrityCheckedProjects.Add(nProjectHandle);
		}

		public bool IsProjectIntegrityCheckEnabled(int nProjectHandle)
		{
			return _integrityCheckedProjects.Contains(nProjectHandle);
		}
	}
}

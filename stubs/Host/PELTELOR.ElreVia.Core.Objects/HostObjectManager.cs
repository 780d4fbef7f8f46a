// Stands in for the host framework's object manager: the system instance of IObjectManager; it keeps the projects' auxiliary file entries in memory.
using System;
using System.Collections.Generic;
using System.IO;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.Core.Objects
{
	[SystemInterface("PELTELOR.ElreVia.Core.Objects.IObjectManager")]
	public class HostObjectManager : IObjectManager8
	{
		public event ProjectClosingEventHandler ProjectClosing;

		public event ProjectLoadFinishedEventHandler ProjectLoadFinished;

		public event ProjectSavingEventHandler ProjectSaving;

		public event ObjectEventHandler ObjectAdded;

		public event ObjectEventHandler ObjectModifying;

		public event ObjectRemovedEventHandler ObjectRemoved;

		/// <summary>
		/// The stand-in keeps no project structure (no tree of views over the objects).
		/// </summary>
		public IProjectStructure GetProjectStructure(int nProjectHandle)
		{
			return null;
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

		private readonly Dictionary<string, HostMetaObject> _objects = new Dictionary<string, HostMetaObject>();

		public IObjectFactoryManager ObjectFactoryManager { get; } = new HostObjectFactoryManager();

		/// <summary>
		/// Stores the object under its parent; the object gets its meta object through its MetaObject setter.
		/// </summary>
		public Guid AddObject(int nProjectHandle, Guid parentObjectGuid, Guid objectGuid, IObject obj, string stName, int nIndex)
		{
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
			return objectGuid;
		}

		public void RemoveObject(int nProjectHandle, Guid objectGuid)
		{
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
			ObjectModifying?.Invoke(this, new ObjectEventArgs(nProjectHandle, objectGuid));
			return new HostMetaObject(this, meta.ProjectHandle, meta.ObjectGuid, meta.ParentObjectGuid, meta.Name, meta.Object, true);
		}

		public void SetObject(IMetaObject metaObject, bool bRelease, object tag)
		{
			lock (_objects)
			{
				HostMetaObject meta = Find(metaObject.ProjectHandle, metaObject.ObjectGuid);
				meta.Object = metaObject.Object;
				HostMetaObject.Attach(meta.Object, meta);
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
	}
}

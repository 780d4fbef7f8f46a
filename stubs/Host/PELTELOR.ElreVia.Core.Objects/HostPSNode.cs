// Stands in for the host framework's project structure node: one object of the host object manager stand-in, found by its project handle and guid.
using System;
using System.Linq;
using PELTELOR.ElreVia.Core;

namespace PELTELOR.ElreVia.Core.Objects
{
	public class HostPSNode : IPSNode
	{
		private readonly HostObjectManager _manager;

		public HostPSNode(HostObjectManager manager, int nProjectHandle, Guid objectGuid)
		{
			_manager = manager;
			ProjectHandle = nProjectHandle;
			ObjectGuid = objectGuid;
		}

		public int ProjectHandle { get; }

		public Guid ObjectGuid { get; }

		private IMetaObjectStub Stub
		{
			get { return _manager.GetMetaObjectStub(ProjectHandle, ObjectGuid); }
		}

		public IObject GetObject(bool bToModify)
		{
			return bToModify ? _manager.GetObjectToModify(ProjectHandle, ObjectGuid).Object : _manager.GetObjectToRead(ProjectHandle, ObjectGuid).Object;
		}

		public IPSNode AddNode(Guid objectGuid, IObject obj, string stName, int nIndex = -1)
		{
			_manager.AddObject(ProjectHandle, ObjectGuid, objectGuid, obj, stName, nIndex);
			return new HostPSNode(_manager, ProjectHandle, objectGuid);
		}

		public void Move(IPSNode newParent, int nIndex)
		{
			_manager.MoveObject(ProjectHandle, ObjectGuid, newParent.ObjectGuid, nIndex);
		}

		public IPSNode ParentNode
		{
			get
			{
				Guid parentGuid = Stub.ParentObjectGuid;
				return _manager.ExistsObject(ProjectHandle, parentGuid) ? new HostPSNode(_manager, ProjectHandle, parentGuid) : null;
			}
		}

		public IPSNode[] GetNodes()
		{
			return Stub.SubObjectGuids.Select(guid => (IPSNode)new HostPSNode(_manager, ProjectHandle, guid)).ToArray();
		}

		public Type ObjectType
		{
			get { return Stub.ObjectType; }
		}

		public bool IsFolder
		{
			get { return typeof(IFolderObject).IsAssignableFrom(ObjectType); }
		}

		/// <summary>
		/// The stand-in's objects have no aliases, so both forms are the object's name.
		/// </summary>
		public string GetName(bool bWithAlias)
		{
			return Stub.Name;
		}

		public Type[] EmbeddedObjectTypes
		{
			get { return Stub.EmbeddedObjectTypes; }
		}

		/// <summary>
		/// The place of the node among its parent's children, or -1 at the top of the project.
		/// </summary>
		public int Index
		{
			get
			{
				IPSNode parent = ParentNode;
				return parent == null ? -1 : Array.IndexOf(_manager.GetMetaObjectStub(ProjectHandle, parent.ObjectGuid).SubObjectGuids, ObjectGuid);
			}
		}

		public string GetDottedFullName()
		{
			return _manager.GetDottedFullName(ProjectHandle, ObjectGuid);
		}

		public void Remove()
		{
			_manager.RemoveObject(ProjectHandle, ObjectGuid);
		}

		public void Rename(string stNewName)
		{
			_manager.RenameObject(ProjectHandle, ObjectGuid, stNewName);
		}

		/// <summary>
		/// The depth of the node: 0 at the top of the project, so that an application below a device's PLC logic stands at 2.
		/// </summary>
		public int GetLevel()
		{
			IPSNode parent = ParentNode;
			return parent == null ? 0 : parent.GetLevel() + 1;
		}

		/// <summary>
		/// Adds the objects written by CopyToStream under this node, keeping their guids and names; the top ones go before the given
		/// node, or at the end without one.
		/// </summary>
		public void PasteFromStream(System.IO.Stream stream, IPSNode insertBefore, object context)
		{
			HostProjectContents contents = (HostProjectContents)HostArchiveValues.Read(System.Xml.Linq.XElement.Load(stream));
			int nIndex = insertBefore == null ? -1 : insertBefore.Index;
			foreach (HostStoredObject stored in contents.Objects.Where(stored => stored.Object != null))
			{
				bool bTop = stored.ParentObjectGuid == Guid.Empty;
				_manager.AddObject(ProjectHandle, bTop ? ObjectGuid : stored.ParentObjectGuid, stored.ObjectGuid, stored.Object, stored.Name, bTop && nIndex >= 0 ? nIndex++ : -1);
			}
		}

		public override bool Equals(object obj)
		{
			HostPSNode other = obj as HostPSNode;
			return other != null && other.ProjectHandle == ProjectHandle && other.ObjectGuid == ObjectGuid;
		}

		public override int GetHashCode()
		{
			return ProjectHandle ^ ObjectGuid.GetHashCode();
		}
	}
}

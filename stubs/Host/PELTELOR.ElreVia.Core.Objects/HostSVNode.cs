// Stands in for the host framework's node of a structured view: one object of the host object manager stand-in, or the project's top
// (the empty guid).
using System;
using System.Linq;

namespace PELTELOR.ElreVia.Core.Objects
{
	public class HostSVNode : ISVNode
	{
		private readonly HostObjectManager _manager;

		public HostSVNode(HostObjectManager manager, int nProjectHandle, Guid objectGuid)
		{
			_manager = manager;
			ProjectHandle = nProjectHandle;
			ObjectGuid = objectGuid;
		}

		public int ProjectHandle { get; }

		public Guid ObjectGuid { get; }

		public Type ObjectType
		{
			get { return ObjectGuid == Guid.Empty ? null : _manager.GetMetaObjectStub(ProjectHandle, ObjectGuid).ObjectType; }
		}

		public ISVNode[] Children
		{
			get
			{
				Guid[] children = ObjectGuid == Guid.Empty ? _manager.TopObjectsOf(ProjectHandle) : _manager.ChildrenOf(ProjectHandle, ObjectGuid);
				return children.Select(child => (ISVNode)new HostSVNode(_manager, ProjectHandle, child)).ToArray();
			}
		}

		public ISVNode Parent
		{
			get { return ObjectGuid == Guid.Empty ? null : new HostSVNode(_manager, ProjectHandle, _manager.GetMetaObjectStub(ProjectHandle, ObjectGuid).ParentObjectGuid); }
		}

		public string Name => GetMetaObjectStub()?.Name;

		public IMetaObjectStub GetMetaObjectStub()
		{
			return ObjectGuid == Guid.Empty ? null : _manager.GetMetaObjectStub(ProjectHandle, ObjectGuid);
		}

		public IMetaObject GetObjectToRead()
		{
			return ObjectGuid == Guid.Empty ? null : _manager.GetObjectToRead(ProjectHandle, ObjectGuid);
		}

		public ISVNode AddObject(Guid objectGuid, IObject obj, string stName, int nIndex)
		{
			_manager.AddObject(ProjectHandle, ObjectGuid, objectGuid, obj, stName, nIndex);
			return new HostSVNode(_manager, ProjectHandle, objectGuid);
		}
	}
}

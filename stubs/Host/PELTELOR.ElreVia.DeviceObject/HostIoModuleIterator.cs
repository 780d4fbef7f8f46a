// Stands in for the host framework's module iterator: walks the tree of connectors. A connector's children are the connectors of its
// device whose host path is its id and, for a parent connector, the child connectors of the same interface of the devices below its
// device in the project; its parent is the connector that holds it so.
using System;
using System.Collections.Generic;
using System.Linq;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.DeviceObject
{
	public class HostIoModuleIterator : IIoModuleIterator
	{
		private IConnector _current;

		public HostIoModuleIterator(IConnector connector)
		{
			_current = connector;
		}

		public IIoModule Current => new HostIoModule(_current);

		public bool MoveToFirstChild() => MoveTo(ChildrenOf(_current).FirstOrDefault());

		public bool MoveToParent() => MoveTo(ParentOf(_current));

		public bool MoveToNextSibling()
		{
			IConnector parent = ParentOf(_current);
			if (parent == null)
				return false;
			List<IConnector> siblings = ChildrenOf(parent).ToList();
			int nIndex = siblings.FindIndex(c => Same(c, _current));
			return nIndex >= 0 && MoveTo(siblings.ElementAtOrDefault(nIndex + 1));
		}

		private bool MoveTo(IConnector connector)
		{
			if (connector == null)
				return false;
			_current = connector;
			return true;
		}

		public void Dispose()
		{
		}

		private static bool Same(IConnector a, IConnector b) =>
			a.ConnectorId == b.ConnectorId && a.GetDeviceObject()?.MetaObject?.ObjectGuid == b.GetDeviceObject()?.MetaObject?.ObjectGuid;

		private static bool Fits(IConnector parent, IConnector child) =>
			child.ConnectorRole == ConnectorRole.Child && (child.Interface == parent.Interface || ((parent as IConnector7)?.AdditionalInterfaces?.Contains(child.Interface) ?? false));

		private static IEnumerable<IConnector> ConnectorsOf(IDeviceObject device) =>
			device?.Connectors == null ? Enumerable.Empty<IConnector>() : device.Connectors.Cast<IConnector>();

		public static IEnumerable<IConnector> ChildrenOf(IConnector connector)
		{
			IDeviceObject device = connector.GetDeviceObject();
			foreach (IConnector sub in ConnectorsOf(device).Where(c => c.HostPath == connector.ConnectorId && c.ConnectorId != connector.ConnectorId))
				yield return sub;
			IMetaObject meta = device?.MetaObject;
			if (connector.ConnectorRole != ConnectorRole.Parent || meta == null)
				yield break;
			IObjectManager objectMgr = ComponentManager.Singleton.GetSystemInstance<IObjectManager>();
			foreach (Guid child in meta.SubObjectGuids)
				foreach (IConnector sub in ConnectorsOf(objectMgr.GetObjectToRead(meta.ProjectHandle, child).Object as IDeviceObject).Where(c => c.HostPath < 0 && Fits(connector, c)))
					yield return sub;
		}

		public static IConnector ParentOf(IConnector connector)
		{
			IDeviceObject device = connector.GetDeviceObject();
			IConnector host = connector.HostPath >= 0 && connector.HostPath != connector.ConnectorId ? ConnectorsOf(device).FirstOrDefault(c => c.ConnectorId == connector.HostPath) : null;
			IMetaObject meta = device?.MetaObject;
			if (host != null || connector.ConnectorRole != ConnectorRole.Child || meta == null || meta.ParentObjectGuid == Guid.Empty)
				return host;
			IObjectManager objectMgr = ComponentManager.Singleton.GetSystemInstance<IObjectManager>();
			if (!objectMgr.ExistsObject(meta.ProjectHandle, meta.ParentObjectGuid))
				return null;
			return ConnectorsOf(objectMgr.GetObjectToRead(meta.ProjectHandle, meta.ParentObjectGuid).Object as IDeviceObject)
				.FirstOrDefault(c => c.ConnectorRole == ConnectorRole.Parent && Fits(c, connector));
		}
	}
}

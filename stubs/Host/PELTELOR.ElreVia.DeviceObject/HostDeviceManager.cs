// Stands in for the host framework's device manager: the system instance of IDeviceManager, which also keeps the plug-ins' messages about devices; the stand-in updates no devices, so it raises DeviceUpdated and DevicePlugged only when asked to, and finds the PLC of an object by walking up to its topmost device.
using System;
using System.Collections.Generic;
using System.Linq;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.DeviceObject
{
	[SystemInterface("PELTELOR.ElreVia.DeviceObject.IDeviceManager")]
	public class HostDeviceManager : IDeviceManager11, IDeviceManagerMessageStorage
	{
		public event DeviceEventHandler DeviceUpdated;

		public void RaiseDeviceUpdated(DeviceEventArgs e)
		{
			DeviceUpdated?.Invoke(this, e);
		}

		public event DeviceEventHandler DevicePlugged;

		public event DeviceCancelEventHandler DeviceUpdating;

		public void RaiseDeviceUpdating(DeviceCancelEventArgs e)
		{
			DeviceUpdating?.Invoke(this, e);
		}

		/// <summary>
		/// Set while a PLCopenXML import adds devices; the stand-in's import does not set it.
		/// </summary>
		public bool IsPLCOpenXMLImport { get; set; }

		private readonly Dictionary<Guid, int> _activeChildConnectors = new Dictionary<Guid, int>();

		/// <summary>
		/// Notes which of its child connectors a device plugs with.
		/// </summary>
		public void ChangeActiveChildConnector(int nProjectHandle, Guid objectGuid, int nConnectorId)
		{
			_activeChildConnectors[objectGuid] = nConnectorId;
		}

		public void RaiseDevicePlugged(DeviceEventArgs e)
		{
			DevicePlugged?.Invoke(this, e);
		}

		private readonly List<Tuple<Guid, Guid, Guid, PELTELOR.ElreVia.Core.Messages.IMessage>> _messages = new List<Tuple<Guid, Guid, Guid, PELTELOR.ElreVia.Core.Messages.IMessage>>();

		/// <summary>
		/// Drops the messages that the owner (a plug-in's type) left for the application.
		/// </summary>
		public void ClearMessages(Guid applicationGuid, Guid ownerTypeGuid)
		{
			_messages.RemoveAll(m => m.Item1 == applicationGuid && m.Item3 == ownerTypeGuid);
		}

		/// <summary>
		/// Keeps a message of the owner about a device of the application, as the device tree shows it.
		/// </summary>
		public void AddMessage(Guid applicationGuid, Guid objectGuid, Guid ownerTypeGuid, PELTELOR.ElreVia.Core.Messages.IMessage message)
		{
			_messages.Add(Tuple.Create(applicationGuid, objectGuid, ownerTypeGuid, message));
		}

		/// <summary>
		/// The messages about the device in the application.
		/// </summary>
		public PELTELOR.ElreVia.Core.Messages.IMessage[] GetMessages(Guid applicationGuid, Guid objectGuid)
		{
			return _messages.Where(m => m.Item1 == applicationGuid && m.Item2 == objectGuid).Select(m => m.Item4).ToArray();
		}

		public event DeviceCancelEventHandler DevicePlugging;

		public void RaiseDevicePlugging(DeviceCancelEventArgs e)
		{
			DevicePlugging?.Invoke(this, e);
		}

		/// <summary>
		/// The info of the object above the connector's device, or null when the device is the topmost object.
		/// </summary>
		public IDeviceManagerInfo GetParent(IConnector connector)
		{
			IMetaObject metaObject = connector.GetDeviceObject()?.MetaObject;
			if (metaObject == null)
				return null;
			IObjectManager objectManager = ComponentManager.Singleton.GetSystemInstance<IObjectManager>();
			Guid parentGuid = objectManager.GetMetaObjectStub(metaObject.ProjectHandle, metaObject.ObjectGuid).ParentObjectGuid;
			return parentGuid == Guid.Empty ? null : CreateInfo(metaObject.ProjectHandle, parentGuid);
		}

		/// <summary>
		/// The device catalogue dialog, showing the installed devices that the filter lets through.
		/// </summary>
		public ICreateDeviceDialog GetCreateDeviceDialog(IMetaObject target, IDeviceCatalogueFilter filter)
		{
			return new HostCreateDeviceDialog(target, filter);
		}

		/// <summary>
		/// The topmost device above the object (the object itself included), or null when none is a device.
		/// </summary>
		public IMetaObjectStub GetPlcDevice(int nProjectHandle, Guid objectGuid)
		{
			IObjectManager objectManager = ComponentManager.Singleton.GetSystemInstance<IObjectManager>();
			IMetaObjectStub plc = null;
			for (Guid guid = objectGuid; guid != Guid.Empty; )
			{
				IMetaObjectStub stub = objectManager.GetMetaObjectStub(nProjectHandle, guid);
				if (typeof(IDeviceObject).IsAssignableFrom(stub.ObjectType))
					plc = stub;
				guid = stub.ParentObjectGuid;
			}
			return plc;
		}

		public IDeviceManagerBuffer CreateDeviceBuffer(Predicate<IDeviceManagerInfo> filter)
		{
			return new HostDeviceManagerBuffer(this, ComponentManager.Singleton.GetSystemInstance<IObjectManager>(), filter);
		}

		/// <summary>
		/// A device that is in no project yet has no project handle and no guid.
		/// </summary>
		public IDeviceManagerInfo CreateInfo(IObject device)
		{
			IMetaObject metaObject = device.MetaObject;
			return new HostDeviceManagerInfo(metaObject != null ? metaObject.ProjectHandle : -1, metaObject != null ? metaObject.ObjectGuid : Guid.Empty, device);
		}

		/// <summary>
		/// The info of an object of the project, or null when the project holds no such object.
		/// </summary>
		public IDeviceManagerInfo CreateInfo(int nProjectHandle, Guid objectGuid)
		{
			IObjectManager objectManager = ComponentManager.Singleton.GetSystemInstance<IObjectManager>();
			if (!objectManager.ExistsObject(nProjectHandle, objectGuid))
				return null;
			return new HostDeviceManagerInfo(nProjectHandle, objectGuid, objectManager.GetObjectToRead(nProjectHandle, objectGuid).Object);
		}

		/// <summary>
		/// The devices below the connector's device, or below an explicit connector's own object, that plug into it: those with a child
		/// connector of its interface or one of its additional interfaces.
		/// </summary>
		public IList<IDeviceManagerInfo> GetChildDevices(IConnector connector)
		{
			List<IDeviceManagerInfo> children = new List<IDeviceManagerInfo>();
			IMetaObject metaObject = connector.GetDeviceObject()?.MetaObject;
			if (metaObject == null)
				return children;
			IObjectManager objectManager = ComponentManager.Singleton.GetSystemInstance<IObjectManager>();
			IMetaObject explicitConnector = (connector as IExplicitConnector)?.MetaObject;
			IEnumerable<Guid> childGuids = objectManager.GetMetaObjectStub(metaObject.ProjectHandle, metaObject.ObjectGuid).SubObjectGuids;
			if (explicitConnector != null)
				childGuids = childGuids.Concat(objectManager.GetMetaObjectStub(explicitConnector.ProjectHandle, explicitConnector.ObjectGuid).SubObjectGuids);
			foreach (Guid childGuid in childGuids)
			{
				IDeviceManagerInfo child = CreateInfo(metaObject.ProjectHandle, childGuid);
				IDeviceObject device = child?.Object as IDeviceObject;
				if (device?.Connectors != null && device.Connectors.Cast<IConnector>().Any(con => con.ConnectorRole == ConnectorRole.Child && (con.Interface == connector.Interface || ((connector as IConnector7)?.AdditionalInterfaces?.Contains(con.Interface) ?? false))))
					children.Add(child);
			}
			return children;
		}
	}
}

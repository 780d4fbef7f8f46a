// Stands in for the host framework's device manager info: what the device manager tells of one object of a project.
using System;
using System.Collections.Generic;
using System.Linq;

namespace PELTELOR.ElreVia.DeviceObject
{
	public class HostDeviceManagerInfo : IDeviceManagerInfo
	{
		public HostDeviceManagerInfo(int nProjectHandle, Guid objectGuid, PELTELOR.ElreVia.Core.Objects.IObject obj)
		{
			ProjectHandle = nProjectHandle;
			ObjectGuid = objectGuid;
			Object = obj;
		}

		public int ProjectHandle { get; }

		public Guid ObjectGuid { get; }

		public PELTELOR.ElreVia.Core.Objects.IObject Object { get; }

		public bool IsDevice
		{
			get { return Object is IDeviceObject; }
		}

		/// <summary>
		/// The device's connectors of the module type, of the given role or, with none given, of any role.
		/// </summary>
		public IList<IConnector> FindConnectors(int nModuleType, ConnectorRole? role)
		{
			IDeviceObject device = Object as IDeviceObject;
			if (device == null || device.Connectors == null)
				return new List<IConnector>();
			return device.Connectors.Cast<IConnector>()
				.Where(connector => connector.ModuleType == nModuleType && (role == null || connector.ConnectorRole == role.Value))
				.ToList();
		}

		/// <summary>
		/// The device's connectors of the module type, of any role.
		/// </summary>
		public IConnector[] FindConnectors(int nModuleType)
		{
			return FindConnectors(nModuleType, null).ToArray();
		}
	}
}

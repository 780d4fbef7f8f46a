/*
 * Reports a compile error when two devices listen on the same port and protocol through the same
 * Ethernet connector. Verifier loads the primary project's devices through an adapter that knows
 * only the binding types registered in IStoreListenDeviceBinding. It then gathers the listen ports
 * of bindings that implement IListenVerifier, and tags each port with the nearest Ethernet
 * connector found by walking up the device's parents. The ports are compared in pairs, and each
 * conflict goes to CompilationMessageStore.
 */
namespace Protocols
{
	using CodeBase;
	using CodeBase.Messages;
	using CodeObject;
	using DeviceBinding;
	using Protocols.Verifiers;
	using PELTELOR.ElreVia.Core.Components;
	using PELTELOR.ElreVia.Core.Messages;
	using PELTELOR.ElreVia.Core.Objects;
	using PELTELOR.ElreVia.DeviceObject;
	using System;
	using System.Collections.Generic;
	using System.Globalization;
	using System.Linq;

	[TypeGuid("{CB40EE70-A2D9-42a1-819B-B82A82072758}")]
	[SystemInterface("Protocols.ProjectConstraintsVerifier")]
	public class ProjectConstraintsVerifier : BaseProjectConstraintsVerifier
	{
		/// <summary>
		/// Null until EthernetInterfaceName is first read.
		/// </summary>
		private string _ethernetInterfaceName;

		public ProjectConstraintsVerifier()
		{
		}

		private string EthernetInterfaceName
		{
			get
			{
				// The OEM customization is read only once; a missing setting is stored as the
				// empty string, so the field is never null afterwards.
				if (_ethernetInterfaceName == null)
				{
					var Engine = (PELTELOR.ElreVia.Core.IEngine3)AP.Deps.Engine;
					var itfName = Engine.OEMCustomization.GetValue("Connectors", "EthernetInterfaceName");
					_ethernetInterfaceName = itfName != null ? itfName.ToString() : string.Empty;
				}
				return _ethernetInterfaceName;
			}
		}

		[Obsolete("MULTI-TARGET.")]
		protected override void Verifier()
		{
			var projectHandle = AP.Deps.Engine.Projects.PrimaryProject.Handle;
			VerifyPortListen(projectHandle);
		}

		[Obsolete("MULTI-TARGET.")]
		private void VerifyPortListen(int projectHandle)
		{
			var storeListenTypes = ComponentManager.Singleton.InstanceFactory.GetSystemInstance<IStoreListenDeviceBinding>();

			var adapter = AP.Deps.DeviceAdapterFactory.Create();
			foreach (var deviceBindingType in storeListenTypes.GetTypes())
				adapter.AddDeviceBindType(deviceBindingType);
			var deviceBindings = adapter.LoadDevices(projectHandle, true, true);
			VerifyDevicePortConflicts(deviceBindings);
		}

		private void VerifyDevicePortConflicts(IEnumerable<IDeviceBinding> deviceBindings)
		{
			var devicePortInfos = GetAllDevicePortsInfo(deviceBindings).ToList();
			// Every ordered pair is visited, so when two devices share port, protocol and
			// connector, each gets its own error naming the other.
			for (var i = 0; i < devicePortInfos.Count; i++)
			{
				var port1 = devicePortInfos[i];
				for (var j = 0; j < devicePortInfos.Count; j++)
				{
					if (i == j) continue;
					var port2 = devicePortInfos[j];
					bool isPortsEquals = port1.Description.Port == port2.Description.Port;
					bool isProtocolsEquals = port1.Description.Protocol == port2.Description.Protocol;
					bool isConnectorsEquals = port1.ConnectorId == port2.ConnectorId;
					// NoBindToNet is read from port1 only; such a port conflicts with any other
					// device using the same port and protocol, whatever its connector.
					bool isNeedVerificationByNoBindToNet = port1.Description.NoBindToNet;
					bool needsVerification = (isPortsEquals && isProtocolsEquals) && (isConnectorsEquals || isNeedVerificationByNoBindToNet);
					if (needsVerification)
					{
						var message = string.Format(CultureInfo.InvariantCulture, Strings.PortListen_PortAlreadyUsed, port1.Description.Protocol, port1.Description.Port, port2.DeviceName);
						var compilationMessage = new Message(port1.DeviceRef.ProjectHandle, port1.DeviceRef.ObjectGuid, message, Severity.Error, false, port1.Description.PositionId, 0, 0);
						CompilationMessageStore.AddMessage(compilationMessage);
					}
				}
			}
		}

		private IEnumerable<DevicePortInfo> GetAllDevicePortsInfo(IEnumerable<IDeviceBinding> deviceBindings)
		{
			foreach (var binding in deviceBindings)
			{
				if (binding is IListenVerifier verifier)
				{
					var listenDescriptions = verifier.GetListenPorts();
					foreach (var listenDescription in listenDescriptions)
					{
						IMetaObject deviceObject = binding.MetaObject;
						var connectorId = GetConnectorId(deviceObject.ProjectHandle, deviceObject.ObjectGuid);
						// A port whose device has no Ethernet connector above it is dropped and
						// never compared.
						if (connectorId != null)
						{
							yield return new DevicePortInfo
							{
								Description = listenDescription,
								ConnectorId = connectorId,
								DeviceName = deviceObject.Name,
								DeviceRef = new ObjectRef(deviceObject.ProjectHandle, deviceObject.ObjectGuid)
							};
						}
					}
				}
			}
		}

		/// <summary>
		/// Tests the given object first, then recurses through ParentObjectGuid until an
		/// IExplicitConnector on the Ethernet interface is found, returning its guid as text, or
		/// null once an object does not exist.
		/// </summary>
		private string GetConnectorId(int projectHandle, Guid objectGuid)
		{
			if (AP.Deps.ObjectMgr.ExistsObject(projectHandle, objectGuid))
			{
				var deviceObject = AP.Deps.ObjectMgr.GetObjectToRead(projectHandle, objectGuid);
				if (deviceObject.Object is IExplicitConnector connector && connector.Interface == EthernetInterfaceName)
				{
					return connector.MetaObject.ObjectGuid.ToString();
				}
				return GetConnectorId(deviceObject.ProjectHandle, deviceObject.ParentObjectGuid);
			}
			return null;
		}

		class DevicePortInfo
		{
			public ListenDescription Description { get; set; }

			public string ConnectorId { get; set; }

			public string DeviceName { get; set; }

			public ObjectRef DeviceRef { get; set; }
		}

	}
}

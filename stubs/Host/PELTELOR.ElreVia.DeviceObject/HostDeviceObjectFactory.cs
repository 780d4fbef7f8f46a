// Stands in for the host framework's device object factory: its arguments are the device type, id and version (and a module id), and
// the device gets the information of the installed description and a copy of its XML.
using System;
using System.Linq;
using System.Xml.Linq;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.DeviceObject
{
	[TypeGuid("{84d12aa5-3225-473b-9df6-18af40889bdf}")]
	public class HostDeviceObjectFactory : HostObjectFactory<HostDeviceObject>
	{
		public HostDeviceObjectFactory() : base("Device")
		{
		}

		public override IObject Create(string[] stBatchArguments)
		{
			if (stBatchArguments.Length < 3)
				return new HostDeviceObject(null);
			IDeviceRepository repository = ComponentManager.Singleton.GetSystemInstance<IDeviceRepository>();
			int nType = int.Parse(stBatchArguments[0]);
			IDeviceIdentification deviceId = stBatchArguments.Length > 3 && !string.IsNullOrEmpty(stBatchArguments[3])
				? repository.CreateModuleIdentification(nType, stBatchArguments[1], stBatchArguments[2], stBatchArguments[3])
				: ((IDeviceRepository5)repository).CreateDeviceIdentification(nType, stBatchArguments[1], stBatchArguments[2]);
			IDeviceDescription description = repository.GetDevice(deviceId);
			HostDeviceObject device = new HostDeviceObject(deviceId) { DeviceInfo = description?.DeviceInfo };
			XElement copy = (description as HostDeviceDescription)?.CreateCopy();
			if (copy != null)
				device.Description = copy;
			return device;
		}

		/// <summary>
		/// Each explicit connector of the device becomes a child object of it, named after its interface name. A PLC (a device of the PLC
		/// types 0x10nn), or a programmable device (one whose description carries target settings), gets its PLC logic with an application,
		/// as the host adds them.
		/// </summary>
		public override void ObjectCreated(int nProjectHandle, Guid guidObject)
		{
			IObjectManager objectManager = ComponentManager.Singleton.GetSystemInstance<IObjectManager>();
			IDeviceObject device = objectManager.GetObjectToRead(nProjectHandle, guidObject).Object as IDeviceObject;
			foreach (IExplicitConnector connector in device?.Connectors?.OfType<IExplicitConnector>() ?? Enumerable.Empty<IExplicitConnector>())
				objectManager.AddObject(nProjectHandle, guidObject, Guid.NewGuid(), connector, connector.VisibleInterfaceName, -1);
			if (device?.DeviceIdentification != null && (device.DeviceIdentification.Type >> 8 == 0x10 || HostDeviceXml.Child((device as HostDeviceObject)?.Description, "TargetSettings") != null))
				PlcLogicObject.HostPlcLogicObject.AddTo(nProjectHandle, guidObject);
		}
	}
}

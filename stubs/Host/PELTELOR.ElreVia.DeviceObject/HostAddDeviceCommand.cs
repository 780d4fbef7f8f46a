// Stands in for the host framework's "add device" command: its batch arguments are the project handle, the parent object's guid, the
// index in the parent, the device type, id and version, the module id (when given) and the name; the device is made from the installed
// description and added to the project under the parent (a PLC with its PLC logic and application); the device manager tells that it was plugged, and the project structure that
// the transaction is completed.
using System;
using System.Drawing;
using System.Globalization;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.DeviceObject
{
	[TypeGuid("{B3FFC7BE-394A-4e9c-8E85-2FE445849EF6}")]
	public class HostAddDeviceCommand : ICommand
	{
		public Guid Category => Guid.Empty;

		public virtual string Name => "Add Device";

		public string Description => "Adds a device from the device repository";

		public string ToolTipText => Name;

		public Icon SmallIcon => null;

		public Icon LargeIcon => null;

		public bool Enabled => true;

		public virtual string[] BatchCommand => new[] { "device", "add" };

		public void ExecuteBatch(params string[] arguments)
		{
			if (arguments.Length < 7)
				throw new BatchTooFewArgumentsException(BatchCommand, arguments.Length, 7);
			if (arguments.Length > 8)
				throw new BatchTooManyArgumentsException(BatchCommand, arguments.Length, 8);
			int nProjectHandle = int.Parse(arguments[0], CultureInfo.InvariantCulture);
			Guid parentGuid = new Guid(arguments[1]);
			int nIndex = int.Parse(arguments[2], CultureInfo.InvariantCulture);
			string[] deviceArguments = new string[arguments.Length - 4];
			Array.Copy(arguments, 3, deviceArguments, 0, deviceArguments.Length);
			HostDeviceObjectFactory factory = new HostDeviceObjectFactory();
			HostDeviceObject device = (HostDeviceObject)factory.Create(deviceArguments);
			if (device.Description == null)
				throw new InvalidOperationException("No device description is installed for device " + arguments[4] + " version " + arguments[5]);
			IObjectManager objectManager = ComponentManager.Singleton.GetSystemInstance<IObjectManager>();
			Guid objectGuid = objectManager.AddObject(nProjectHandle, parentGuid, Guid.NewGuid(), device, arguments[arguments.Length - 1], nIndex);
			factory.ObjectCreated(nProjectHandle, objectGuid);
			// A device is plugged below another object; one added at the top of the project is plugged nowhere.
			if (parentGuid != Guid.Empty)
				(ComponentManager.Singleton.GetSystemInstance<IDeviceManager>() as HostDeviceManager)?.RaiseDevicePlugged(new DeviceEventArgs(nProjectHandle, objectGuid, device.DeviceIdentification));
			HostObjectManager hostObjectManager = objectManager as HostObjectManager;
			hostObjectManager?.RaiseTransactionCompleted(nProjectHandle, new HostPSChange(hostObjectManager.GetProjectStructure(nProjectHandle).FindNode(objectGuid), PSChangeAction.Added));
		}

		public bool IsVisible(bool bContextMenu) => false;

		public void AddedToUI()
		{
		}

		public void RemovedFromUI()
		{
		}
	}
}

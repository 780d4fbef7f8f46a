// Stands in for the host framework's "add device" command: its batch arguments are the project handle, the parent object's guid, the
// index in the parent, the device type, id and version, the module id (when given) and the name; the device is made from the installed
// description and added to the project under the parent (a PLC with its PLC logic and application); the device manager tells that it was plugged, and the project structure that
// the transaction is completed. Run without arguments, as the devices view's context menu runs it, it opens the device catalogue dialog
// for the selected object, which adds the chosen device the same way; it is offered and enabled where a device can be added: on a device
// or a device's connector, or with nothing selected (the project's top level).
using System;
using System.Drawing;
using System.Globalization;
using System.Linq;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.DeviceObject
{
	[TypeGuid("{B3FFC7BE-394A-4e9c-8E85-2FE445849EF6}")]
	public class HostAddDeviceCommand : ICommand
	{
		public Guid Category => new Guid("{61ACA6D6-F298-47be-972E-99601E7E9410}");

		public virtual string Name => "Add Device";

		public string Description => "Adds a device from the device repository";

		public string ToolTipText => Name;

		public Icon SmallIcon => null;

		public Icon LargeIcon => null;

		public bool Enabled => CanAdd();

		public virtual string[] BatchCommand => new[] { "device", "add" };

		public void ExecuteBatch(params string[] arguments)
		{
			if (arguments.Length == 0)
			{
				new HostCreateDeviceDialog(SelectedNode()?.GetObjectToRead(), null).Show();
				return;
			}
			if (arguments.Length < 7)
				throw new BatchTooFewArgumentsException(BatchCommand, arguments.Length, 7);
			if (arguments.Length > 8)
				throw new BatchTooManyArgumentsException(BatchCommand, arguments.Length, 8);
			string[] deviceArguments = new string[arguments.Length - 4];
			Array.Copy(arguments, 3, deviceArguments, 0, deviceArguments.Length);
			AddDevice(int.Parse(arguments[0], CultureInfo.InvariantCulture), new Guid(arguments[1]), int.Parse(arguments[2], CultureInfo.InvariantCulture), deviceArguments, arguments[arguments.Length - 1]);
		}

		/// <summary>
		/// Makes the device from its type, id and version (and module id) and adds it under the parent with the name; the object's guid.
		/// </summary>
		public static Guid AddDevice(int nProjectHandle, Guid parentGuid, int nIndex, string[] deviceArguments, string stName)
		{
			HostDeviceObjectFactory factory = new HostDeviceObjectFactory();
			HostDeviceObject device = (HostDeviceObject)factory.Create(deviceArguments);
			if (device.Description == null)
				throw new InvalidOperationException("No device description is installed for device " + deviceArguments[1] + " version " + deviceArguments[2]);
			IObjectManager objectManager = ComponentManager.Singleton.GetSystemInstance<IObjectManager>();
			Guid objectGuid = objectManager.AddObject(nProjectHandle, parentGuid, Guid.NewGuid(), device, stName, nIndex);
			factory.ObjectCreated(nProjectHandle, objectGuid);
			// A device is plugged below another object; one added at the top of the project is plugged nowhere.
			if (parentGuid != Guid.Empty)
				(ComponentManager.Singleton.GetSystemInstance<IDeviceManager>() as HostDeviceManager)?.RaiseDevicePlugged(new DeviceEventArgs(nProjectHandle, objectGuid, device.DeviceIdentification));
			HostObjectManager hostObjectManager = objectManager as HostObjectManager;
			hostObjectManager?.RaiseTransactionCompleted(nProjectHandle, new HostPSChange(hostObjectManager.GetProjectStructure(nProjectHandle).FindNode(objectGuid), PSChangeAction.Added));
			return objectGuid;
		}

		private static ISVNode SelectedNode()
		{
			return ComponentManager.Singleton.GetSystemInstance<IEngine>()?.Projects.PrimaryProject?.SelectedSVNodes?.FirstOrDefault();
		}

		private static bool CanAdd()
		{
			Type objectType = SelectedNode()?.ObjectType;
			return objectType == null || typeof(IDeviceObject).IsAssignableFrom(objectType) || typeof(IExplicitConnector).IsAssignableFrom(objectType);
		}

		public virtual bool IsVisible(bool bContextMenu) => bContextMenu && CanAdd();

		public void AddedToUI()
		{
		}

		public void RemovedFromUI()
		{
		}
	}
}

// Stands in for the host framework's "disable device" command, a toggle on the device selected in the primary project: before it is
// offered for a device, the device-disable factory that matches the device best (highest match above 0) is asked whether to hide it;
// its batch arguments are the project handle and the device's object guid, and it switches the device's Disable flag (refused where
// the choice is hidden).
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
	[TypeGuid("{6f0d2c8e-4b1a-4e7d-9a35-2c81f0b7d4e9}")]
	public class HostDisableDeviceCommand : IToggleCommand
	{
		public Guid Category => new Guid("{61ACA6D6-F298-47be-972E-99601E7E9410}");

		public string Name => "Disable Device";

		public string Description => "Disables or enables the selected device";

		public string ToolTipText => Name;

		public Icon SmallIcon => null;

		public Icon LargeIcon => null;

		public bool Enabled => IsVisible(false);

		public bool RadioCheck => false;

		public bool Checked => (SelectedDevice()?.Object as IDeviceObject)?.Disable ?? false;

		public string[] BatchCommand => new[] { "device", "disable" };

		/// <summary>
		/// True where the device-disable factory that matches the device best hides its "disable device" choice.
		/// </summary>
		public static bool IsDisableHidden(IMetaObject device)
		{
			IHideDeviceDisableFactory best = ComponentManager.Singleton.FindImplementations(typeof(IHideDeviceDisableFactory))
				.Select(t => (IHideDeviceDisableFactory)ComponentManager.Singleton.Instantiate(t))
				.Select(f => new { Factory = f, Match = f.GetMatch(device) }).Where(f => f.Match > 0).OrderByDescending(f => f.Match).FirstOrDefault()?.Factory;
			return best != null && best.HideDisableDevice(device);
		}

		private static IMetaObject SelectedDevice()
		{
			ISVNode node = ComponentManager.Singleton.GetSystemInstance<IEngine>()?.Projects.PrimaryProject?.SelectedSVNodes?.FirstOrDefault();
			if (node == null || !typeof(IDeviceObject).IsAssignableFrom(node.ObjectType))
				return null;
			return node.GetObjectToRead();
		}

		public bool IsVisible(bool bContextMenu)
		{
			IMetaObject device = SelectedDevice();
			return device != null && !IsDisableHidden(device);
		}

		public string[] CreateBatchArguments()
		{
			IMetaObject device = SelectedDevice();
			return device == null ? new string[0] : new[] { device.ProjectHandle.ToString(CultureInfo.InvariantCulture), device.ObjectGuid.ToString() };
		}

		public void ExecuteBatch(params string[] arguments)
		{
			if (arguments.Length < 2)
				throw new BatchTooFewArgumentsException(BatchCommand, arguments.Length, 2);
			if (arguments.Length > 2)
				throw new BatchTooManyArgumentsException(BatchCommand, arguments.Length, 2);
			int nProjectHandle = int.Parse(arguments[0], CultureInfo.InvariantCulture);
			Guid objectGuid = new Guid(arguments[1]);
			IObjectManager objectManager = ComponentManager.Singleton.GetSystemInstance<IObjectManager>();
			if (IsDisableHidden(objectManager.GetObjectToRead(nProjectHandle, objectGuid)))
				throw new BatchExecutionException(BatchCommand, "The device can't be disabled");
			IMetaObject meta = objectManager.GetObjectToModify(nProjectHandle, objectGuid);
			IDeviceObject device = (IDeviceObject)meta.Object;
			device.Disable = !device.Disable;
			objectManager.SetObject(meta, true);
		}

		public void AddedToUI()
		{
		}

		public void RemovedFromUI()
		{
		}
	}
}

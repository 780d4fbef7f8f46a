// Stands in for the host framework's "scan for devices" command on the bus device selected in the primary project (a CANopen manager,
// an EtherCAT master, a PROFIBUS DP master); its batch arguments are the project handle and the device's object guid. Where a scanner
// factory is enabled for the device's type it opens the host's scan (HostDeviceScan, its dialog not drawn) with that scanner, scans the
// bus and copies each device found that has a description and that the project does not hold yet into the project below the device, as
// the dialog's "copy all devices" does.
// A DP master offers no scanner factory: for it the command opens the PROFIBUS part's own scan dialog, which scans through the host's
// scan service.
using System;
using System.Drawing;
using System.Globalization;
using System.Linq;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceObject;

namespace PELTELOR.ElreVia.DeviceScan
{
	[TypeGuid("{5c0e3a7d-2b64-4f1e-8d9a-61b7c4e2f083}")]
	public class HostScanDevicesCommand : IStandardCommand
	{
		/// <summary>
		/// The module type of a DP master's connector.
		/// </summary>
		private const int DpMasterType = 32;

		public Guid Category => new Guid("{61ACA6D6-F298-47be-972E-99601E7E9410}");

		public string Name => "Scan For Devices";

		public string Description => "Scans the bus below the selected device for devices";

		public string ToolTipText => Name;

		public Icon SmallIcon => null;

		public Icon LargeIcon => null;

		public bool Enabled => IsVisible(false);

		public string[] BatchCommand => new[] { "device", "scan" };

		private static IMetaObject SelectedDevice()
		{
			ISVNode node = ComponentManager.Singleton.GetSystemInstance<IEngine>()?.Projects.PrimaryProject?.SelectedSVNodes?.FirstOrDefault();
			return node != null && typeof(IDeviceObject).IsAssignableFrom(node.ObjectType) ? node.GetObjectToRead() : null;
		}

		private static bool IsDpMaster(IDeviceObject device)
		{
			return device.Connectors.Cast<IConnector>().Any(c => c.ModuleType == DpMasterType && c.ConnectorRole == ConnectorRole.Parent);
		}

		public bool IsVisible(bool bContextMenu)
		{
			IDeviceObject device = SelectedDevice()?.Object as IDeviceObject;
			return device != null && (IsDpMaster(device) || new HostDeviceScan(device.MetaObject.ProjectHandle, device.MetaObject.ObjectGuid).Factory != null);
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
			Guid deviceGuid = new Guid(arguments[1]);
			IDeviceObject device = (IDeviceObject)ComponentManager.Singleton.GetSystemInstance<IObjectManager>().GetObjectToRead(nProjectHandle, deviceGuid).Object;
			if (IsDpMaster(device))
			{
				DeviceEditorProfibus.Scan.ScanDialogController controller = new DeviceEditorProfibus.Scan.ScanDialogController(device);
				DeviceEditorProfibus.Scan.DeviceScanForm dialog = new DeviceEditorProfibus.Scan.DeviceScanForm(controller);
				dialog.FormClosed += (sender, e) => controller.Clear();
				dialog.Show();
				controller.ReloadExistingSlaves();
				controller.Scan();
				return;
			}
			HostDeviceScan scan = new HostDeviceScan(nProjectHandle, deviceGuid);
			if (scan.Factory == null)
				throw new BatchExecutionException(BatchCommand, "No scanner is offered for the device");
			foreach (IScannedDevice found in scan.Scan().Where(d => d.DevDesc != null && !d.DeviceError))
				if (scan.FindInProject(found, deviceGuid) == Guid.Empty)
					scan.CopyToProject(found, deviceGuid);
		}

		public void AddedToUI()
		{
		}

		public void RemovedFromUI()
		{
		}
	}
}

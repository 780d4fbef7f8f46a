// Stands in for the host framework's device catalogue dialog: it lists the installed devices that the filter and the registered
// catalogue filters (which see the target object, the device a dialog for updating is opened on) let through, each by its name, and "Add"
// adds the selected one to the project under the target object (with none, at the primary project's top) as the add-device command does.
using System;
using System.Linq;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.DeviceObject
{
	public class HostCreateDeviceDialog : Form, ICreateDeviceDialog
	{
		private readonly ListBox _devices = new ListBox { Dock = DockStyle.Fill, FormattingEnabled = true };

		private readonly Button _add = new Button { Text = "Add", Dock = DockStyle.Bottom };

		private IMetaObject _target;

		public HostCreateDeviceDialog(IMetaObject target, IDeviceCatalogueFilter filter)
		{
			_target = target;
			Text = "Add Device";
			IDeviceRepository repository = ComponentManager.Singleton.GetSystemInstance<IDeviceRepository>();
			IDeviceCatalogueFactory[] catalogueFilters = ComponentManager.Singleton.FindImplementations(typeof(IDeviceCatalogueFactory))
				.Select(t => (IDeviceCatalogueFactory)ComponentManager.Singleton.Instantiate(t)).ToArray();
			foreach (IDeviceDescription device in repository.GetAllDevices())
			{
				if ((filter == null || filter.Match(device)) && !catalogueFilters.Any(f => f.Match(target, device, null, out bool bHide) && bHide))
					_devices.Items.Add(device);
			}
			_devices.Format += (sender, e) => e.Value = ((IDeviceDescription)e.ListItem).DeviceInfo.Name;
			_add.Click += (sender, e) => AddSelected();
			Controls.Add(_devices);
			Controls.Add(_add);
		}

		public event EventHandler DeviceCreated;

		public Guid CreatedDevice { get; private set; }

		public ListBox.ObjectCollection Devices
		{
			get { return _devices.Items; }
		}

		public void ChangeTarget(IMetaObject target)
		{
			_target = target;
		}

		/// <summary>
		/// Adds the selected device under the target and raises DeviceCreated; with none selected it adds nothing.
		/// </summary>
		public void AddSelected()
		{
			IDeviceDescription device = (IDeviceDescription)_devices.SelectedItem;
			if (device == null)
				return;
			Core.Device.IDeviceIdentification id = device.DeviceIdentification;
			string stModuleId = (id as Core.Device.IModuleIdentification)?.ModuleId;
			int nProjectHandle = _target?.ProjectHandle ?? ComponentManager.Singleton.GetSystemInstance<IEngine>().Projects.PrimaryProject.Handle;
			CreatedDevice = HostAddDeviceCommand.AddDevice(nProjectHandle, _target?.ObjectGuid ?? Guid.Empty, -1, stModuleId == null
				? new[] { id.Type.ToString(), id.Id, id.Version }
				: new[] { id.Type.ToString(), id.Id, id.Version, stModuleId }, device.DeviceInfo.Name);
			DeviceCreated?.Invoke(this, EventArgs.Empty);
		}
	}
}

// Stands in for the host framework's status page of a device editor: it shows, one below the other, the controls that the plug-ins'
// status-page factories give for the device's connectors (each told its connector and the frame). The host's own status display (the
// device's diagnosis) is not rebuilt.
using System.Collections.Generic;
using System.Windows.Forms;

namespace PELTELOR.ElreVia.DeviceEditor
{
	public class HostStatusPage : IBaseDeviceEditor, IEditorPage
	{
		private readonly List<IStatusPageAdditionalControl> _additionalControls;

		private readonly Panel _panel = new Panel { AutoScroll = true };

		public HostStatusPage(List<IStatusPageAdditionalControl> additionalControls)
		{
			_additionalControls = additionalControls;
		}

		public IEditorPage[] Pages => new IEditorPage[] { this };

		public string PageName => "Status";

		public Control Control => _panel;

		/// <summary>
		/// The controls come onto the page once the frame has loaded the editors (they may read and save the device through them).
		/// </summary>
		public void Reload()
		{
			if (_panel.Controls.Count > 0)
				return;
			foreach (IStatusPageAdditionalControl additionalControl in _additionalControls)
			{
				UserControl control = additionalControl.GetControl();
				control.Dock = DockStyle.Top;
				_panel.Controls.Add(control);
				control.BringToFront();
			}
		}

		public void Save(bool bCommit)
		{
		}
	}
}

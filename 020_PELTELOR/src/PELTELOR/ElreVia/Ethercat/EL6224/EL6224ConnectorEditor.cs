using PELTELOR.ElreVia.DeviceEditor;
using PELTELOR.ElreVia.DeviceObject;

namespace PELTELOR.ElreVia.Ethercat.EL6224
{
	/// <summary>
	/// The connector editor of the EL6224 IO-Link terminal: the EtherCAT slave pages and the
	/// terminal's IO-Link settings page.
	/// </summary>
	internal class EL6224ConnectorEditor : EthercatBaseEditor
	{
		private readonly EL6224SettingsPage _settingsPage = new EL6224SettingsPage();

		public EL6224ConnectorEditor(IDeviceObject deviceObject, IConnector connector)
			: base(deviceObject, connector)
		{
			_settingsPage.Editor = this;
			_settingsPage.ConnectorId = connector.ConnectorId;
			AddPage(_settingsPage);
		}

		public override IConnectorEditorFrame ConnectorEditorFrame
		{
			get { return base.ConnectorEditorFrame; }
			set
			{
				base.ConnectorEditorFrame = value;
				_settingsPage.ConnectorEditorFrame = value;
			}
		}

		public override void Reload()
		{
			base.Reload();
			_settingsPage.Reload();
		}

		public override void Save(bool bCommit)
		{
			base.Save(bCommit);
			_settingsPage.Save(bCommit);
		}
	}
}

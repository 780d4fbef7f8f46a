using System.Collections.Generic;
using PELTELOR.ElreVia.DeviceEditor;
using PELTELOR.ElreVia.DeviceObject;

namespace PELTELOR.ElreVia.Ethercat
{
	/// <summary>
	/// The connector editor of an EtherCAT slave: its startup parameter page. Editors of special
	/// slaves build on it and add their pages.
	/// </summary>
	public class EthercatBaseEditor : IConnectorEditor
	{
		private readonly List<IEditorPage> _pages = new List<IEditorPage>();

		private readonly EtherCATSDOPage _sdoPage;

		private int _nConnectorId;

		private IConnectorEditorFrame _frame;

		public EthercatBaseEditor(IDeviceObject deviceObject, IConnector connector)
		{
			XmlHelper = new EthercatXmlHelper(connector.ConnectorId);
			_sdoPage = new EtherCATSDOPage();
			_sdoPage.Editor = this;
			AddPage(_sdoPage);
		}

		internal EthercatXmlHelper XmlHelper { get; }

		protected void AddPage(IEditorPage page)
		{
			_pages.Add(page);
		}

		public IEditorPage[] Pages => _pages.ToArray();

		public int ConnectorId
		{
			get { return _nConnectorId; }
			set
			{
				_nConnectorId = value;
				_sdoPage.ConnectorId = value;
			}
		}

		public virtual IConnectorEditorFrame ConnectorEditorFrame
		{
			get { return _frame; }
			set
			{
				_frame = value;
				_sdoPage.ConnectorEditorFrame = value;
			}
		}

		public bool HideGenericEditor => false;

		public HideParameterDelegate GetParameterFilter()
		{
			return null;
		}

		/// <summary>
		/// The connector of the slave's master that holds the bus settings.
		/// </summary>
		public IConnector GetConnectorMaster()
		{
			IDeviceObject device = _frame?.GetAssociatedDeviceObject(false);
			if (device?.MetaObject == null)
				return null;
			return ETCHelper.GetConnectorMaster(device.MetaObject.ObjectGuid, device.MetaObject.ProjectHandle);
		}

		public virtual void Reload()
		{
			_sdoPage.Reload();
		}

		public virtual void Save(bool bCommit)
		{
			_sdoPage.Save(bCommit);
		}
	}
}

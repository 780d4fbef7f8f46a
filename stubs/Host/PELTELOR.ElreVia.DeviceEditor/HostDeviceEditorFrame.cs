// Stands in for the host framework's device editor frame: the editor view of a device. For the device it opens the editor of the device
// editor factory that matches it best and, for each connector, that of the best connector editor factory, hands them the frame, and
// shows their pages as tabs; the pages read and write the device through the frame. A device that came in as a DTM also gets the DTM
// page (HostDtmEditor) for each connector that a DTM additional-control factory matches. Where status-page factories match connectors,
// the status page (HostStatusPage) shows their controls. A connector holding Modbus channels or initial values gets their pages
// (HostModbusChannelEditor) from the registered UI factory.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceObject;

namespace PELTELOR.ElreVia.DeviceEditor
{
	[TypeGuid("{2E3A8C51-0B7F-4D6E-A9C4-8F1D3B5E7A20}")]
	public class HostDeviceEditorFrame : IDeviceEditorFrame2, IConnectorEditorFrame, IEditorFrameBase, IParameterSetEditorFrame2
	{
		private IMetaObject _toModify;

		private TabControl _tabs;

		public event ParameterChangedEventHandler ParameterChanged;

		public event ParameterEventHandler ParameterAdded;

		public event ParameterEventHandler ParameterRemoved;

		private EventHandler _onlineStateChanged;

		/// <summary>
		/// Raised for each login and logout that the online manager reports, while an editor listens.
		/// </summary>
		public event EventHandler OnlineStateChanged
		{
			add
			{
				PELTELOR.ElreVia.Core.Online.IOnlineManager online = ComponentManager.Singleton.GetSystemInstance<PELTELOR.ElreVia.Core.Online.IOnlineManager>();
				if (_onlineStateChanged == null)
				{
					online.AfterApplicationLogin += OnOnlineStateChanged;
					online.AfterApplicationLogout += OnOnlineStateChanged;
				}
				_onlineStateChanged += value;
			}
			remove
			{
				_onlineStateChanged -= value;
				if (_onlineStateChanged == null)
				{
					PELTELOR.ElreVia.Core.Online.IOnlineManager online = ComponentManager.Singleton.GetSystemInstance<PELTELOR.ElreVia.Core.Online.IOnlineManager>();
					online.AfterApplicationLogin -= OnOnlineStateChanged;
					online.AfterApplicationLogout -= OnOnlineStateChanged;
				}
			}
		}

		private void OnOnlineStateChanged(object sender, PELTELOR.ElreVia.Core.Online.OnlineEventArgs e)
		{
			_onlineStateChanged?.Invoke(this, EventArgs.Empty);
		}

		public int ProjectHandle { get; private set; }

		public Guid ObjectGuid { get; private set; }

		public IBaseDeviceEditor[] BaseDeviceEditors { get; private set; } = new IBaseDeviceEditor[0];

		public IEditor Editor => this;

		/// <summary>
		/// The name of the device being edited.
		/// </summary>
		public string Caption => GetObjectToRead()?.Name;

		private static IObjectManager ObjectManager => ComponentManager.Singleton.GetSystemInstance<IObjectManager>();

		public void SetObject(int nProjectHandle, Guid objectGuid)
		{
			ProjectHandle = nProjectHandle;
			ObjectGuid = objectGuid;
			_toModify = null;
			_tabs = null;
			IDeviceObject device = GetDeviceObject(false);
			List<IBaseDeviceEditor> editors = new List<IBaseDeviceEditor>();
			List<IStatusPageAdditionalControl> statusControls = new List<IStatusPageAdditionalControl>();
			IDeviceEditorFactory deviceFactory = Best<IDeviceEditorFactory>(f => f.GetMatch(device));
			if (deviceFactory != null)
			{
				IDeviceEditor editor = deviceFactory.Create(device, null);
				editor.DeviceEditorFrame = this;
				editors.Add(editor);
			}
			foreach (IConnector connector in device.Connectors ?? new HostConnectorCollection(null, device))
			{
				IConnectorEditorFactory connectorFactory = Best<IConnectorEditorFactory>(f => f.GetMatch(device, connector));
				if (connectorFactory != null)
				{
					IConnectorEditor editor = connectorFactory.Create(device, connector, null);
					editor.ConnectorId = connector.ConnectorId;
					editor.ConnectorEditorFrame = this;
					editors.Add(editor);
				}
				// A device made for a DTM (its description names the DTM's ProgID) gets the DTM page with the additional control of the
				// best factory for the connector.
				PELTELOR.ElreVia.FdtIntegration.IFdtAdditionalControlFactory dtmFactory = device.Attributes["dtmProgID"] == null ? null :
					Best<PELTELOR.ElreVia.FdtIntegration.IFdtAdditionalControlFactory>(f => f.GetMatch(device, connector));
				if (dtmFactory != null)
					editors.Add(new PELTELOR.ElreVia.FdtIntegration.HostDtmEditor(dtmFactory.GetAdditionalControl(connector, this), this, connector.ConnectorId));
				// The registered UI factory makes the pages of the Modbus channels and initial values that the connector holds.
				Type uiFactory = ComponentManager.Singleton.FindImplementations(typeof(IUIFactory)).FirstOrDefault();
				foreach (string stType in new[] { HostModbusChannelEditor.ChannelType, HostModbusChannelEditor.InitType })
				{
					if (uiFactory != null && HostModbusChannelEditor.Channels(connector, stType).Length > 0)
						editors.Add(new HostModbusChannelEditor((IUIFactory)ComponentManager.Singleton.Instantiate(uiFactory), this, connector.ConnectorId, stType));
				}
				foreach (Type type in ComponentManager.Singleton.FindImplementations(typeof(IStatusPageAdditionalControlFactory)))
				{
					IStatusPageAdditionalControlFactory statusFactory = (IStatusPageAdditionalControlFactory)ComponentManager.Singleton.Instantiate(type);
					if (!statusFactory.GetMatch(device, connector))
						continue;
					IStatusPageAdditionalControl control = statusFactory.GetAddtionalControl(device, connector);
					control.ConnectorId = connector.ConnectorId;
					control.ConnectorEditorFrame = this;
					statusControls.Add(control);
				}
			}
			if (statusControls.Count > 0)
				editors.Add(new HostStatusPage(statusControls));
			BaseDeviceEditors = editors.ToArray();
		}

		/// <summary>
		/// The factory of the highest match; a negative match does not match.
		/// </summary>
		private static T Best<T>(Func<T, int> match) where T : class
		{
			return ComponentManager.Singleton.FindImplementations(typeof(T)).Select(t => (T)ComponentManager.Singleton.Instantiate(t))
				.Select(f => new { Factory = f, Match = match(f) }).Where(f => f.Match >= 0).OrderByDescending(f => f.Match).FirstOrDefault()?.Factory;
		}

		public IEditorPage[] Pages => BaseDeviceEditors.SelectMany(e => e.Pages ?? new IEditorPage[0]).ToArray();

		/// <summary>
		/// A tab for each page of the editors (an editor that makes its pages when it is reloaded has none until then).
		/// </summary>
		public Control Control
		{
			get
			{
				if (_tabs == null)
				{
					_tabs = new TabControl { Dock = DockStyle.Fill };
					FillTabs();
					_tabs.SelectedIndexChanged += OnSelectedPageChanged;
				}
				return _tabs;
			}
		}

		private void FillTabs()
		{
			_tabs.TabPages.Clear();
			foreach (IEditorPage page in Pages.Where(p => p != null))
			{
				TabPage tab = new TabPage(page.PageName);
				page.Control.Dock = DockStyle.Fill;
				tab.Controls.Add(page.Control);
				_tabs.TabPages.Add(tab);
			}
		}

		/// <summary>
		/// A page that is shown only while its tab is selected is told when its tab is selected and when another is.
		/// </summary>
		private void OnSelectedPageChanged(object sender, EventArgs e)
		{
			IEditorPage active = GetActiveEditorPage();
			foreach (IVisibleEditor page in Pages.OfType<IVisibleEditor>())
				page.IsHidden = (object)page != active;
		}

		public IEditorPage GetActiveEditorPage()
		{
			IEditorPage[] pages = Pages;
			int nIndex = _tabs?.SelectedIndex ?? 0;
			return nIndex >= 0 && nIndex < pages.Length ? pages[nIndex] : null;
		}

		public IDeviceObject GetDeviceObject(bool bToModify)
		{
			return (bToModify ? GetObjectToModify() : GetObjectToRead())?.Object as IDeviceObject;
		}

		public IDeviceObject GetAssociatedDeviceObject(bool bToModify)
		{
			return GetDeviceObject(bToModify);
		}

		/// <summary>
		/// An editor's pages may change (e.g. with a parameter): the tabs are built anew from them.
		/// </summary>
		public void UpdatePages(IConnectorEditor editor)
		{
			_tabs = null;
		}

		public IConnector GetConnector(int nConnectorId, bool bToModify)
		{
			return GetDeviceObject(bToModify)?.Connectors?.Cast<IConnector>().FirstOrDefault(c => c.ConnectorId == nConnectorId);
		}

		public IMetaObject GetObjectToRead()
		{
			return _toModify ?? ObjectManager.GetObjectToRead(ProjectHandle, ObjectGuid);
		}

		public IMetaObject GetObjectToModify()
		{
			if (_toModify == null)
				_toModify = ObjectManager.GetObjectToModify(ProjectHandle, ObjectGuid);
			return _toModify;
		}

		/// <summary>
		/// The editors write their pages into the object being modified, which is stored back in the project when committed.
		/// </summary>
		public void Save(bool bCommit)
		{
			foreach (IBaseDeviceEditor editor in BaseDeviceEditors)
				editor.Save(bCommit);
			if (_toModify != null && bCommit)
				ObjectManager.SetObject(_toModify, true);
			_toModify = null;
		}

		public void Reload()
		{
			_toModify = null;
			foreach (IBaseDeviceEditor editor in BaseDeviceEditors)
				editor.Reload();
			// An editor that makes its pages when it is reloaded gets its tabs now.
			if (_tabs != null && _tabs.TabPages.Count != Pages.Count(p => p != null))
				FillTabs();
		}

		public bool CanExecuteStandardCommand(Guid commandGuid)
		{
			return (GetActiveEditorPage() as IEditorPage3)?.CanExecuteStandardCommand(commandGuid) ?? false;
		}

		public void ExecuteStandardCommand(Guid commandGuid)
		{
			(GetActiveEditorPage() as IEditorPage3)?.ExecuteStandardCommand(commandGuid);
		}

		/// <summary>
		/// Tells the pages that a parameter of a connector was changed.
		/// </summary>
		public void RaiseParameterChanged(ParameterChangedEventArgs e)
		{
			ParameterChanged?.Invoke(this, e);
		}
	}
}

/*
 * Hosts the redundancy editor's settings page, which rebuilds a tab control of settings tabs on
 * each Reload. Reload creates the built-in connection and settings tabs plus one tab per
 * registered factory, reloads each one, and filters them against the redundancy object's
 * allowed-tab list. It then orders them by that list and drops the Eth and mixed connection tabs
 * when an IP tab is present. The read and write buttons save the editor, resolve and cache the
 * online devices of both PLCs, raise an event, and run the matching command; OnHandleDestroyed
 * disconnects the cached devices. SettingsHelper queries a connected device for its network
 * adapters, and MacAddress parses and formats six-byte addresses.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.DeviceEditor;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.PlcLogicObject;
using PELTELOR.ElreVia.Redundancy.Properties;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.Redundancy
{
	/// <summary>
	/// Serves as its own single editor page: Pages returns only this instance and Control returns
	/// the control itself. Tabs receive this page in their constructors.
	/// </summary>
	public class RedundancySettingsPage : UserControl, IRedundancySettingsPage, IRedundancyEditorPageAppearance, IBaseRedundancyEditor
	{
		/// <summary>
		/// Holds a TabInfo for every tab whose Reload succeeded in the last rebuild, whether shown
		/// or not; ClearTabList disposes them on the next rebuild.
		/// </summary>
		private TabList _tabList = new TabList();
		/// <summary>
		/// Only the tabs actually placed on the tab control, in display order. Save writes only
		/// through these.
		/// </summary>
		private LList<IRedundancySettingsTab> _visibleTabs = new LList<IRedundancySettingsTab>();

		/// <summary>
		/// Supplies the redundancy meta object, and is saved before each reload, read and write.
		/// </summary>
		private IRedundancyEditorFrame _editorFrame;
		/// <summary>
		/// Filled lazily by the button handlers and reused on later clicks until OnHandleDestroyed
		/// releases them.
		/// </summary>
		private IOnlineDevice8 _onlineDevicePlc1;
		private IOnlineDevice8 _onlineDevicePlc2;

		private IContainer components;
		private TabControl _tabControl;
		private Label _infoIconLabel;
		private Label _infoLabel;
		private Button _readSettingsButton;
		private Button _writeSettingsButton;

		public event ReadWriteSettingsEventHandler ReadSettings;
		public event ReadWriteSettingsEventHandler WriteSettings;

		/// <summary>
		/// The editor frame must be set before the label text is built, because both helper lookups
		/// go through it. The format string receives a number, the communication page name and the
		/// top-level device name, then a second number, the state page name and the redundancy
		/// object name.
		/// </summary>
		public RedundancySettingsPage(IRedundancyEditorFrame editorFrame)
		{
			InitializeComponent();
			_editorFrame = editorFrame;
			string strDeviceCommunicationPageName = this.GetDeviceCommunicationPageName();
			string strPlcName = GetTopLevelDevObject().Name;
			string strRedundancyName = _editorFrame.GetMetaObject(false).Name;

			this._infoLabel.Text = string.Format(Resources.SelectDeviceInfoText,
				1, strDeviceCommunicationPageName, strPlcName,
				2, Resources.RedundancyStatePageName, strRedundancyName);
		}

		/// <summary>
		/// SharedDisconnect is passed this page as owner. The fields are nulled afterwards, so a
		/// later button click resolves the devices again.
		/// </summary>
		protected override void OnHandleDestroyed(EventArgs e)
		{
			if (this._onlineDevicePlc1 != null && this._onlineDevicePlc1.IsConnected)
			{
				this._onlineDevicePlc1.SharedDisconnect(this);
			}

			if (this._onlineDevicePlc2 != null && this._onlineDevicePlc2.IsConnected)
			{
				this._onlineDevicePlc2.SharedDisconnect(this);
			}

			this._onlineDevicePlc1 = null;
			this._onlineDevicePlc2 = null;

			base.OnHandleDestroyed(e);
		}

		#region IEditorPage Members

		public string PageIdentifier
		{
			get { return "RedundancySettingsPage"; }
		}

		public bool HasOnlineMode
		{
			get { return true; }
		}

		public IRedundancyEditorPage[] Pages
		{
			get { return new IRedundancyEditorPage[] { this }; }
		}

		public void Reload()
		{
			this.Visible = false; // beschleunigt das Neuerstellen der Tabs
			// Reselection uses the position, not the tab identity, so a different tab may end up
			// selected if the list changed.
			int nOldSelectedIndex = this._tabControl.SelectedIndex;

			// Achtung: Reload löscht alle eventuell vorher durch die Eingabehilfe geänderten Objekte!
			_editorFrame.Save(true);

			// free old tabs first
			foreach (TabInfo info in this._tabList)
			{
				// A factory may have produced a null tab; it has no control to dispose.
				if (info.Tab == null)
				{
					continue;
				}

				// Only the tab's control is disposed here; ClearTabList later disposes the tab
				// itself when it implements IDisposable.
				info.Tab.Control.Dispose();
			}

			// remove TabControl from Controls, delete TabPages and only then (re-)add it to Controls
			this.Controls.Remove(this._tabControl);
			// If any step fails, the catch re-adds the detached tab control so the page is not
			// left without it; the exception goes no further.
			try
			{
				this._tabControl.TabPages.Clear();
				this.ClearTabList();
				this._visibleTabs.Clear();
				this.Controls.Add(this._tabControl);

				// Erstellt eine Liste der zur Verfügung stehenden Settigns-Tabs
				TabList tabList = this.CreateTabList();

				// Liste der aktiven Tabs
				LList<IRedundancySettingsTab> visibleTabs = new LList<IRedundancySettingsTab>();

				// Liste in den Settings gespeicherten Tabs
				string[] allowedTabs = this.GetAllowedTabs();

				// Es werden für die Tabs die verfügbaren Settings  berechnet.
				foreach (TabInfo info in tabList)
				{
					// A tab whose Reload or visibility check throws never reaches AddTab, so it is
					// neither shown nor kept in _tabList.
					try
					{
						if (info.Tab != null)
						{
							info.Tab.Reload();
							// Example: with allowed tabs {"eth"}, only the tab whose identifier is
							// "ETH" in any case is marked visible; with a null or empty list,
							// every tab is.
							info.ShowTab = this.CheckTabInfoVisibility(info.Tab);
							if (info.ShowTab)
							{
								visibleTabs.Add(info.Tab);
							}
							this._tabList.AddTab(info);
						}
					}
					catch
					{
						// Nothing todo
					}
				}

				// Visible tabs are ordered by the allowed list before the IP/Eth/mixed rule is
				// applied.
				LList<IRedundancySettingsTab> sortedTabs = this.SortTabPages(visibleTabs, allowedTabs);

				IRedundancySettingsTab ipTab = null;
				IRedundancySettingsTab ethTab = null;
				IRedundancySettingsTab mixedTab = null;

				// Finding out if we have IP or ETH or both available in the redundancy configuration
				foreach (IRedundancySettingsTab tab in sortedTabs)
				{
					IRedundancySettingsTabAppearance tabApp = tab as IRedundancySettingsTabAppearance;
					if (tabApp == null)
					{
						continue;
					}
					string tabIdentifier = tabApp.PageIdentifier;
					// Identifiers are compared case-insensitively. If two tabs share an
					// identifier, the later one in sorted order is the one recorded.
					if (tabIdentifier.ToLowerInvariant() == RedundancyConnectionIPSettingsTab.PAGE_IDENTIFIER.ToLowerInvariant())
					{
						ipTab = tab;
					}
					else if (tabIdentifier.ToLowerInvariant() == RedundancyConnectionEthSettingsTab.PAGE_IDENTIFIER.ToLowerInvariant())
					{
						ethTab = tab;
					}
					else if (tabIdentifier.ToLowerInvariant() == RedundancyConnectionMixSettingsTab.PAGE_IDENTIFIER.ToLowerInvariant())
					{
						mixedTab = tab;
					}
				}
				// if the IP tab is available, the ETH and mixed tabs are not shown
				if (ipTab != null)
				{
					// The Eth and mixed tabs are removed only from the display list. They stay in
					// _tabList and are disposed on the next reload, but Save never reaches them
					// because they never enter _visibleTabs.
					if (ethTab != null)
					{
						sortedTabs.Remove(ethTab);
					}
					if (mixedTab != null)
					{
						sortedTabs.Remove(mixedTab);
					}
				}

				// Erstellt die für die Anzeige erforderlichen Tabs
				foreach (IRedundancySettingsTab tab in sortedTabs)
				{
					// Pages are added in sortedTabs order, which becomes the visible tab order.
					TabPage page = this.CreateTab(tab);
					this._tabControl.TabPages.Add(page);

					this._visibleTabs.Add(tab);
				}

				// Find selected tab
				if (this._tabControl.TabCount > nOldSelectedIndex && APEnvironment.Engine.Frame.ActiveView != null)
				{
					// The frame's active view is captured and reassigned so that changing
					// SelectedTab does not leave a different view active.
					IView activeView = APEnvironment.Engine.Frame.ActiveView;
					this._tabControl.SelectedTab = this._tabControl.TabPages[nOldSelectedIndex];
					APEnvironment.Engine.Frame.ActiveView = activeView;
				}
			}
			catch
			{
				// The tab control is re-added only when it is missing, because the failure may
				// have occurred after it was already added back.
				if (!this.Controls.Contains(this._tabControl))
				{
					this.Controls.Add(this._tabControl);
				}
			}
			// Runs after a failure too, since the catch does not rethrow.
			this.Visible = true;
		}

		/// <summary>
		/// Tabs are saved in display order. Hidden or suppressed tabs are not saved.
		/// </summary>
		public void Save(bool bCommit)
		{
			foreach (IRedundancySettingsTab tab in this._visibleTabs)
			{
				tab.Save(bCommit);
			}
		}

		/// <summary>
		/// Tag keeps the tab so GetActiveTabPage can recover it from the selected page.
		/// AutoScrollMinSize captures the control's size at this moment, so a page smaller than
		/// that shows scrollbars.
		/// </summary>
		private TabPage CreateTab(IRedundancySettingsTab tab)
		{
			TabPage page = new TabPage();

			page.Text = tab.PageName;
			page.Controls.Add(tab.Control);
			page.Tag = tab;

			tab.Control.Dock = DockStyle.Fill;

			UserControl ctl = tab.Control as UserControl;
			if (ctl != null)
			{
				ctl.AutoScroll = true;
				ctl.AutoScrollMargin = new Size(0, 0);
				ctl.AutoScrollMinSize = new Size(tab.Control.Width, tab.Control.Height);
			}

			return page;
		}

		/// <summary>
		/// A null tab fails the is-check, so null entries are skipped.
		/// </summary>
		private void ClearTabList()
		{
			foreach (TabInfo info in this._tabList)
			{
				if (info.Tab is IDisposable)
				{
					((IDisposable)info.Tab).Dispose();
				}
			}
			this._tabList.Clear();
		}

		/// <summary>
		/// Erstellet eine Liste der zur Verfügung stehenden Settigns-Tabs
		/// </summary>
		/// <returns></returns>
		private TabList CreateTabList()
		{
			// The built-in tabs come first in a fixed order (IP, Eth, mixed, general), followed by
			// factory tabs; tabs missing from the allowed list keep this relative order.
			TabList editorList = new TabList();

			RedundancyConnectionIPSettingsTab connectionIPSettingsPage = new RedundancyConnectionIPSettingsTab(this);
			editorList.AddTab(new TabInfo(connectionIPSettingsPage));

			RedundancyConnectionEthSettingsTab connectionEthSettingsPage = new RedundancyConnectionEthSettingsTab(this);
			editorList.AddTab(new TabInfo(connectionEthSettingsPage));

            RedundancyConnectionMixSettingsTab connectionMixSettingsPage = new RedundancyConnectionMixSettingsTab(this);
            editorList.AddTab(new TabInfo(connectionMixSettingsPage));

            RedundancySettingsTab redundacySettingsTab = new RedundancySettingsTab(this);
			editorList.AddTab(new TabInfo(redundacySettingsTab));

			this.CreateSettingsTabs(ref editorList);

			return editorList;
		}

		/// <summary>
		/// Erstellt die "eigenen" Seiten für die Settings (z.B. Communication Tab)
		/// </summary>
		/// <param name="editorList">Liste der angezeigten Seiten</param>
		private void CreateSettingsTabs(ref TabList editorList)
		{
			// Each registered factory contributes exactly one entry, even if it returns null;
			// Reload skips null entries.
			foreach (IRedundancySettingsTabFactory factory in APEnvironment.RedundancySettingsTabFactories)
			{
				IRedundancySettingsTab tab = factory.Create(this);
				editorList.AddTab(new TabInfo(tab));
			}
		}

		/// <summary>
		/// Erstellt die Reihenfolge der anzuzeigenden Tabs
		/// </summary>
		/// <param name="tabs">Liste der auzuwählenden Tabs</param>
		/// <param name="allowedTabs">Array der erlaubten Settings</param>
		/// <returns>Liste der anzuzeigenden Tabs</returns>
		private LList<IRedundancySettingsTab> SortTabPages(LList<IRedundancySettingsTab> tabs, string[] allowedTabs)
		{
			// Listed tabs come first in list order, then the rest keep their input order. Example:
			// allowed {"Eth", "ip", "eth"} with tabs [IP, Eth, X] gives [Eth, IP, X]. The Contains
			// check stops the repeated "eth" from adding Eth twice.
			LList<IRedundancySettingsTab> resultList = new LList<IRedundancySettingsTab>();

			if (allowedTabs != null)
			{
				// Erstellt die neue Reihenfolge der Tabs
				foreach (string strAllowedTab in allowedTabs)
				{
					foreach (IRedundancySettingsTab tab in tabs)
					{
						IRedundancySettingsTabAppearance tabApp = tab as IRedundancySettingsTabAppearance;
						if (tabApp == null)
						{
							continue;
						}
						string strTabIdentifier = tabApp.PageIdentifier;
						if (strAllowedTab.ToLowerInvariant() == strTabIdentifier.ToLowerInvariant() && !resultList.Contains(tab))
						{
							resultList.Add(tab);
						}
					}
				}

				// Die Tabs, die in der Definierung nicht enthalten sind, definieren.
				foreach (IRedundancySettingsTab tab in tabs)
				{
					if (!resultList.Contains(tab))
					{
						resultList.Add(tab);
					}
				}
			}
			else
			{
				// A null list leaves the input order unchanged.
				resultList.AddRange(tabs);
			}

			return resultList;
		}

		/// <summary>
		/// Handlers run synchronously before the read command is executed.
		/// </summary>
		private void OnReadSettings(int nProjectHandle, Guid guidDeviceObjectPlc1, Guid guidDeviceObjectPlc2)
		{
			if (this.ReadSettings != null)
			{
				this.ReadSettings(this, new ReadWriteSettingsEventArgs(nProjectHandle, guidDeviceObjectPlc1, guidDeviceObjectPlc2));
			}
		}

		private void OnWriteSettings(int nProjectHandle, Guid guidDeviceObjectPlc1, Guid guidDeviceObjectPlc2)
		{
			if (this.WriteSettings != null)
			{
				this.WriteSettings(this, new ReadWriteSettingsEventArgs(nProjectHandle, guidDeviceObjectPlc1, guidDeviceObjectPlc2));
			}
		}

		/// <summary>
		/// The editor is saved first so that the command works on the current redundancy object.
		/// </summary>
		private void OnWriteRedundancySettingsButtonClick(object sender, EventArgs e)
		{
			// Stellt sicher, dass alle Änderungen im Redundancy Obejtk gespeichert sind
			this._editorFrame.Save(true);
			IMetaObject redundancyMo = _editorFrame.GetMetaObject(false);
			IRedundancyObject redundancyObj = redundancyMo.Object as IRedundancyObject;
			IMetaObject parentMo = APEnvironment.ObjectMgr.GetObjectToRead(redundancyMo.ProjectHandle, redundancyMo.ParentObjectGuid);
			IObject parentObject = parentMo.Object;
			IMetaObjectStub parentParentStub = APEnvironment.ObjectMgr.GetMetaObjectStub(redundancyMo.ProjectHandle, redundancyMo.ObjectGuid);

			// The walk starts at the redundancy object's own stub and climbs until it finds an
			// ancestor that is a PLC logic object; that ancestor's parent is taken as PLC 1's
			// device. If none is found, the loop ends at the root, whose ParentObjectGuid is
			// Guid.Empty, and PLC 1 stays unresolved.
			while (parentParentStub.ParentObjectGuid != Guid.Empty)
			{
				parentParentStub = APEnvironment.ObjectMgr.GetMetaObjectStub(redundancyMo.ProjectHandle, parentParentStub.ParentObjectGuid);

				if (typeof(IPlcLogicObject).IsAssignableFrom(parentParentStub.ObjectType))
				{
					// With PLC 1 already cached, the loop still stops on the PLC logic stub, so
					// the guid passed to the event below remains that stub's parent.
					if (this._onlineDevicePlc1 != null)
					{
						break;
					}

					if (!(APEnvironment.ObjectMgr.GetObjectToRead(redundancyMo.ProjectHandle,
																  parentParentStub.ParentObjectGuid).Object
								is IDeviceObject6 topLevelObject))
					{
						break;
					}

					this._onlineDevicePlc1 = APEnvironment.OnlineMgr.GetOnlineDevice(topLevelObject.MetaObject.ObjectGuid) as IOnlineDevice8;
					break;
				}
			}

			// PLC 2 is the device referenced by the redundancy object. It stays null if that
			// object does not exist, is not an IDeviceObject6, or its online device is not an
			// IOnlineDevice8.
			if (this._onlineDevicePlc2 == null && APEnvironment.ObjectMgr.ExistsObject(redundancyMo.ProjectHandle, redundancyObj.DeviceObjectGuid))
			{
				if (APEnvironment.ObjectMgr.GetObjectToRead(redundancyMo.ProjectHandle, redundancyObj.DeviceObjectGuid).Object
						is IDeviceObject6 secondDeviceObject)
				{
					this._onlineDevicePlc2 = APEnvironment.OnlineMgr.GetOnlineDevice(secondDeviceObject.MetaObject.ObjectGuid) as IOnlineDevice8;
				}
			}

			// Subscribers receive the guids before the command runs. The first guid is Guid.Empty
			// when no PLC logic ancestor was found.
			this.OnWriteSettings(redundancyMo.ProjectHandle, parentParentStub.ParentObjectGuid, redundancyObj.DeviceObjectGuid);

			// Ausführung des Kommandos WriteSettings, das die Settings auf die SPS schreibt. 
			WriteSettingsCommand.WriteSettings(this, this._onlineDevicePlc1, this._onlineDevicePlc2, redundancyMo.ObjectGuid);
		}

		/// <summary>
		/// Mirrors the write handler step for step. Only the raised event and the command that runs
		/// differ.
		/// </summary>
		private void OnReadRedundancySettingsButtonClick(object sender, EventArgs e)
		{
			// Stellt sicher, dass alle Änderungen im Redundancy Objekt gespeichert sind
			this._editorFrame.Save(true);
			IMetaObject redundancyMo = this._editorFrame.GetMetaObject(false);
			IRedundancyObject redundancyObj = redundancyMo.Object as IRedundancyObject;
			IMetaObject parentMo = APEnvironment.ObjectMgr.GetObjectToRead(redundancyMo.ProjectHandle, redundancyMo.ParentObjectGuid);
			IObject parentObject = parentMo.Object;
			IMetaObjectStub parentParentStub = APEnvironment.ObjectMgr.GetMetaObjectStub(redundancyMo.ProjectHandle, redundancyMo.ObjectGuid);

			while (parentParentStub.ParentObjectGuid != Guid.Empty)
			{
				parentParentStub = APEnvironment.ObjectMgr.GetMetaObjectStub(redundancyMo.ProjectHandle,
																			 parentParentStub.ParentObjectGuid);

				if (typeof(IPlcLogicObject).IsAssignableFrom(parentParentStub.ObjectType))
				{
					if (this._onlineDevicePlc1 != null)
					{
						break;
					}

					if (!(APEnvironment.ObjectMgr.GetObjectToRead(redundancyMo.ProjectHandle, parentParentStub.ParentObjectGuid).Object
							is IDeviceObject6 topLevelObject))
					{
						break;
					}

					this._onlineDevicePlc1 = APEnvironment.OnlineMgr.GetOnlineDevice(topLevelObject.MetaObject.ObjectGuid) as IOnlineDevice8;
					break;
				}
			}

			if (this._onlineDevicePlc2 == null && APEnvironment.ObjectMgr.ExistsObject(redundancyMo.ProjectHandle, redundancyObj.DeviceObjectGuid))
			{
				if (APEnvironment.ObjectMgr.GetObjectToRead(redundancyMo.ProjectHandle, redundancyObj.DeviceObjectGuid).Object is IDeviceObject6 secondDeviceObject)
				{
					this._onlineDevicePlc2 = APEnvironment.OnlineMgr.GetOnlineDevice(secondDeviceObject.MetaObject.ObjectGuid) as IOnlineDevice8;
				}
			}

			this.OnReadSettings(redundancyMo.ProjectHandle, parentParentStub.ParentObjectGuid, redundancyObj.DeviceObjectGuid);

			// Ausführung des Kommandos ReadSettings, das die Settings von der SPS laedt.
			ReadSettingsCommand.ReadSettings(this, this._onlineDevicePlc1, this._onlineDevicePlc2, redundancyMo.ObjectGuid);
		}

		private string GetDeviceCommunicationPageName()
		{
			return Resources.CommunicationPageName;
		}

		/// <summary>
		/// Starts at the redundancy object's parent and climbs until an object has no parent. The
		/// root found is the object whose Name appears in the info text.
		/// </summary>
		private IMetaObject GetTopLevelDevObject()
		{
			IMetaObject redundancyMo = _editorFrame.GetMetaObject(false);
			IMetaObject parent = APEnvironment.ObjectMgr.GetObjectToRead(redundancyMo.ProjectHandle, redundancyMo.ParentObjectGuid);
			while (parent.ParentObjectGuid != Guid.Empty)
			{
				parent = APEnvironment.ObjectMgr.GetObjectToRead(parent.ProjectHandle, parent.ParentObjectGuid);
			}

			return parent;
		}
		#endregion

		#region IFillFromMetaObject Members

		/// <summary>
		/// These members forward to the editor frame, so tabs holding this page reach the same
		/// objects the frame edits.
		/// </summary>
		public IMetaObject GetMetaObject(bool bToModify)
		{
			return this._editorFrame.GetMetaObject(bToModify);
		}

		public IRedundancyObject GetRedundancyObject(bool bToModify)
		{
			return this._editorFrame.GetRedundancyObject(bToModify);
		}

		public IDeviceObject GetDeviceObject(bool bToModify)
		{
			return this._editorFrame.GetDeviceObject(bToModify);
		}

		#endregion

		#region IRedundancyEditorPageAppearance Members

		public Icon Icon
		{
			get { return null; }
		}

		public string PageName
		{
			get { return Resources.RedundancySettingsPageName; }
		}

		#endregion

		#region IEditorPage Members

		public Control Control
		{
			get { return this; }
		}

		#endregion

		#region IRedundancySettingsPage Members

		/// <summary>
		/// Returns null when no tab is selected or when the selected tab does not implement
		/// IEditorPage.
		/// </summary>
		public IEditorPage GetActiveTabPage()
		{
			if (this._tabControl.SelectedTab != null)
			{
				return this._tabControl.SelectedTab.Tag as IEditorPage;
			}
			return null;
		}

		#endregion

		#region Checks

		/// <summary>
		/// Liefert die im Redundancy Objekt gespeicherten erlaubten Tabs
		/// </summary>
		/// <returns></returns>
		private string[] GetAllowedTabs()
		{
			// May return null; SortTabPages then keeps the creation order.
			return (this._editorFrame.GetMetaObject(false).Object as IRedundancyObject).AllowedSettingsTabs;
		}

		/// <summary>
		/// Überprüft, ob die Page angezeigt werden kann
		/// </summary>
		/// <param name="page"></param>
		/// <returns></returns>
		private bool CheckTabInfoVisibility(IRedundancySettingsTab page)
		{
			// A null or empty allowed list shows every tab. A non-empty list shows only the tabs
			// it names.
			bool showTab = true;
			IRedundancyObject redundancyObj = this._editorFrame.GetRedundancyObject(false);
			if (redundancyObj.AllowedSettingsTabs?.Length > 0)
			{
				showTab = this.CheckTabAppearance(redundancyObj.AllowedSettingsTabs, page);
			}

			return showTab;
		}

		/// <summary>
		/// Überprüft, ob der zu zeichnende Tab im Tabarray enthalten ist
		/// </summary>
		/// <param name="allowedTabs"></param>
		/// <param name="tab"></param>
		/// <returns></returns>
		private bool CheckTabAppearance(string[] allowedTabs, IRedundancySettingsTab tab)
		{
			// Tabs that do not implement IRedundancySettingsTabAppearance have no identifier and
			// therefore never match, so they are hidden whenever a non-empty list exists.
			bool result = false;

			if (allowedTabs != null && typeof(IRedundancySettingsTabAppearance).IsAssignableFrom(tab.GetType()))
			{
				string strTabIdentifier = ((IRedundancySettingsTabAppearance)tab).PageIdentifier;
				for (int i = 0; i < allowedTabs.Length; i++)
				{
					if (allowedTabs[i].ToLowerInvariant() == strTabIdentifier.ToLowerInvariant())
					{
						result = true;
						break;
					}
				}
			}

			return result;
		}
		#endregion

		/// <summary>
		/// Disposes the designer's component container before the base disposal.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Texts, sizes and positions come from the resource file via ApplyResources. Only the
		/// button click handlers and the minimum size are set in code.
		/// </summary>
		private void InitializeComponent()
		{
			ComponentResourceManager resources = new ComponentResourceManager(typeof(RedundancySettingsPage));
			this._tabControl = new TabControl();
			this._infoIconLabel = new Label();
			this._infoLabel = new Label();
			this._readSettingsButton = new Button();
			this._writeSettingsButton = new Button();
			this.SuspendLayout();
			// 
			// _tabControl
			// 
			this._tabControl.AllowDrop = true;
			resources.ApplyResources(this._tabControl, "_tabControl");
			this._tabControl.Name = "_tabControl";
			this._tabControl.SelectedIndex = 0;
			// 
			// _infoIconLabel
			// 
			resources.ApplyResources(this._infoIconLabel, "_infoIconLabel");
			this._infoIconLabel.Name = "_infoIconLabel";
			// 
			// _infoLabel
			// 
			resources.ApplyResources(this._infoLabel, "_infoLabel");
			this._infoLabel.Name = "_infoLabel";
			// 
			// _readSettingsButton
			// 
			resources.ApplyResources(this._readSettingsButton, "_readSettingsButton");
			this._readSettingsButton.Name = "_readSettingsButton";
			this._readSettingsButton.UseVisualStyleBackColor = true;
			this._readSettingsButton.Click += new EventHandler(this.OnReadRedundancySettingsButtonClick);
			// 
			// _writeSettingsButton
			// 
			resources.ApplyResources(this._writeSettingsButton, "_writeSettingsButton");
			this._writeSettingsButton.Name = "_writeSettingsButton";
			this._writeSettingsButton.UseVisualStyleBackColor = true;
			this._writeSettingsButton.Click += new EventHandler(this.OnWriteRedundancySettingsButtonClick);
			// 
			// RedundancySettingsPage
			// 
			this.AutoScaleMode = AutoScaleMode.Inherit;
			resources.ApplyResources(this, "$this");
			this.Controls.Add(this._readSettingsButton);
			this.Controls.Add(this._writeSettingsButton);
			this.Controls.Add(this._infoIconLabel);
			this.Controls.Add(this._infoLabel);
			this.Controls.Add(this._tabControl);
			this.MinimumSize = new Size(562, 210);
			this.Name = "RedundancySettingsPage";
			this.ResumeLayout(false);
		}
	}

	#region TabInfo
	/// <summary>
	/// Pairs a tab with the visibility flag that Reload computes for it.
	/// </summary>
	internal class TabInfo
	{
		#region Fields
		private bool _bShowTab;
		private IRedundancySettingsTab _tab;
		#endregion
		#region Programming
		internal TabInfo(IRedundancySettingsTab tab)
		{
			_tab = tab;
		}
		#endregion

		#region Properties
		internal bool ShowTab
		{
			get { return _bShowTab; }
			set { _bShowTab = value; }
		}

		internal IRedundancySettingsTab Tab
		{
			get { return _tab; }
			set { _tab = value; }
		}
		#endregion
	}
	#endregion

	#region TabList
	/// <summary>
	/// A thin wrapper whose enumerator is non-generic, so each foreach casts its items to TabInfo.
	/// </summary>
	internal class TabList : System.Collections.IEnumerable
	{
		private LList<TabInfo> _alTabs = new LList<TabInfo>();

		internal void AddTab(TabInfo tabInfo)
		{
			_alTabs.Add(tabInfo);
		}

		internal void Clear()
		{
			_alTabs.Clear();
		}

		public System.Collections.IEnumerator GetEnumerator()
		{
			return _alTabs.GetEnumerator();
		}
	}

	#endregion

	internal static class SettingsHelper
	{
		private const int IP_SYSCMDS_SERVICE_ID = 7;
		private const int IP_SYSCMD_EMB_NET_GET_ADAPTERS = 119;
		private const int IP_TAG_EMB_NET_NAME = 2;
		private const int IP_TAG_EMB_NET_DESC = 3;
		private const int IP_TAG_EMB_NET_ADDRESS = 4;

		/// <summary>
		/// Connects and sends one service request, treating each non-data top-level tag as one
		/// adapter whose data child tags supply its name, description and address; unknown tags are
		/// ignored. Disconnect runs in finally even if reading fails. A device that does not
		/// connect causes DeviceNotConnectedException, and an empty reply yields an empty array.
		/// </summary>
		internal static NetworkAdapter[] GetAdapters(IOnlineDevice dev)
		{
			LList<NetworkAdapter> adapters = new LList<NetworkAdapter>();
			dev.Connect();

			if (dev.IsConnected)
			{
				try
				{
					var serviceWriter = dev.CreateService(IP_SYSCMDS_SERVICE_ID, IP_SYSCMD_EMB_NET_GET_ADAPTERS);
					var adRead = dev.ExecuteService(serviceWriter);

					foreach (IServiceTagReader adReader in adRead)
					{
						if (adReader.IsDataTag)
						{
							continue;
						}

						// A fresh MacAddress per adapter keeps one adapter's address from carrying
						// over to the next.
						MacAddress mac = new MacAddress();
						NetworkAdapter adap = new NetworkAdapter();

						foreach (IServiceTagReader tag in adReader)
						{
							if (!tag.IsDataTag)
							{
								continue;
							}

							switch (tag.TagId)
							{
								case IP_TAG_EMB_NET_ADDRESS:

									// SetMacAddress accepts only a six-byte array; any other
									// length leaves the address invalid, and GetMacAddress then
									// returns null.
									byte[] database = tag.ReadBytes(6);
									mac.SetMacAddress(database);
									adap.MacAddress = mac.GetMacAddress();
									break;

								case IP_TAG_EMB_NET_NAME:

									// Name and description are decoded as ASCII.
									adap.Name = tag.ReadString(System.Text.Encoding.ASCII);
									break;

								case IP_TAG_EMB_NET_DESC:

									adap.Description = tag.ReadString(System.Text.Encoding.ASCII);
									break;

								default:
									break;
							}
						}

						adapters.Add(adap);
					}

				}
				finally
				{
					dev.Disconnect();
				}
			}
			else
			{
				throw new DeviceNotConnectedException(Resources.ErrorNotLoggedIn);
			}

			return adapters.ToArray();
		}
	}

	/// <summary>
	/// Stores six bytes plus a validity flag. The bytes can be read as the first two bytes
	/// (FirstDWord) and the last four (SecondDWord). Example: 00 1A 2B 3C 4D 5E gives 0x001A and
	/// 0x2B3C4D5E.
	/// </summary>
	internal class MacAddress
	{
		bool _bIsValid;
		byte[] _adr = new byte[6];

		internal MacAddress()
		{
		}

		internal MacAddress(string st)
		{
			SetMacAddress(st);
		}

		internal void SetMacAddress(byte[] b)
		{
			// Keeps a reference to the caller's array rather than copying it. A wrong length marks
			// the address invalid but leaves the previous bytes in place.
			if (b.Length == 6)
			{
				_adr = b;
				_bIsValid = true;
			}
			else
			{
				_bIsValid = false;
			}
		}

		/// <summary>
		/// Accepts either 12 hex digits or a 17-character form with one separator character after
		/// each byte. The parsed bytes are copied into the existing array.
		/// </summary>
		internal void SetMacAddress(string st)
		{
			string newSt = ParseMacAddress(st);

			if (newSt != null)
			{
				// Hereby everything should be OK
				byte[] data = GetDataFromHexString(newSt, 6);
				for (int i = 0; i < 6; i++)
				{
					_adr[i] = data[i];
				}
				_bIsValid = true;
			}
			else
			{
				_bIsValid = false;
			}

			return;
		}

		internal bool IsValid
		{
			get { return _bIsValid; }
		}

		internal UInt32 FirstDWord
		{
			get
			{
				if (IsValid)
				{
					// Example: bytes 00 1A give (0x00 << 8) + 0x1A = 0x001A. An invalid address
					// reads as 0.
					return (((UInt32)_adr[0]) << 8) + _adr[1];
				}

				return 0;
			}

			set
			{
				// Only the low 16 bits are kept. Setting this marks the address valid even if the
				// other four bytes were never set.
				_adr[0] = (byte)((value & 0xFF00) >> 8);
				_adr[1] = (byte)(value & 0x00FF);
				_bIsValid = true;
			}
		}

		internal UInt32 SecondDWord
		{
			get
			{
				if (IsValid)
				{
					// Bytes 2 to 5 are combined big-endian: 2B 3C 4D 5E gives 0x2B3C4D5E.
					return (((UInt32)_adr[2]) << 24) + (((UInt32)_adr[3]) << 16) + (((UInt32)_adr[4]) << 8) + _adr[5];
				}

				return 0;
			}

			set
			{
				_adr[2] = (byte)((value & 0xFF000000) >> 24);
				_adr[3] = (byte)((value & 0x00FF0000) >> 16);
				_adr[4] = (byte)((value & 0x0000FF00) >> 8);
				_adr[5] = (byte)(value & 0x000000FF);
				_bIsValid = true;
			}
		}

		/// <summary>
		/// Writes two hex digits per byte, zero-padded and uppercased, for example "001A2B3C4D5E".
		/// Returns null when the address is invalid.
		/// </summary>
		internal string GetMacAddress()
		{
			if (!IsValid)
			{
				return null;
			}

			String result = String.Empty;

			for (int count = 0; count < 6; count++)
			{
				result += _adr[count].ToString("x").PadLeft(2, '0');
			}

			return result.ToUpperInvariant();
		}

		/// <summary>
		/// Returns the internal array itself, so writing to it changes this address.
		/// </summary>
		internal byte[] GetMacAddressArray
		{
			get
			{
				return _adr;
			}
		}

		internal string GetDashedMacAddress()
		{
			if (!IsValid)
			{
				return null;
			}

			String result = String.Empty;

			for (int count = 0; count < 6; count++)
			{
				result += _adr[count].ToString("x").PadLeft(2, '0');
			}

			// Each Insert shifts the later characters by one, so positions 2, 5, 8, 11 and 14
			// place a dash after every byte: "001A2B3C4D5E" becomes "00-1A-2B-3C-4D-5E".
			result = result.Insert(2, "-").Insert(5, "-").Insert(8, "-").Insert(11, "-").Insert(14, "-");

			return result.ToUpperInvariant();
		}

		/// <summary>
		/// Returns the 12 uppercase characters or null. Any length other than 12 or 17 is rejected.
		/// </summary>
		private string ParseMacAddress(string st)
		{
			if (st.Length == 12)
			{
				// Seems to be reasonable, now check each character to check if is it reasonable data
				string newSt = st.ToUpperInvariant();

				for (int i = 0; i < 12; i++)
				{
					char c = newSt[i];

					if (Char.IsDigit(c) || c == 'A' || c == 'B' || c == 'C' || c == 'D' || c == 'E' || c == 'F')
					{
						continue;
					}

					return null;
				}

				// Hereby everything should be OK
				return newSt;
			}

			if (st.Length == 17)
			{
				// Separators are removed from the highest index down, so the earlier indices are
				// still valid when their turn comes. The characters at those positions are not
				// checked.
				string newSt = st.Remove(14, 1).Remove(11, 1).Remove(8, 1).Remove(5, 1).Remove(2, 1).ToUpperInvariant();

				for (int i = 0; i < 12; i++)
				{
					char c = newSt[i];

					if (Char.IsDigit(c) || c == 'A' || c == 'B' || c == 'C' || c == 'D' || c == 'E' || c == 'F')
					{
						continue;
					}

					return null;
				}

				// Hereby everything should be OK
				return newSt;
			}

			return null;
		}

		/// <summary>
		/// Builds each byte from two characters, with the high nibble at the even index and the low
		/// nibble at the odd index. Example: "1A" gives low 0x0A, then 0x0A | (1 &lt;&lt; 4) =
		/// 0x1A. The string needs at least 2 * length characters.
		/// </summary>
		private byte[] GetDataFromHexString(string st, int length)
		{
			byte[] result = new byte[length];

			for (int count = 0; count < length; count++)
			{
				char c = st[2 * count + 1];

				if (c >= '0' && c <= '9')
				{
					result[count] = (byte)(c - 0x30);
				}
				else if (c >= 'a' && c <= 'f')
				{
					result[count] = (byte)(0x0A + (c - 'a'));
				}
				else if (c >= 'A' && c <= 'F')
				{
					result[count] = (byte)(0x0A + (c - 'A'));
				}
				else
				{
					return null;
				}

				c = st[2 * count];

				if (c >= '0' && c <= '9')
				{
					result[count] |= (byte)((c - 0x30) << 4);
				}
				else if (c >= 'a' && c <= 'f')
				{
					result[count] |= (byte)((0x0A + (c - 'a')) << 4);
				}
				else if (c >= 'A' && c <= 'F')
				{
					result[count] |= (byte)((0x0A + (c - 'A')) << 4);
				}
				else
				{
					return null;
				}


			}

			return result;
		}

	}

}

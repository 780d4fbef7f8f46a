/*
 * Shows and edits the receive and transmit PDO mappings of a CANopen remote device, with a notice
 * panel while PDO mapping is automatic. Parameter changes from the editor frame only flag a
 * reload, and the reload itself runs when the page becomes visible. It merges the configured PDOs
 * of both directions into one list shared by the two child editors and gives each editor its own
 * EDS PDOs. Saving on commit splits that shared list by type and writes each direction back to the
 * remote device connector, with change events from those writes ignored.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using PELTELOR.ElreVia;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.DeviceEditor;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.DeviceEditorCANbus.EditorPages;
using PELTELOR.ElreVia.DeviceEditorCANbus.Controls;

namespace PELTELOR.ElreVia.DeviceEditorCANbus
{
	[AssociatedOnlineHelpTopicAttribute("core_canbus_configuration_editor.chm::/_can_edt_canopen_device_pdos.htm")]
	public partial class RemoteDevicePDOPage : CANEditorPageBase, IEditorPageAppearance3, IVisibleEditor
	{
		/// <summary>
		/// Starts hidden so that the first switch to visible in IsHidden triggers the initial load.
		/// </summary>
		private bool _bIsHidden = true;

		/// <summary>
		/// The child editors come from the split view, which exists only after InitializeComponent
		/// has run.
		/// </summary>
		public RemoteDevicePDOPage()
		{
			InitializeComponent();
			_TPDOEditor = _PDOView.TPDOEditor;
			_RPDOEditor = _PDOView.RPDOEditor;
		}
		private IConnectorEditorFrame _ParentFrame;
		/// <summary>
		/// Detaches OnParameterChanged from the previous frame before attaching it to the new one,
		/// so a discarded frame no longer flags this page for reload.
		/// </summary>
		public IConnectorEditorFrame ConnectorEditorFrame
		{
			get { return _ParentFrame; }
			set
			{
				if (value == null || !Object.Equals(_ParentFrame, value))
				{
					if (_ParentFrame != null)
					{
						_ParentFrame.ParameterChanged -= new ParameterChangedEventHandler(OnParameterChanged);
					}
				}

				_ParentFrame = value;

				if (_ParentFrame != null)
				{
					_ParentFrame.ParameterChanged += new ParameterChangedEventHandler(OnParameterChanged);
				}

			}
		}

		/// <summary>
		/// Assigning null detaches the parameter-change handler when the control's window goes
		/// away.
		/// </summary>
		protected override void OnHandleDestroyed(EventArgs e)
		{
			this.ConnectorEditorFrame = null;
			base.OnHandleDestroyed(e);
		}

		/// <summary>
		/// Only sets _bNeedsReload and never reloads at once. The relevant ids are the node id, the
		/// auto-config flag, and the receive and transmit PDO parameter and mapping ranges. Changes
		/// raised while this page is saving are ignored, so its own writes don't force a reload.
		/// </summary>
		private void OnParameterChanged(object sender, ParameterChangedEventArgs e)
		{
			if (e.Parameter != null && !this._bInSave)
			{
				if (e.Parameter.Id == (long)CANConstants.CAN_DEVICE_NODEID || e.Parameter.Id == (long)CANConstants.CAN_PDO_AUTOCONFIG)
				{
					_bNeedsReload = true;
					return;
				}
				else if ((e.Parameter.Id >= (long)CANConstants.CAN_PDORECEIVE_START_ADDRESS &&
						  e.Parameter.Id <= (long)CANConstants.CAN_PDORECEIVE_END_ADDRESS) ||
						 (e.Parameter.Id >= (long)CANConstants.CAN_PDORECEIVE_MAPPING_START_ADDRESS &&
						  e.Parameter.Id <= (long)CANConstants.CAN_PDORECEIVE_MAPPING_END_ADDRESS))
				{
					_bNeedsReload = true;
					return;
				}
				else if ((e.Parameter.Id >= (long)CANConstants.CAN_PDOTRANSMIT_START_ADDRESS &&
						  e.Parameter.Id <= (long)CANConstants.CAN_PDOTRANSMIT_END_ADDRESS) ||
						 (e.Parameter.Id >= (long)CANConstants.CAN_PDOTRANSMIT_START_ADDRESS &&
						  e.Parameter.Id <= (long)CANConstants.CAN_PDOTRANSMIT_MAPPING_END_ADDRESS))
				{
					_bNeedsReload = true;
					return;
				}
			}
		}

		#region Editing

		/// <summary>
		/// Asks the receive editor first and falls back to the transmit editor only when the
		/// receive editor reports that it couldn't open the index.
		/// </summary>
		public void TryOpenPDOProperties(uint uiCommIndex)
		{
			if (!_RPDOEditor.TryOpenPDOProperties(uiCommIndex))
			{
				_TPDOEditor.TryOpenPDOProperties(uiCommIndex);
			}
		}

		#endregion
		/// <summary>
		/// Opens the PDO properties dialog after the editor has been opened
		/// </summary>
		public bool OpenPdoProperties
		{ get; set; }

		/// <summary>
		/// Communication index that IsHidden opens when OpenPdoProperties is set.
		/// </summary>
		public uint OpenPDOComIndex
		{ get; set; }

		/// <summary>
		/// The module Id of the device
		/// </summary>
		public int ConnectorId
		{ get; set; }

		public override System.Windows.Forms.Control Control
		{
			get
			{
				return this;
			}
		}

		public override System.Drawing.Icon Icon
		{
			get
			{
				return null;
			}
		}

		public override string PageName
		{
			get
			{
				return Strings.RemoteDevicePDOPageName;
			}
		}

		CANopenRemoteDeviceConnectorEditor _editor;
		/// <summary>
		/// Must be set before Reload, which reads the EDS helper through it; the setter also hands
		/// the editor to both child PDO editors.
		/// </summary>
		public CANopenRemoteDeviceConnectorEditor Editor
		{
			get
			{
				return _editor;
			}
			set
			{
				_editor = value;
				_TPDOEditor.SetEditor(value);
				_RPDOEditor.SetEditor(value);
			}
		}

		#region Data Load/Save

		private readonly PDOEditorControl _TPDOEditor;

		private readonly PDOEditorControl _RPDOEditor;

		/// <summary>
		/// Loads the PDO Mapping settings from Config and EDS and
		/// sets up the PDO Editors
		/// </summary>
		public void Reload()
		{
			//For performance: do not reload if not needed
			if ( !_bNeedsReload )
			{
				// A reload is needed only after a relevant parameter change or before the first
				// load.
				return;
			}
			IDeviceObject parent = _editor.ConnectorEditorFrame.GetAssociatedDeviceObject(false);

			IConnector hostModuleConnector = CANHelper.GetRemoteDeviceConnector(parent);

			// The auto-config flag is evaluated only when the EDS reports modules; otherwise
			// _bAutoConfig keeps its previous value. A missing parameter means automatic, and a
			// blank value leaves the flag unchanged.
			if (_editor.EDSHelper != null && _editor.EDSHelper.HasModules())
			{
				IConverterFromIEC converter = APEnvironment.LanguageModelMgr.GetConverterFromIEC();
				if ( hostModuleConnector.HostParameterSet.Contains((long) CANConstants.CAN_PDO_AUTOCONFIG))
				{
					string strAutomatic = ((IDataElement)hostModuleConnector.HostParameterSet.GetParameter((long) CANConstants.CAN_PDO_AUTOCONFIG)).Value;
					if ( !string.IsNullOrWhiteSpace(strAutomatic) )
					{
						_bAutoConfig = converter.GetBoolean(strAutomatic);
					}
				}
				else
				{
					_bAutoConfig = true;
				}
			}
			SetupView();

			_TPDOEditor.SetAutoConfigPDOMapping(_bAutoConfig);
			_RPDOEditor.SetAutoConfigPDOMapping(_bAutoConfig);

			// Configured PDOs of both directions go into one list keyed by PDO index, and
			// SortedList.Add throws on a duplicate key, so indices must be unique across receive
			// and transmit.
			_lConfigPDOs = new SortedList<uint, PDO>();
			_lEDSRPDOs = new SortedList<uint, PDO>();
			_lEDSTPDOs = new SortedList<uint, PDO>();

			//Read the PDO assignments from the configuration and the EDS file
			PDOHelper helper = new PDOHelper(true, parent, _editor.EDSHelper);
			helper.LoadPDOFromConfig();
			foreach (PDO pdo in helper.GetPDOParameter)
			{
				_lConfigPDOs.Add(pdo.uiPDOIndex, pdo);
			}

			helper.LoadPDOFromEDS();

			foreach (PDO pdo in helper.GetPDOParameter)
			{
				_lEDSRPDOs.Add(pdo.uiPDOIndex, pdo);
			}

			// Read after LoadPDOFromEDS and before the helper is replaced by the transmit helper.
			int iRPDCount = helper.MaxNumberOfPDO;

			helper = new PDOHelper(false, parent, _editor.EDSHelper);
			helper.LoadPDOFromConfig();

			foreach (PDO pdo in helper.GetPDOParameter)
			{
				_lConfigPDOs.Add(pdo.uiPDOIndex, pdo);
			}

			helper.LoadPDOFromEDS();

			foreach (PDO pdo in helper.GetPDOParameter)
			{
				_lEDSTPDOs.Add(pdo.uiPDOIndex, pdo);
			}
			int iTPDCount = helper.MaxNumberOfPDO;

			// Both editors get the same configured list, so edits from either one land in the list
			// that SaveAllData reads.
			_RPDOEditor.ConfigPDOs = _lConfigPDOs;
			_RPDOEditor.SetEDSPDOs(_lEDSRPDOs, iRPDCount);
			_RPDOEditor.Reload();

			_TPDOEditor.ConfigPDOs = _lConfigPDOs;
			_TPDOEditor.SetEDSPDOs(_lEDSTPDOs, iTPDCount);
			_TPDOEditor.Reload();
			
			// Cleared only at the end, so an exception partway through leaves the page flagged for
			// another attempt.
			_bNeedsReload = false;
			_bFirstReloadDone = true;
		}


		/// <summary>
		/// With auto config, the notice panel sits at the top and the PDO view fills the rest below
		/// it, anchored to grow with the page. For example, a page 400 pixels high with a 60-pixel
		/// panel gives a view 340 high starting at y 60. Without auto config, the panel is removed
		/// and the view docks to fill the page.
		/// </summary>
		private void SetupView()
		{
			if (_bAutoConfig)
			{
				int width = Math.Max(Width, DisplayRectangle.Width);
				int height = Math.Max(Height, DisplayRectangle.Height);
				if ( !Controls.Contains(_AutoConfigPanel) )
				{
					Controls.Add(_AutoConfigPanel);
				}
				_AutoConfigPanel.Location = new Point(0,0);
				_AutoConfigPanel.Width = width;
				_AutoConfigPanel.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
				_PDOView.Padding = new Padding(3);
				_PDOView.Dock = DockStyle.None;
				_PDOView.Width = width;
				_PDOView.Height = height - _AutoConfigPanel.Height;
				_PDOView.Location = new Point(0,_AutoConfigPanel.Height);
				_PDOView.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
			}
			else
			{
				if (Controls.Contains(_AutoConfigPanel))
				{
					Controls.Remove(_AutoConfigPanel);
				}
				_PDOView.Padding = new Padding();
				_PDOView.Dock = DockStyle.Fill;
			}
		}

		/// <summary>
		/// Saves the current PDO configurations.
		/// </summary>
		/// <param name="bCommit">Committing if true, disposing if false.</param>
		public void Save(bool bCommit)
		{
			// Nothing is written when discarding (bCommit false) or when neither editor reports a
			// change.
			if (bCommit)
			{
				if (_RPDOEditor.ConfigChanged || _TPDOEditor.ConfigChanged)
				{
					// _bInSave makes OnParameterChanged ignore the change events raised by
					// SaveAllData's own writes.
					_bInSave = true;
					SaveAllData();
					_RPDOEditor.ConfigChanged = false;
					_TPDOEditor.ConfigChanged = false;
					_bInSave = false;
				}
			}
		}

		/// <summary>
		/// Splits the shared list: TPDO entries go to the transmit helper and every other type to
		/// the receive helper. Receive is written first, and each helper saves its configuration
		/// before its IO mapping. Nothing is saved if no remote device connector is found.
		/// </summary>
		private void SaveAllData()
		{
			IDeviceObject parent = this.ConnectorEditorFrame.GetAssociatedDeviceObject(true);
			IConnector hostModuleConnector = CANHelper.GetRemoteDeviceConnector(parent);

			if (hostModuleConnector != null)
			{
				List<PDO> lPDOsReceive = new List<PDO>();
				List<PDO> lPDOsTransmit = new List<PDO>();

				foreach (PDO outPdo in _lConfigPDOs.Values)
				{
					if (outPdo.Type == PDOType.TPDO)
					{
						lPDOsTransmit.Add(outPdo);
					}
					else
					{
						lPDOsReceive.Add(outPdo);
					}
				}
				PDOHelper helper = new PDOHelper(true, parent, lPDOsReceive, _editor.EDSHelper);
				helper.SaveToConfig(hostModuleConnector);
				helper.CreateIOMapping(hostModuleConnector);
				PDOHelper helper1 = new PDOHelper(false, parent, lPDOsTransmit, _editor.EDSHelper);
				helper1.SaveToConfig(hostModuleConnector);
				helper1.CreateIOMapping(hostModuleConnector);
			}
		}

		#endregion
		#region Config Data

		/// <summary>
		/// Configured PDOs of both directions, keyed by PDO index and shared with both child
		/// editors.
		/// </summary>
		private SortedList<uint, PDO> _lConfigPDOs;

		private SortedList<uint, PDO> _lEDSRPDOs;

		private SortedList<uint, PDO> _lEDSTPDOs;

		/// <summary>
		/// Stays false until the first Reload finishes, so the first unhide forces a load even
		/// without a parameter change.
		/// </summary>
		private bool _bFirstReloadDone;

		private bool _bNeedsReload;

		private bool _bInSave = false;

		#endregion
		#region Member

		private bool _bAutoConfig;

		private bool _isOnline;

		#endregion
		#region IPDOEditorPage Members

		public string PageIdentifier
		{
			get
			{
				return "CANRemotePDOPage";
			}
		}


		public bool IsOnline
		{
			get
			{
				return _isOnline;
			}
			set
			{
				_isOnline = value;

				// Online mode makes both editors read-only, and going offline makes them editable
				// again.
				_TPDOEditor.ReadOnly = value;
				_RPDOEditor.ReadOnly = value;
			}
		}


		public IList<Control> OnlineModeExcludeList
		{
			get
			{
				// Builds a new list on each call, holding the two child editors.
				return new List<Control> { _RPDOEditor, _TPDOEditor };
			}
		}

		public bool HasOnlineMode
		{
			get
			{
				return false;
			}
		}

		public bool IsHidden
		{
			get
			{
				return _bIsHidden;
			}
			set
			{
				// Acts only on the switch from hidden to visible: it reloads if flagged, then
				// opens any requested PDO properties once, clearing the request first.
				if ( _bIsHidden && !value )
				{
					if (!_bFirstReloadDone)
					{
						_bNeedsReload = true;
					}
					Reload();
					if ( OpenPdoProperties )
					{
						OpenPdoProperties = false;
						TryOpenPDOProperties(OpenPDOComIndex);
					}
				}
				_bIsHidden = value;
			}
		}
		#endregion

	}
}

/*
 * Finds duplicate CANopen node IDs and conflicting COB-IDs below a manager device, lists them in
 * two tree tables and writes the user's corrections back into the device parameters. When the form
 * is shown, both tree models are created and attached, and FillAllList runs the check and rebuilds
 * both tables from its results. Node-ID edits go through SaveNodeIDParameter or the configuration
 * manager. COB-ID edits go through the two SaveCobId overloads, which open a modifiable device,
 * apply each provider by type, regenerate SDOs for CANopen slaves and update DTM COB-IDs where
 * required. After writing, the handlers call FillAllList again so the tables show the new state,
 * and _managerDevice is replaced after a manager's own node ID is saved.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.DeviceEditorCANbus.COBID;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.CANopenCommon;
using PELTELOR.ElreVia.RedundancyObject;
using PELTELOR.ElreVia.DeviceEditor;

namespace PELTELOR.ElreVia.DeviceEditorCANbus
{
	/// <summary>
	///   Dialog showing double NodeIDs/COB IDs and a button
	///   for temporal correction.
	/// </summary>
	[AssociatedOnlineHelpTopic("core_canbus_configuration_editor.chm::/_can_edt_canopen_manager_general.htm")]
	[AssociatedOnlineHelpTopic("core_canbus_configuration_editor.chm::/canopen_manager_dialog.htm")]
	public class COBIDConflictsForm : Form
	{
		/// <summary>
		/// Root device for the whole dialog: its project handle, name and sub-objects drive undo,
		/// checks and device lookups by name.
		/// </summary>
		private IDeviceObject _managerDevice;
		/// <summary>
		/// Both models stay null until the Shown handler creates them, so FillAllList must not run
		/// before the form is shown.
		/// </summary>
		private DoubleNodeIdSelectModel _modelDoubleNodeId;
		private WrongCobIdSelectModel _modelWrongCobId;

		/// <summary>
		/// Used only after the modifiable device handle in SaveCobId has been disposed.
		/// </summary>
		private readonly DtmCobIDResolver _dtmResolver = new DtmCobIDResolver();
		/// <summary>
		/// Holds the results of the last CheckErrors call; the Get* methods read those results, so
		/// CheckErrors has to run before them.
		/// </summary>
		private readonly CheckCANbusSettings _checksettings = new CheckCANbusSettings();

		/// <summary>
		///   Constructor to initialize a COBIDConflictsForm.
		/// </summary>
		/// <param name="device">
		///   device for configuration
		/// </param>
		public COBIDConflictsForm(IDeviceObject device)
		{
			_managerDevice = device;

			InitializeComponent();
		}

		/// <summary>
		///   Adjust column widths to fit its content.
		/// </summary>
		void AdjustColumnWidths()
		{
			// Called only once, after the first fill, so later refills keep whatever widths the
			// user has set.
			for (int col = 0; col < _parametersTreeDoubleNodeId.Columns.Count; col++)
				_parametersTreeDoubleNodeId.AdjustColumnWidth(col, true);

			for (int col = 0; col < _parametersTreeWrongCobId.Columns.Count; col++)
				_parametersTreeWrongCobId.AdjustColumnWidth(col, true);
		}

		void _btClose_Click(object sender, EventArgs e)
		{
			Close();
		}

		#region Double NodeIDs/COB IDs

		private void CheckAndFixForm_Shown(object sender, EventArgs e)
		{
			_modelDoubleNodeId = new DoubleNodeIdSelectModel(_parametersTreeDoubleNodeId);
			_parametersTreeDoubleNodeId.Model = _modelDoubleNodeId; // has to be before managerNodes data load

			_modelWrongCobId = new WrongCobIdSelectModel(_parametersTreeWrongCobId);
			_parametersTreeWrongCobId.Model = _modelWrongCobId;

			FillAllList();
			AdjustColumnWidths();
		}

		private void FillAllList()
		{
			// Set only when this call switched to the wait cursor, so that only this call resets
			// it; when _btAllSuggested_Click has already set WaitCursor, the reset is left to that
			// caller.
			var importCursor = false;

			try
			{
				if(Cursor.Current != Cursors.WaitCursor)
				{
					Cursor.Current = Cursors.WaitCursor;
					importCursor = true;
				}

				var spec = new CheckCANbusSettings.CheckSpecification();
				spec.bNodeIDCheck = true;
				spec.bCOBIDCheck = true;
				_checksettings.CheckErrors(_managerDevice, spec);

				// Both tables are cleared before the refill; without this, rows from the previous
				// check would appear twice.
				_modelDoubleNodeId.RemoveAllNodes();
				_modelWrongCobId.RemoveAllNodes();

				#region NodeIDs

				try
				{
					_parametersTreeDoubleNodeId.BeginUpdate();
					foreach (var entry in _checksettings.GetNodeIdCollisions())
					{
						var conflictNodeId = entry.Key;
						var collictingDevices = entry.Value;

						// An exception for one collided node ID drops the remaining rows of that
						// ID, while the other collisions are still listed.
						try
						{
							// If the same NodeIdInfo appears more than once in one collision list,
							// it produces rows only once.
							var added = new HashSet<NodeIdInfo>();

							foreach (var info in collictingDevices)
							{
								if (added.Contains(info))
									continue;

								added.Add(info);

								// On the first SdoChannelNodeId entry, every SDO channel that uses
								// the conflicting ID is added, so any later entry of that type for
								// the same device would only duplicate those rows.
								var sdoChannelDone = false;
								foreach (var type in info.GetNodeIdTypes(conflictNodeId))
								{
									switch (type)
									{
										case NodeIdType.NodeId:
											_modelDoubleNodeId.AddDoubleNodeID(info.DeviceName, info.DeviceName,
												(ushort) conflictNodeId, 1);
												// sdochannel = 1 is normal NodeID
											break;
										case NodeIdType.HeartbeatProducerNodeId:
											_modelDoubleNodeId.AddDoubleHeartbeatID(
												info.DeviceName + " (" + Strings.HeartbeatProducerNodeID + ")",
												info.DeviceName, (ushort) conflictNodeId);
											break;
										case NodeIdType.RedundancyNodeId:
											_modelDoubleNodeId.AddDoubleRedundancyNodeID(
												info.DeviceName + " (" + Strings.RedundancyNodeId + ")", info.DeviceName,
												(ushort) conflictNodeId);
											break;
										case NodeIdType.SdoChannelNodeId:
											if (!sdoChannelDone)
											{
												foreach (var channel in info.GetSdoChannelsByNodeId(conflictNodeId))
												{
													// The channel number becomes the row's SDO channel;
													// SaveNodeIDParameter later maps channel n to array
													// index n-2.
													_modelDoubleNodeId.AddDoubleNodeID($"{info.DeviceName} ({Strings.SDOChannel} {channel})",
														info.DeviceName, (ushort) conflictNodeId,
														(byte) channel);
												}

												sdoChannelDone = true; // Solve this conflict only once
											}
											break;
									}
								}
							}
						}
						catch
						{
						}
					}
				}
				finally
				{
					_parametersTreeDoubleNodeId.EndUpdate();
				}

				#endregion

				#region COB IDs

				// Read before the tree update starts; the suggestions are fetched per device from
				// the same check results.
				var canIdProviders = _checksettings.GetConflictedCanIdProviders();

				try
				{
					_parametersTreeWrongCobId.BeginUpdate();
					var cobIdSuggestions = _checksettings.GetCobIdSuggestions();
					// With no suggestions, the bulk button is disabled.
					_btAllSuggested.Enabled = cobIdSuggestions.Count > 0;
					foreach (var item in canIdProviders)
					{
						CobIdSuggestion suggestion;
						// If there is no suggestion, TryGetValue leaves suggestion null and the
						// row is added without one.
						cobIdSuggestions.TryGetValue(item, out suggestion);
						_modelWrongCobId.AddWrongCobIdNodeID(item, suggestion);
					}
				}
				finally
				{
					_parametersTreeWrongCobId.EndUpdate();
				}
				#endregion

			}
			finally
			{
				if(importCursor)
					Cursor.Current = Cursors.Default;
			}
		}


		/// <summary>
		/// Writes a new node ID into a remote or safe remote device's connector, or into a CANopen
		/// manager's connector; any other device type is left untouched. For remote devices,
		/// channel 1 sets the device node ID, and any other channel sets one byte of the SDO
		/// channel configuration array.
		/// </summary>
		void SaveNodeIDParameter(IDeviceObject deviceToModify, UInt16 usNodeId, Byte bySDOChannel)
		{
			IConverterFromIEC cff = APEnvironment.LanguageModelMgr.GetConverterFromIEC();

			if (deviceToModify == null)
				return;

			// This check and the manager check below are independent, and neither of them returns
			// for a type that does not match.
			if (deviceToModify.DeviceIdentification.Type == CANConstants.REMOTE_DEVICE
				|| deviceToModify.DeviceIdentification.Type == CANConstants.SAFE_REMOTE_DEVICE)
			{
				IConnector connector = CANHelper.GetRemoteDeviceConnector(deviceToModify);
				if (connector == null)
					return;

				if (bySDOChannel == 0x01)	//Set the NodeID 
				{
					if(connector.HostParameterSet.Contains(CANConstants.CAN_DEVICE_NODEID))
						connector.HostParameterSet.GetParameter(CANConstants.CAN_DEVICE_NODEID).Value = usNodeId.ToString();
				}
				else	//Set the value of an SDO channel
				{	
					//Get amount of channels
					int iAmount = 0;
					Byte[] bySDOChannels = null;
					if ((connector.HostParameterSet.Contains(CANConstants.CAN_SDOCHANNEL_CONFIGLENGTH)) &&
						 (connector.HostParameterSet.Contains(CANConstants.CAN_SDOCHANNEL_CONFIG)))
					{
						IParameter parameter = connector.HostParameterSet.GetParameter(CANConstants.CAN_SDOCHANNEL_CONFIGLENGTH);
						if (parameter != null)
						{
							TypeClass tClasstype;
							object objValue;
							// The length is stored as an IEC literal string, so it is parsed
							// through the converter before it is used as a count.
							cff.GetInteger(parameter.Value, out objValue, out tClasstype);
							iAmount = Convert.ToInt32(objValue);
						}
					
						if (iAmount > 0)
						{
							parameter = connector.HostParameterSet.GetParameter(CANConstants.CAN_SDOCHANNEL_CONFIG);
							if (parameter != null)
							{
								// The array is only built when the configured length is positive;
								// otherwise bySDOChannels stays null and nothing is written.
								bySDOChannels = ConvertHelper.ConvertStringToArray(parameter.Value, iAmount);                                
							}
						}
					}

					// Example: a configuration length of 3 allows channels 2 to 4; channel 4
					// passes 4 <= 3 + 1 and writes index 2, the last byte. The whole array is then
					// stored back as a string.
					if (bySDOChannels != null && bySDOChannel <= (iAmount + 1))
					{
						bySDOChannels[bySDOChannel-0x2] = (Byte)usNodeId;
						connector.HostParameterSet.GetParameter(CANConstants.CAN_SDOCHANNEL_CONFIG).Value = ConvertHelper.ConvertArrayToString(bySDOChannels);
					}
				}
			}

			if (deviceToModify.DeviceIdentification.Type == CANConstants.CANOPEN_MANAGER)
			{
				IConnector connector = CANHelper.GetCANManagerConnector(deviceToModify);
				if (connector == null)
					return;

				if (connector.HostParameterSet.Contains(CANConstants.CAN_CANMANAGERNODEID))
					connector.HostParameterSet.GetParameter(CANConstants.CAN_CANMANAGERNODEID).Value = usNodeId.ToString();
			}
		}

		/// <summary>
		/// Opens the device once, applies every provider to it, regenerates SDOs for CANopen slaves
		/// and commits the device. Exceptions inside the block are swallowed, so a failing provider
		/// stops the remaining writes and the commit without any message.
		/// </summary>
		void SaveCobId(Guid objectGuid, List<ICanIdProvider> canIdProvider)
		{
			// Get device for modifying
			var sdoGenerationRequired = false;
			try
			{
				using (var deviceObjectHandler = new ModifiableDeviceObjectFromEditor(_managerDevice.MetaObject.ProjectHandle, objectGuid, null))
				{
					var deviceToModify = deviceObjectHandler.Device;

					if(deviceToModify == null)
						return;
					// Devices whose identification is not found in the device repository are
					// skipped.
					if(APEnvironment.DeviceRepository.GetDevice(deviceToModify.DeviceIdentification) == null)
						return;

					// Read inside the using block but used after it, once the modifiable handle
					// has been disposed.
					sdoGenerationRequired = CANHelper.IsDTMDevice(deviceToModify);

					foreach (var provider in canIdProvider)
					{
						SaveCobId(deviceToModify, provider);
					}

					//if CANopen slave then regenerate all SDOs
					if (CANHelper.IsCANopenSlave(deviceToModify.MetaObject))
					{
						// Regeneration runs after all providers have been written, so the SDOs are
						// built from the new COB-IDs.
						var sdoFileManager = new SDOHelper(deviceToModify, false,
							new EDSFileHelper(deviceToModify.MetaObject));
						sdoFileManager.GenerateAndSaveSDOs();
					}

					deviceObjectHandler.SetObject(true, false);
				}
			}
			catch 
			{
			}

			// Runs on a fresh, non-modifiable device object, and only the PDO providers are passed
			// on. It still runs if an exception occurred after the flag was set.
			if (sdoGenerationRequired) // not in the try catch block
			{
				var deviceWithDtm = new DeviceObjectFromEditor(_managerDevice.MetaObject.ProjectHandle, objectGuid, null);
				_dtmResolver.UpdateDtmCobIDs(deviceWithDtm.Device, canIdProvider.OfType<IPDO>().ToList());
			}
		}

		/// <summary>
		/// Applies one provider to an already opened device: PDOs are written into the remote
		/// connector's parameters, and Emcy, Sync and Time go through the configuration manager.
		/// </summary>
		void SaveCobId(IDeviceObject deviceToModify, ICanIdProvider provider)
		{
			var configManager = new CANConfigurationManager();
			if (deviceToModify == null)
				return;

			// Hexadecimal display mode, so the COB-ID below is written as a hex DWORD literal.
			var cka = APEnvironment.LanguageModelMgr.GetConverterToIEC(true, true, DisplayMode.Hexadecimal);

			switch (provider.Type)
			{
				case CanIdProviderType.Pdo:
					var connector = CANHelper.GetRemoteDeviceConnector(deviceToModify);
					if (connector != null)
					{
						var pdo = provider as IPDO;
						// Each PDO's parameters are addressed by its communication index times
						// 0x1000: for example, 0x1400 gives id 0x1400000 for the COB-ID subelement
						// and 0x1400001 for the formula string.
						var commIndex = pdo.CommunicationIndex * 0x1000;
						if (connector.HostParameterSet.Contains(commIndex + 1))
						{
							// The formula is stored as a quoted string literal.
							connector.HostParameterSet.GetParameter(commIndex + 1).Value = "'" + pdo.COBID.COBIDFormula + "'";
						}
						if (connector.HostParameterSet.Contains(commIndex))
						{
							var parameter = connector.HostParameterSet.GetParameter(commIndex);
							if (parameter != null)
							{
								var valueToWrite = cka.GetInteger((pdo.COBID as IPDOCOBID2).Value, TypeClass.DWord);
								parameter.SubElements[CANConstants.CAN_PARAMETER_PDO_COBID].Value = valueToWrite;
							}
						}
					}
					break;
				case CanIdProviderType.Emcy:
					configManager.SetEmcyParameter(deviceToModify, provider as EmcyParameters);
					break;
				case CanIdProviderType.Sync:
					configManager.SetSyncParameter(deviceToModify, provider as SyncParameters);
					// For a CANopen slave, the manager's sync COB-ID is also set to the same value
					// and saved through the Guid overload, which opens the manager as a separate
					// device.
					if (CANHelper.IsCANopenSlave(deviceToModify.MetaObject))
					{
						var manager = CANHelper.GetCanOpenManagerDevice(deviceToModify);
						SyncParameters syncParameter;
						if (configManager.ReadSyncParameter(manager, out syncParameter))
						{
							syncParameter.uiSyncCOBID = (provider as SyncParameters).uiSyncCOBID;
							SaveCobId(manager.MetaObject.ObjectGuid, new List<ICanIdProvider>{syncParameter});
						}
					}
					break;
				case CanIdProviderType.Time:
					configManager.SetTimeParameter(deviceToModify, provider as TimeParameters);
					break;
				default:
					// Unknown provider types throw here; the Guid overload's catch absorbs this.
					throw new ArgumentOutOfRangeException("provider");
			}
		}

		/// <summary>
		/// Saves an edited node ID from the duplicate table inside one undo compound action, then
		/// refills both tables.
		/// </summary>
		private void _parametersTreeDoubleNodeId_AfterEditAccepted(Object sender, TreeTableViewEditEventArgs e)
		{
			// Only edits in column 1 are saved.
			if (e.ColumnIndex != 1) // doubleNodeIds
				return;

			// Undo
			IUndoManager undoManager = APEnvironment.ObjectMgr.GetUndoManager(_managerDevice.MetaObject.ProjectHandle);
			try
			{
				undoManager.BeginCompoundAction(this.Name);

				// editor value
				var iTwe = e.Node.View.GetModelNode(e.Node) as DoubleNodeIdNodeBase;
				// Returning here still runs the finally block, which closes the undo action and
				// refills the tables.
				if (iTwe == null)
					return;

				string stDeviceName = iTwe.DeviceName;
				UInt16 usNodeId = iTwe.NodeID;
				int iProjectHandle = _managerDevice.MetaObject.ProjectHandle;
				// Finds the device by its displayed name through GetDeviceGuid.
				Guid objectGuid = GetDeviceGuid(stDeviceName);
				try
				{
					// Get device for modifying
					using (ModifiableDeviceObjectFromEditor deviceObjectHandler = new ModifiableDeviceObjectFromEditor(iProjectHandle, objectGuid, null))
					{
						// Captured before the save, because the manager reference has to be
						// refreshed afterwards.
						bool isManager = deviceObjectHandler.Device.DeviceIdentification.Type == CANConstants.CANOPEN_MANAGER;
						if (APEnvironment.DeviceRepository.GetDevice(deviceObjectHandler.Device.DeviceIdentification) == null)
							return;

						if (iTwe is DoubleSDOChannelID)
						{
							SaveNodeIDParameter(deviceObjectHandler.Device, usNodeId, (iTwe as DoubleSDOChannelID).SDOChannel);
						}
						else if (iTwe is DoubleHeartbeatID)
						{
							HeartbeatProducingParameter hbpParameter;
							// The heartbeat producer node ID is only set when reading the device's
							// heartbeat parameters succeeds.
							if (CANConfigurationManager.Instance.ReadHeartbeatProducingParameter(deviceObjectHandler.Device, out hbpParameter))
								CANConfigurationManager.Instance.SetHeartbeatProducerNodeID(deviceObjectHandler.Device, usNodeId);
						}
						else if (iTwe is DoubleRedundancyNodeID)
						{
							CANConfigurationManager.Instance.SetRedundancyNodeID(deviceObjectHandler.Device, usNodeId);
						}

						deviceObjectHandler.SetObject(true, true);
						if (isManager)
						{
							var deviceWithDtms = new DeviceObjectFromEditor(iProjectHandle, objectGuid, null);
							// Replaces the shared root device so that the refill and later lookups
							// work on the saved manager.
							_managerDevice = deviceWithDtms.Device;
						}
					}
				}
				catch
				{
				}
				

			}
			finally
			{
				undoManager.EndCompoundAction();
				// Runs even when saving failed or returned early, so the tables always reflect the
				// stored state.
				FillAllList();

			}
		}
		#endregion

		/// <summary>
		/// Checks the root name first and then the direct sub-objects; a matching sub-object
		/// overrides a root match, and if nothing matches the result is Guid.Empty.
		/// </summary>
		private Guid GetDeviceGuid(string stDeviceName)
		{
			Guid objectGuid = Guid.Empty;
			IMetaObjectStub metaObject = null;

			// First check if root node has the same name
			if (_managerDevice.MetaObject.Name == stDeviceName)
				objectGuid = _managerDevice.MetaObject.ObjectGuid;

			// Search for device with the corresponding name
			foreach (Guid objGuid in _managerDevice.MetaObject.SubObjectGuids)
			{
				metaObject = APEnvironment.ObjectMgr.GetMetaObjectStub(_managerDevice.MetaObject.ProjectHandle, objGuid);
				if (metaObject != null)
				{
					if (metaObject.Name == stDeviceName)
					{
						objectGuid = metaObject.ObjectGuid;
						break;
					}
				}
			}
			return objectGuid;
		}

		#region WrongCobId

		/// <summary>
		/// Saves only the edited row's provider, without an undo compound action, and refills the
		/// tables afterwards whether or not saving succeeded.
		/// </summary>
		private void _parametersTreeWrongCobId_AfterEditAccepted(Object sender, TreeTableViewEditEventArgs e)
		{
			try
			{
				// current node
				var currentNode = _parametersTreeWrongCobId.GetModelNode(e.Node) as WrongCobIdNode;
				// correct value
				if (currentNode != null)
				{
					List<ICanIdProvider> listCanIdProvider = new List<ICanIdProvider>() { currentNode.NodeData };
					SaveCobId(currentNode.NodeData.MetaObject.ObjectGuid, listCanIdProvider);
				}
			}
			catch
			{
			}
			finally
			{
				FillAllList();
			}
		}

		/// <summary>
		/// Sets all suggested COB-IDs.
		/// </summary>
		private void _btAllSuggested_Click(object sender, EventArgs e)
		{
			try
			{
				// Show wait cursor
				System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.WaitCursor;

				// Undo as a whole
				IUndoManager undoManager = APEnvironment.ObjectMgr.GetUndoManager(_managerDevice.MetaObject.ProjectHandle);
				try
				{
					undoManager.BeginCompoundAction(this.Name);

					// Snapshot of the rows taken before any save, because FillAllList rebuilds the
					// tree afterwards.
					var nodes = _parametersTreeWrongCobId.Nodes.Select(node => _parametersTreeWrongCobId.GetModelNode(node) as WrongCobIdNode).ToList();

					foreach (
						var conflictNode in
							nodes.Where(conflictNode => conflictNode.IsEditable(5)))
					{
						// The values of all editable rows are set before anything is saved, so the
						// NodeData saved below carries them.
						conflictNode.SetValue(5, null);
					}


					// Groups the rows by device so that each device is opened and committed once.
					// Example: three PDO rows of one device and one row of another give two
					// SaveCobId calls.
					var affectedDevices = nodes.GroupBy(item => item.NodeData.MetaObject.ObjectGuid);

					foreach (var deviceGroup in affectedDevices.Where(deviceGroup => deviceGroup.Any()))
						SaveCobId(deviceGroup.Key,
							deviceGroup.Select(item => item.NodeData).ToList());
				}
				finally
				{
					undoManager.EndCompoundAction();
				}

				// Outside the finally block: if saving throws, the tables are not refilled, but
				// the cursor is still reset.
				FillAllList();

			}
			finally
			{
				// FillAllList left the cursor alone because this handler had already set
				// WaitCursor.
				Cursor.Current = Cursors.Default;
			}
		}

		#endregion

		#region Windows Form Designer generated code

		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.Button _btClose;
		private TreeTableView _parametersTreeDoubleNodeId;
		private System.Windows.Forms.GroupBox _grpDoubleNodeId;
		private System.Windows.Forms.GroupBox _grpWrongCobId;
		private TreeTableView _parametersTreeWrongCobId;
		private System.Windows.Forms.SplitContainer splitContainer1;
		private System.Windows.Forms.Button _btAllSuggested;
		private System.Windows.Forms.Label label1;

		/// <summary>
		///   Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			// Disposes the designer's component container before the base form is disposed.
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Designer layout: the Shown event triggers the first fill, both tables report accepted
		/// edits to their save handlers, and the close button is the form's accept button with
		/// DialogResult OK.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(COBIDConflictsForm));
			this._btClose = new System.Windows.Forms.Button();
			this._parametersTreeDoubleNodeId = new TreeTableView();
			this._grpDoubleNodeId = new System.Windows.Forms.GroupBox();
			this._grpWrongCobId = new System.Windows.Forms.GroupBox();
			this._btAllSuggested = new System.Windows.Forms.Button();
			this._parametersTreeWrongCobId = new TreeTableView();
			this.splitContainer1 = new System.Windows.Forms.SplitContainer();
			this.label1 = new System.Windows.Forms.Label();
			this._grpDoubleNodeId.SuspendLayout();
			this._grpWrongCobId.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).BeginInit();
			this.splitContainer1.Panel1.SuspendLayout();
			this.splitContainer1.Panel2.SuspendLayout();
			this.splitContainer1.SuspendLayout();
			this.SuspendLayout();
			// 
			// _btClose
			// 
			resources.ApplyResources(this._btClose, "_btClose");
			this._btClose.DialogResult = System.Windows.Forms.DialogResult.OK;
			this._btClose.Name = "_btClose";
			this._btClose.UseVisualStyleBackColor = true;
			this._btClose.Click += new System.EventHandler(this._btClose_Click);
			// 
			// _parametersTreeDoubleNodeId
			// 
			this._parametersTreeDoubleNodeId.AllowColumnReorder = false;
			resources.ApplyResources(this._parametersTreeDoubleNodeId, "_parametersTreeDoubleNodeId");
			this._parametersTreeDoubleNodeId.AutoRestoreSelection = false;
			this._parametersTreeDoubleNodeId.BackColor = System.Drawing.SystemColors.Window;
			this._parametersTreeDoubleNodeId.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this._parametersTreeDoubleNodeId.DoNotShrinkColumnsAutomatically = false;
			this._parametersTreeDoubleNodeId.ForceFocusOnClick = false;
			this._parametersTreeDoubleNodeId.GridLines = true;
			this._parametersTreeDoubleNodeId.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
			this._parametersTreeDoubleNodeId.HideSelection = false;
			this._parametersTreeDoubleNodeId.ImmediateEdit = true;
			this._parametersTreeDoubleNodeId.Indent = 20;
			this._parametersTreeDoubleNodeId.KeepColumnWidthsAdjusted = false;
			this._parametersTreeDoubleNodeId.Model = null;
			this._parametersTreeDoubleNodeId.MultiSelect = false;
			this._parametersTreeDoubleNodeId.Name = "_parametersTreeDoubleNodeId";
			this._parametersTreeDoubleNodeId.NoSearchStrings = false;
			this._parametersTreeDoubleNodeId.OnlyWhenFocused = false;
			this._parametersTreeDoubleNodeId.OpenEditOnDblClk = true;
			this._parametersTreeDoubleNodeId.ReadOnly = false;
			this._parametersTreeDoubleNodeId.Scrollable = true;
			this._parametersTreeDoubleNodeId.ShowLines = true;
			this._parametersTreeDoubleNodeId.ShowPlusMinus = true;
			this._parametersTreeDoubleNodeId.ShowRootLines = false;
			this._parametersTreeDoubleNodeId.ToggleOnDblClk = false;
			this._parametersTreeDoubleNodeId.AfterEditAccepted += new TreeTableViewEditEventHandler(this._parametersTreeDoubleNodeId_AfterEditAccepted);
			// 
			// _grpDoubleNodeId
			// 
			this._grpDoubleNodeId.Controls.Add(this._parametersTreeDoubleNodeId);
			resources.ApplyResources(this._grpDoubleNodeId, "_grpDoubleNodeId");
			this._grpDoubleNodeId.Name = "_grpDoubleNodeId";
			this._grpDoubleNodeId.TabStop = false;
			// 
			// _grpWrongCobId
			// 
			this._grpWrongCobId.Controls.Add(this._btAllSuggested);
			this._grpWrongCobId.Controls.Add(this._parametersTreeWrongCobId);
			resources.ApplyResources(this._grpWrongCobId, "_grpWrongCobId");
			this._grpWrongCobId.Name = "_grpWrongCobId";
			this._grpWrongCobId.TabStop = false;
			// 
			// _btAllSuggested
			// 
			resources.ApplyResources(this._btAllSuggested, "_btAllSuggested");
			this._btAllSuggested.Name = "_btAllSuggested";
			this._btAllSuggested.UseVisualStyleBackColor = true;
			this._btAllSuggested.Click += new System.EventHandler(this._btAllSuggested_Click);
			// 
			// _parametersTreeWrongCobId
			// 
			this._parametersTreeWrongCobId.AllowColumnReorder = false;
			resources.ApplyResources(this._parametersTreeWrongCobId, "_parametersTreeWrongCobId");
			this._parametersTreeWrongCobId.AutoRestoreSelection = false;
			this._parametersTreeWrongCobId.BackColor = System.Drawing.SystemColors.Window;
			this._parametersTreeWrongCobId.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this._parametersTreeWrongCobId.DoNotShrinkColumnsAutomatically = false;
			this._parametersTreeWrongCobId.ForceFocusOnClick = true;
			this._parametersTreeWrongCobId.GridLines = true;
			this._parametersTreeWrongCobId.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
			this._parametersTreeWrongCobId.HideSelection = false;
			this._parametersTreeWrongCobId.ImmediateEdit = true;
			this._parametersTreeWrongCobId.Indent = 20;
			this._parametersTreeWrongCobId.KeepColumnWidthsAdjusted = false;
			this._parametersTreeWrongCobId.Model = null;
			this._parametersTreeWrongCobId.MultiSelect = false;
			this._parametersTreeWrongCobId.Name = "_parametersTreeWrongCobId";
			this._parametersTreeWrongCobId.NoSearchStrings = false;
			this._parametersTreeWrongCobId.OnlyWhenFocused = false;
			this._parametersTreeWrongCobId.OpenEditOnDblClk = true;
			this._parametersTreeWrongCobId.ReadOnly = false;
			this._parametersTreeWrongCobId.Scrollable = true;
			this._parametersTreeWrongCobId.ShowLines = true;
			this._parametersTreeWrongCobId.ShowPlusMinus = true;
			this._parametersTreeWrongCobId.ShowRootLines = false;
			this._parametersTreeWrongCobId.ToggleOnDblClk = false;
			this._parametersTreeWrongCobId.AfterEditAccepted += new TreeTableViewEditEventHandler(this._parametersTreeWrongCobId_AfterEditAccepted);
			// 
			// splitContainer1
			// 
			resources.ApplyResources(this.splitContainer1, "splitContainer1");
			this.splitContainer1.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.splitContainer1.Name = "splitContainer1";
			// 
			// splitContainer1.Panel1
			// 
			this.splitContainer1.Panel1.Controls.Add(this._grpDoubleNodeId);
			// 
			// splitContainer1.Panel2
			// 
			this.splitContainer1.Panel2.Controls.Add(this._grpWrongCobId);
			// 
			// label1
			// 
			resources.ApplyResources(this.label1, "label1");
			this.label1.Name = "label1";
			// 
			// COBIDConflictsForm
			// 
			this.AcceptButton = this._btClose;
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.label1);
			this.Controls.Add(this.splitContainer1);
			this.Controls.Add(this._btClose);
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "COBIDConflictsForm";
			this.ShowIcon = false;
			this.ShowInTaskbar = false;
			this.Shown += new System.EventHandler(this.CheckAndFixForm_Shown);
			this._grpDoubleNodeId.ResumeLayout(false);
			this._grpWrongCobId.ResumeLayout(false);
			this.splitContainer1.Panel1.ResumeLayout(false);
			this.splitContainer1.Panel2.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).EndInit();
			this.splitContainer1.ResumeLayout(false);
			this.ResumeLayout(false);
			this.PerformLayout();
		}

		#endregion
	}
}

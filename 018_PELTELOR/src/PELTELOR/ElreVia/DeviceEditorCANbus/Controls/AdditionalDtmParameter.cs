/*
 * Lets the user edit the CANopen settings of one device connector: node guarding, heartbeat
 * producing and consuming, emergency COB-ID, sync producer, startup identity checks, the
 * reset-node subindex, SDO channels and several general option flags. The constructor calls
 * ReloadCustomParameter, which sets control ranges and runs LoadParameter while _bReloadActive is
 * true, so the change handlers stay quiet during loading. Afterwards most handlers fetch a
 * writable connector from the editor frame, write the new value into its host parameter set, and
 * call SetProjectChange, which sets _bChanged and raises IsModified. SaveCustomParameter runs only
 * while _bChanged is set: it writes the flags back to the connector and patches matching
 * attributes in the DTM parameter XML, then returns that document.
 */
using System;
using System.Collections;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.CANopenCommon;

using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.ObjectsWinCore;
using PELTELOR.ElreVia.DeviceEditor;

using PELTELOR.ElreVia.FdtIntegration;
using System.Collections.Generic;
using System.Globalization;
using PELTELOR.ElreVia.DeviceEditorCANbus.COBID;
using PELTELOR.ElreVia.Core.Messages;
using System.Xml;
using System.Diagnostics.CodeAnalysis;
using PELTELOR.ElreVia.CanEdsFile;

namespace PELTELOR.ElreVia.DeviceEditorCANbus.Controls
{


    /// <summary>
    /// Implements IFdtAdditionalControl3 so the host can take the control from GetControl, refresh
    /// it with ReloadCustomParameter, collect the edits with SaveCustomParameter and listen to
    /// IsModified. Controls are built by InitializeComponent and their state lives in the host
    /// parameters of the connector, not in this object.
    /// </summary>
    [SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling"), SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity")]
    public class AdditionalDtmParameter : UserControl, IFdtAdditionalControl3
	{
		#region member
		/// <summary>
		/// True only while ReloadCustomParameter runs. Every handler that writes to the connector
		/// checks it first, so that setting Checked, Value or SelectedIndex during loading does not
		/// write back or mark the project changed.
		/// </summary>
		private Boolean _bReloadActive = false;
		/// <summary>
		/// Set by SetProjectChange and by the sync handler. SaveCustomParameter returns null
		/// without touching anything while it is false, and clears it in a finally block once it
		/// has entered the save.
		/// </summary>
		private bool _bChanged = false;
		/// <summary>
		/// Read from the supported-functions parameter in LoadParameter. On load, node guarding is
		/// auto-checked only when this is true, and SaveCustomParameter patches the GuardTime and
		/// LifeTimeFactor XML nodes only when it is true.
		/// </summary>
		private bool _bNodeguardingSupported = false;
		/// <summary>
		/// Gates the CobIdEMCY update in SaveCustomParameter and whether the emergency text box is
		/// enabled after loading.
		/// </summary>
		private bool _bEmcySupported = false;
		/// <summary>
		/// Gates the ProducerHeartbeatTime XML update and whether heartbeat generation is
		/// auto-checked when a nonzero time is loaded.
		/// </summary>
		private bool _bHeartBeatProducingSupported = false;
		/// <summary>
		/// Only used to enable or disable the heartbeat consumer properties button.
		/// </summary>
		private bool _bHeartBeatConsumingSupported;
		/// <summary>
		/// Mirrors the enabled state taken from the default value of the reset-node flag.
		/// UpdateControlStates re-enables the reset controls only when it is true.
		/// </summary>
		private bool _bResetNodeSupported;

		/// <summary>
		/// Connector being edited. Its ConnectorId is used to fetch read-only or writable copies
		/// from the frame, and SaveCustomParameter replaces it with the connector the host passes
		/// in.
		/// </summary>
		private IConnector _conn = null;
        /// <summary>
        /// Source of connectors by id. Handlers that write ask for the connector with true; the
        /// load and read paths pass false.
        /// </summary>
        private readonly IConnectorEditorFrame _connEditorFrame;
        /// <summary>
        /// Null whenever the associated device has no EDS file, so every EDS-dependent step
        /// (defaults, reset subindices, SDO lists, channel dialog) checks it for null first.
        /// </summary>
        private readonly EDSFileHelper _edsHelper;

		/// <summary>
		/// One HeartbeatProperties entry per consumer parameter found at
		/// CAN_DEVICE_HEARTBEATCONSUMER1 + i * 16. It is refilled by LoadParameter and replaced
		/// wholesale by the heartbeat dialog result.
		/// </summary>
		private ArrayList _heartbeatConsumer = new ArrayList();
		/// <summary>
		/// CheckData is called after most writes to the connector; the same object supplies free
		/// and conflicting node IDs to the SDO channel dialog.
		/// </summary>
		private readonly CheckCANbusSettings _check = new CheckCANbusSettings();

		/// <summary>
		/// Cleared when the node guarding parameter is read-only; UpdateHeartbeatNodeguarding then
		/// keeps the node guard group disabled whatever the checkboxes say.
		/// </summary>
		private bool _bNodeguardingReadWrite = true;
		/// <summary>
		/// Cleared when the emergency COB-ID parameter is read-only; the emergency checkbox handler
		/// then keeps the text box disabled even when checked.
		/// </summary>
		private bool _bEmcyReadWrite = true;

        /// <summary>
        /// Tolerance for comparing REAL SDO values with EDS defaults: a difference above it counts
        /// as a changed value and keeps the SDO.
        /// </summary>
        private const double _dEpsilon = 0.0000001;
        /// <summary>
        /// Node ID used for COB-ID checks, the EMCY offset in the XML and the fixed SDO server row.
        /// It starts at 1, falls back to 1 when the stored value cannot be parsed, and
        /// SetCustomParameter accepts only 1 to 127.
        /// </summary>
        private uint _uiNodeID = 1;
        
        /// <summary>
        /// Designer-created controls. InitializeComponent builds them, applies the layout from
        /// resources and wires their events.
        /// </summary>
        private System.ComponentModel.IContainer components;
        private GroupBox _groupBoxDeviceInfo;
        private CheckBox _ckbOptionalDevice;
        private CheckBox _ckbSyncProducer;
        private CheckBox _ckbExpert;
        private CheckBox _ckbCreateAllSDO;
        private CheckBox _ckkNoInit;
        private GroupBox _grCheckStartup;
        private CheckBox _ckbRevisionNumber;
        private CheckBox _ckbProductNumber;
        private CheckBox _ckbVendor;
        private GroupBox _grNodeGuard;
        private NumericUpDown _numLifeTimeFactor;
        private NumericUpDown _numGuardTime;
        private CheckBox _ckbEnableNodeguard;
        private Label label3;
        private Label label2;
        private GroupBox _grEmergency;
        private CheckBox _ckbEnableEmergency;
        private Label label5;
        private TextBox _tbEmergency;
        private GroupBox _grHeartBeat;
        private Button _btHeartbeatProperties;
        private NumericUpDown _numHeartbeatProducerTime;
        private CheckBox _ckbEnableHeartbeatGeneration;
        private Label label4;
        /// <summary>
        /// Holds the validation message for the emergency text box; SaveCustomParameter writes the
        /// COB-ID only while no message is set.
        /// </summary>
        private ErrorProvider errorProvider1;
		private CheckBox _cbAutoConfig;
        private CheckBox _ckbWriteDXF;
        /// <summary>
        /// Items are Strings.CheckboxResetSubIndex followed by a three-digit subindex; the
        /// selection handler recovers the number by cutting that prefix off again.
        /// </summary>
        private ComboBox _cbResetSubIndex;
        private CheckBox _ckbResetNode;
        private Button _btSDOChannelProperties; 
		#endregion

        /// <summary>
        /// Needs the associated device object at construction, because the EDS helper is built from
        /// its meta object before any control exists.
        /// </summary>
        public AdditionalDtmParameter(IConnector conn, IConnectorEditorFrame connEditorFrame)
        {
            _conn = conn;
            _connEditorFrame = connEditorFrame;
            _edsHelper = new EDSFileHelper(connEditorFrame.GetAssociatedDeviceObject(false).MetaObject);
            // An EDS helper without a file is dropped, so later code only has to test the helper
            // for null before reading the file.
            if (_edsHelper.EDSFile == null)
            {
                _edsHelper = null;
            }

            // InitializeComponent has to come first: ReloadCustomParameter sets ranges and values
            // on the controls it creates.
            InitializeComponent();
			ReloadCustomParameter();
		}

        /// <summary>
        /// Switches the editing controls on or off as a whole, leaving the sync checkbox alone.
        /// Enabling reapplies the expert visibility and the node guard and heartbeat exclusion;
        /// disabling changes only the Enabled states.
        /// </summary>
        public void UpdateControlStates(bool bEnable)
        {
            if (bEnable)
            {
                _ckbExpert.Enabled = true;
                _grEmergency.Enabled = true;
                _grHeartBeat.Enabled = true;
                _grNodeGuard.Enabled = true;
                _grCheckStartup.Enabled = true;
                _ckbCreateAllSDO.Enabled = true;
                _ckbOptionalDevice.Enabled = true;
                // Reset-node controls are only re-enabled when LoadParameter found reset node to
                // be supported.
                if (_bResetNodeSupported)
                {
                    _ckbResetNode.Enabled = true;
                    _cbResetSubIndex.Enabled = true;
                    _cbResetSubIndex.Enabled = true;
                }
                _ckbWriteDXF.Enabled = true;
                _ckkNoInit.Enabled = true;
                _btSDOChannelProperties.Enabled = true;
                _cbAutoConfig.Enabled = true;
                // ShowExpertSettings ends in UpdateHeartbeatNodeguarding, which disables one of
                // the two groups again when the other is in use; without it enabling would leave
                // both groups editable.
                ShowExpertSettings();
            }
            else
            {
                _ckbExpert.Enabled = false;
                _grEmergency.Enabled = false;
                _grHeartBeat.Enabled = false;
                _grNodeGuard.Enabled = false;
                _grCheckStartup.Enabled = false;
                _ckbCreateAllSDO.Enabled = false;
                _ckbOptionalDevice.Enabled = false;
                _ckbResetNode.Enabled = false;
                _cbResetSubIndex.Enabled = false;
                _cbResetSubIndex.Enabled = false;
                _ckbWriteDXF.Enabled = false;
                _ckkNoInit.Enabled = false;
                _btSDOChannelProperties.Enabled = false;
                _cbAutoConfig.Enabled = false;
            }
            // The create-all-SDOs checkbox is hidden in both states.
            _ckbCreateAllSDO.Visible = false;
        }

		#region IFdtAdditionalControl interface

		/// <summary>
		/// Returns the patched dtmParameterXml when changes are pending and every step succeeded.
		/// It returns null when nothing changed, when the connector is null, or when an exception
		/// occurred; in that last case the user sees ErrorSavingParams. Any path that entered the
		/// save clears _bChanged.
		/// </summary>
		public System.Xml.XmlDocument SaveCustomParameter(PELTELOR.ElreVia.DeviceObject.IConnector connector, System.Xml.XmlDocument dtmParameterXml)
		{
			if (_bChanged)
			{
				try
				{
					if (connector == null)
						return null;

					System.Version configVersion = CANConfigVersionManager.GetConfigVersion(CANHelper.GetCanOpenManagerDevice(connector.GetDeviceObject()));

					#region save Device Information
					// Later writes go to the connector passed in, which also becomes the control's
					// current connector.
					_conn = connector;

					try
					{
						IParameter condevGenFlag = null;
						condevGenFlag = _conn.HostParameterSet.GetParameter(CANConstants.CAN_DEVICE_GENERALOPTIONS);
						if (condevGenFlag != null)
						{
							// Checked.ToString() gives "True" or "False"; uppercasing stores
							// "TRUE" or "FALSE", and LoadParameter compares in upper case against
							// bool.TrueString, so both spellings load back.
							condevGenFlag.SubElements[CANConstants.CAN_GENERALOPTIONS_FLAG_CREATEALLSDOS].Value = _ckbCreateAllSDO.Checked.ToString().ToUpperInvariant();
							condevGenFlag.SubElements[CANConstants.CAN_GENERALOPTIONS_FLAG_OPTIONAL].Value = _ckbOptionalDevice.Checked.ToString().ToUpperInvariant();
							condevGenFlag.SubElements[CANConstants.CAN_GENERALOPTIONS_FLAG_NOTINITIALIZE].Value = _ckkNoInit.Checked.ToString().ToUpperInvariant();
						}

						if (_conn.HostParameterSet.Contains(CANConstants.CAN_DEVICE_NODEGUARDING))
						{
							IParameter condevNodeGuard = _conn.HostParameterSet.GetParameter(CANConstants.CAN_DEVICE_NODEGUARDING);
							if (condevNodeGuard != null)
							{
								// Decimal values are written as plain strings, for example a guard
								// time of 100 becomes "100".
								condevNodeGuard.SubElements[CANConstants.CAN_NODEGUARDING_GUARDTIME].Value = _numGuardTime.Value.ToString();
								condevNodeGuard.SubElements[CANConstants.CAN_NODEGUARDING_LIFETIMEFACTOR].Value = _numLifeTimeFactor.Value.ToString();
								// Older configuration versions keep the node guarding parameter's
								// download flag untouched.
								if (configVersion >= new Version(3,5,1,0))
								{
									if (condevNodeGuard is IParameter4)
										(condevNodeGuard as IParameter4).SetDownload(_ckbEnableNodeguard.Checked);
								}
							}
						}
						// The producer time value itself is written by
						// _numHeartbeatProducerTime_ValueChanged; here only the download flag
						// follows the generation checkbox.
						if (_conn.HostParameterSet.Contains(CANConstants.CAN_DEVICE_HEARTBEATPRODUCERTIME))
						{
							IParameter condevHeartbeatProducerTime = connector.HostParameterSet.GetParameter(CANConstants.CAN_DEVICE_HEARTBEATPRODUCERTIME);
							if (configVersion >= new Version(3, 5, 1, 0) && condevHeartbeatProducerTime != null)
							{
								if (condevHeartbeatProducerTime is IParameter4)
									(condevHeartbeatProducerTime as IParameter4).SetDownload(_ckbEnableHeartbeatGeneration.Checked);
							}
						}
						if (_conn.HostParameterSet.Contains(CANConstants.CAN_DEVICE_EMERGENCY))
						{
							IParameter condevEmerg = _conn.HostParameterSet.GetParameter(CANConstants.CAN_DEVICE_EMERGENCY);
							if (condevEmerg != null)
							{
								condevEmerg.SubElements[CANConstants.CAN_EMERGENCY_ENABLE].Value = _ckbEnableEmergency.Checked.ToString().ToUpperInvariant();
							}
							// Only a text that passed validation is written. It is wrapped in
							// single quotes, which LoadParameter strips again.
							if (this.errorProvider1.GetError(_tbEmergency) == "")
							{
								IParameter param = _conn.HostParameterSet.GetParameter(CANConstants.CAN_DEVICE_GENERICEMCYCOBID);
								((IDataElement)param).Value = "'" + _tbEmergency.Text + "'";
							}
						}

						// The node ID is refreshed from the connector because CheckAndChangeCobIds
						// and the EMCY offset below depend on it.
						if (_conn.HostParameterSet.Contains(CANConstants.CAN_DEVICE_NODEID))
						{
							IParameter condevEmerg = _conn.HostParameterSet.GetParameter(CANConstants.CAN_DEVICE_NODEID);
							if (condevEmerg != null)
							{
								_uiNodeID = Convert.ToUInt32(((IDataElement)condevEmerg).Value);
							}
						}

						// Called here with false only; ReloadCustomParameter first calls it with
						// true and follows with false only when that call returns true.
						CobIdHelper.CheckAndChangeCobIds(_uiNodeID, false, _ckbEnableEmergency.Checked, _conn);

						#region save EDS-FILE-Parameters

						// find node
						XmlNodeList list = dtmParameterXml.GetElementsByTagName("UserDefinedBus");
						// Looks for the first UserDefinedBus element whose inner XML mentions
						// canNodeID and takes its first child whose name contains DeviceList. When
						// none matches, nodeRoot stays null and prefix stays empty.
						XmlNode nodeRoot = null;
						string prefix = string.Empty;
						if (list != null && list.Count >= 1)
						{
							foreach (XmlNode node in list)
							{
								if (node.InnerXml.Contains("canNodeID"))
								{
									foreach (XmlNode i in node.ChildNodes)
									{
										if (i.Name.Contains("DeviceList"))
										{
											// The namespace prefix plus a colon is put before
											// every element name searched below, so with prefix
											// "x" the search looks for "x:GuardTime".
											prefix = i.GetPrefixOfNamespace(i.NamespaceURI) + ":";
											nodeRoot = i;
											break;
										}
									}
									// Only the first UserDefinedBus element mentioning canNodeID
									// is used.
									break;	// node found so break the outer loop
								}
							}
						}

						// save values 
						if (_bNodeguardingSupported)
						{
							// Updates only existing nodes and attributes; unlike the EMCY branch,
							// nothing is created when GuardTime or its attribute is missing.
							XmlNode nodeGuardTime = CANopenCreateDevDescFactory.FindXmlNodeRecursive(nodeRoot, prefix + "GuardTime");
							if (nodeGuardTime != null)
							{
								XmlAttribute att = nodeGuardTime.Attributes?["guardTime"];
								if (att != null)
									att.Value = _numGuardTime.Value.ToString();
							}
							XmlNode nodeLifeTimeFactor = CANopenCreateDevDescFactory.FindXmlNodeRecursive(nodeRoot, prefix + "LifeTimeFactor");
							if (nodeLifeTimeFactor != null)
							{
								XmlAttribute att = nodeLifeTimeFactor.Attributes?["lifeTimeFactor"];
								if (att != null)
									att.Value = _numLifeTimeFactor.Value.ToString();
							}
						}
						if (_bEmcySupported)
						{
							// Only COBId children of CobIdEMCY are touched; other children are
							// left as they are.
							XmlNode ndcobid = CANopenCreateDevDescFactory.FindXmlNodeRecursive(nodeRoot, prefix + "CobIdEMCY");
							if(ndcobid != null)
							{
								foreach (XmlNode node in ndcobid)
								{
									if (node.Name == prefix + "COBId")
									{
										// A text containing NODE, in any case, counts as
										// node-relative: dependsOnNodeId is set to 1, offset holds
										// the value from CalcCobId, and the stored value is offset
										// plus node ID. If CalcCobId returns 128 and _uiNodeID is
										// 5, offset becomes "128" and the value "133".
										if (_tbEmergency.Text.ToUpperInvariant().Contains("NODE"))
										{
											XmlAttribute att = node.Attributes?["dependsOnNodeId"];
											if (att != null)
												att.Value = "1";
											else
											{
												// New attributes come from dtmParameterXml, the
												// document that owns the node.
												XmlAttribute newAtt = dtmParameterXml.CreateAttribute("dependsOnNodeId");
												newAtt.Value = "1";
												node.Attributes?.Append(newAtt);
											}

											uint uiOffset = CobIdHelper.CalcCobId(_tbEmergency.Text);
											att = node.Attributes?["offset"];
											if (att != null)
												att.Value = uiOffset.ToString();
											else
											{
												XmlAttribute newAtt = dtmParameterXml.CreateAttribute("offset");
												newAtt.Value = uiOffset.ToString();
												node.Attributes?.Append(newAtt);
											}
											uiOffset += _uiNodeID;
											CANopenCreateDevDescFactory.SetDataObjectValue(node, prefix, uiOffset.ToString());
										}
										else
										{
											// An absolute COB-ID removes both node-relative
											// attributes and stores the computed value directly.
											XmlAttribute att = node.Attributes?["dependsOnNodeId"];
											if (att != null)
												node.Attributes.Remove(att);
											att = node.Attributes?["offset"];
											if (att != null)
												node.Attributes.Remove(att);

											uint cobId = CobIdHelper.CalcCobId(_tbEmergency.Text);
											CANopenCreateDevDescFactory.SetDataObjectValue(node, prefix, cobId.ToString());
										}
									}
								}
							}
						}

						// Only an existing producerHeartbeatTime attribute is updated.
						if (_bHeartBeatProducingSupported)
						{
							XmlNode nodeHeartbeatProducingTime = CANopenCreateDevDescFactory.FindXmlNodeRecursive(nodeRoot, prefix + "ProducerHeartbeatTime");
							if (nodeHeartbeatProducingTime != null)
							{
								XmlAttribute att = nodeHeartbeatProducingTime.Attributes?["producerHeartbeatTime"];
								if (att != null)
									att.Value = _numHeartbeatProducerTime.Value.ToString();
							}
						}
						#endregion
						// Success returns the same document instance that was passed in, now
						// modified.
						return dtmParameterXml;
					}
					catch
					{
						// After the message the method falls through to return null; the outer
						// finally still clears _bChanged.
						APEnvironment.Engine.MessageService.Error(Strings.ErrorSavingParams);
					}
					#endregion
				}
				finally
				{
					_bChanged = false;
				}
			}
			return null;
		}

		/// <summary>
		/// Raised by SetProjectChange with this control as sender.
		/// </summary>
		public event FdtAdditionalControlIsModifed IsModified;

		#endregion


		#region IFdtAdditionalControl interface: GetControl
		/// <summary>
		/// The host embeds the control itself.
		/// </summary>
		public UserControl GetControl(){
			return this;
		}
		#endregion


		#region IFdtAdditionalControl3 interface: ReloadCustomParameter
		/// <summary>
		/// Clears pending changes, sets the numeric ranges, loads all values with handlers muted,
		/// reconciles COB-IDs with the node ID and finally applies the expert visibility.
		/// </summary>
		public void ReloadCustomParameter()
		{
			_bChanged = false;

			// Ranges are set before LoadParameter because NumericUpDown throws
			// ArgumentOutOfRangeException for a Value outside Minimum and Maximum. Guard time and
			// heartbeat time allow 0 to 65535 in steps of 10, the lifetime factor 0 to 255.
			_numGuardTime.Minimum = 0;
			_numGuardTime.Maximum = 65535;
		    _numGuardTime.Increment = 10;
            _numLifeTimeFactor.Minimum = 0;
			_numLifeTimeFactor.Maximum = 255;
			_numLifeTimeFactor.Increment = 1;
            _numHeartbeatProducerTime.Minimum = 0;
			_numHeartbeatProducerTime.Maximum = 65535;
            _numHeartbeatProducerTime.Increment = 10;
			// Set before loading so the CheckedChanged and ValueChanged handlers return early; it
			// is cleared at the end of this method.
			_bReloadActive = true;
			LoadParameter();

			// check NodeID and COBId
			IConnector connenctor = _connEditorFrame.GetConnector(_conn.ConnectorId, false);
			
			// The first check runs on the read-only connector with true. Only when it returns true
			// is a writable connector fetched, the check repeated with false and the project
			// marked changed so the host sees the correction.
			if(CobIdHelper.CheckAndChangeCobIds(_uiNodeID, true, _ckbEnableEmergency.Checked, connenctor))
			{
				connenctor = _connEditorFrame.GetConnector(_conn.ConnectorId, true);
				if(connenctor != null)
				{
					CobIdHelper.CheckAndChangeCobIds(_uiNodeID, false, _ckbEnableEmergency.Checked, connenctor);
					this.SetProjectChange(this, new EventArgs());
				}
			}
			// Runs while the flag is still set, so the visibility changes do not write to the
			// connector.
			this.ShowExpertSettings();
			_bReloadActive = false;
		}
		#endregion

		#region load and save parameters
		/// <summary>
		/// Fills every control from the connector's host parameters. Each parameter is read only
		/// when the set contains it; a null or empty string leaves the control as it was. Booleans
		/// count as true when they equal "TRUE" in any case, and integers go through the IEC
		/// converter. Parse failures show ErrorReadingParams and loading continues with the next
		/// parameter.
		/// </summary>
		private void LoadParameter()
		{
			if (this._conn == null)
				return;

			ILanguageModelManager langModel = APEnvironment.LanguageModelMgr;
			IConverterFromIEC conv = langModel.GetConverterFromIEC();
			TypeClass typeclass;
			object param;
			string strValue;

			// NodeID
			if (_conn.HostParameterSet.Contains(CANConstants.CAN_DEVICE_NODEID))
			{
				IParameter condevNodeId  = _conn.HostParameterSet.GetParameter(CANConstants.CAN_DEVICE_NODEID);
				strValue = ((IDataElement)condevNodeId).Value;
				if (strValue != null && strValue != "")
				{
					try
					{
						// On any exception while converting, the node ID falls back to 1.
						conv.GetInteger(strValue, out param, out typeclass);
						_uiNodeID = Convert.ToUInt32(param);
					}
					catch
					{
						_uiNodeID = 1;
						APEnvironment.Engine.MessageService.Error(Strings.ErrorReadingParams);
					}
				}
			}


			// Each supported-function flag both sets its field and enables or disables the related
			// controls; an empty flag keeps the field's previous value.
			if (_conn.HostParameterSet.Contains(CANConstants.CAN_DEVICE_SUPPORTEDFUNCTIONS))
			{
				IParameter condevSupported = _conn.HostParameterSet.GetParameter(CANConstants.CAN_DEVICE_SUPPORTEDFUNCTIONS);
				if(condevSupported != null)
				{
					// Nodeguarding
					strValue = ((IDataElement)condevSupported).SubElements[CANConstants.CAN_SUPPORTED_NODEGUARDING_SUPPORTED].Value;
					if (strValue != null && strValue != "")
					{
						_bNodeguardingSupported = (strValue.ToUpperInvariant() == bool.TrueString.ToUpperInvariant());
						if (_bNodeguardingSupported)
						{
							_ckbEnableNodeguard.Enabled = true;
							_numLifeTimeFactor.Enabled = true;
							_numGuardTime.Enabled = true;
						}
						else
						{
							_ckbEnableNodeguard.Enabled = false;
							_numLifeTimeFactor.Enabled = false;
							_numGuardTime.Enabled = false;
						}

					}
					// Emergency
					strValue = ((IDataElement)condevSupported).SubElements[CANConstants.CAN_SUPPORTED_EMCY_SUPPORTED].Value;
					if (strValue != null && strValue != "")
					{
						_bEmcySupported = (strValue.ToUpperInvariant() == bool.TrueString.ToUpperInvariant());
						if (_bEmcySupported)
						{
							_ckbEnableEmergency.Enabled = true;
							_tbEmergency.Enabled = true;
						}
						else
						{
							_ckbEnableEmergency.Enabled = false;
							_tbEmergency.Enabled = false;
						}
					}
					// Heartbeating producing
					strValue = ((IDataElement)condevSupported).SubElements[CANConstants.CAN_SUPPORTED_HEARTBEATPRODUCING_SUPPORTED].Value;
					if (strValue != null && strValue != "")
					{
						_bHeartBeatProducingSupported = (strValue.ToUpperInvariant() == bool.TrueString.ToUpperInvariant());
						if (_bHeartBeatProducingSupported)
						{
							_ckbEnableHeartbeatGeneration.Enabled = true;
							_numHeartbeatProducerTime.Enabled = true;
						}
						else
						{
							_ckbEnableHeartbeatGeneration.Enabled = false;
							_numHeartbeatProducerTime.Enabled = false;
						}
					}
					// Heartbeating consuming
					strValue = ((IDataElement)condevSupported).SubElements[CANConstants.CAN_SUPPORTED_HEARTBEATCONSUMING_SUPPORTED].Value;
					if (strValue != null && strValue != "")
					{
						_bHeartBeatConsumingSupported = (strValue.ToUpperInvariant() == bool.TrueString.ToUpperInvariant());
						if (_bHeartBeatConsumingSupported)
						{
							_btHeartbeatProperties.Enabled = true;
						}
						else
						{
							_btHeartbeatProperties.Enabled = false;
						}
					}
				}
			}
			// One try block covers all general option flags, so a failure on one flag skips the
			// flags after it.
			if (_conn.HostParameterSet.Contains(CANConstants.CAN_DEVICE_GENERALOPTIONS))
			{
				IParameter condevGenOptions = _conn.HostParameterSet.GetParameter(CANConstants.CAN_DEVICE_GENERALOPTIONS);
				if (condevGenOptions != null)
				{
					try
					{
                        // DCF_WRITE
                        strValue = ((IDataElement)condevGenOptions).SubElements[CANConstants.CAN_GENERALOPTIONS_FLAG_DCF_WRITE].Value;
                        if (strValue != null && strValue != "")
                        {
                            _ckbWriteDXF.Checked = (strValue.ToUpperInvariant() == bool.TrueString.ToUpperInvariant());
                        }

						// CREATE_ALL_SDOS
						strValue = ((IDataElement)condevGenOptions).SubElements[CANConstants.CAN_GENERALOPTIONS_FLAG_CREATEALLSDOS].Value;
						if (strValue != null && strValue != "")
						{
							_ckbCreateAllSDO.Checked = (strValue.ToUpperInvariant() == bool.TrueString.ToUpperInvariant());
						}

						// OPTIONAL BIT
						strValue = ((IDataElement)condevGenOptions).SubElements[CANConstants.CAN_GENERALOPTIONS_FLAG_OPTIONAL].Value;
						if (strValue != null && strValue != "")
						{
							_ckbOptionalDevice.Checked = (strValue.ToUpperInvariant() == bool.TrueString.ToUpperInvariant());
						}

						// DONT_INITIALIZE BIT 
						strValue = ((IDataElement)condevGenOptions).SubElements[CANConstants.CAN_GENERALOPTIONS_FLAG_NOTINITIALIZE].Value;
						if (strValue != null && strValue != "")
						{
							_ckkNoInit.Checked = (strValue.ToUpperInvariant() == bool.TrueString.ToUpperInvariant());
						}

                        // RESET NODE 
                        strValue = ((IDataElement)condevGenOptions).SubElements[CANConstants.CAN_GENERALOPTIONS_FLAG_RESETNODE].Value;
                        if (strValue != null && strValue != "")
                        {
                            _ckbResetNode.Checked = (strValue.ToUpperInvariant() == bool.TrueString.ToUpperInvariant());
                            // The subindex combo box is editable only while reset node is checked.
                            _cbResetSubIndex.Enabled = _ckbResetNode.Checked;
                        }

                        // Whether reset node is offered at all comes from the flag's DefaultValue,
                        // not its current Value; the EDS scan below can still override the enabled
                        // state.
                        strValue = ((IDataElement)condevGenOptions).SubElements[CANConstants.CAN_GENERALOPTIONS_FLAG_RESETNODE].DefaultValue;
                        if (strValue != null && strValue != "")
                        {
                            _ckbResetNode.Enabled = (strValue.ToUpperInvariant() == bool.TrueString.ToUpperInvariant());
                            _bResetNodeSupported = _ckbResetNode.Enabled;
                        }
					}
					catch
					{
						APEnvironment.Engine.MessageService.Error(Strings.ErrorReadingParams);
					}
				}
			}
			// Starts as ReadWrite, so a missing node guarding parameter counts as editable.
			AccessRight accessRight = AccessRight.ReadWrite;
			if (_conn.HostParameterSet.Contains(CANConstants.CAN_DEVICE_NODEGUARDING))
			{
				IParameter condevNodeGuarding = _conn.HostParameterSet.GetParameter(CANConstants.CAN_DEVICE_NODEGUARDING);
				if (condevNodeGuarding != null)
				{
					accessRight = condevNodeGuarding.GetAccessRight(false);
					try
					{
						strValue = ((IDataElement)condevNodeGuarding).SubElements[CANConstants.CAN_NODEGUARDING_GUARDTIME].Value;
						if (strValue != null && strValue != "")
						{
							conv.GetInteger(strValue, out param, out typeclass);
							// Values outside the control range throw and are caught below; a
							// stored lifetime factor of 300 converts to UInt16 fine but exceeds
							// the maximum of 255 and ends in ErrorReadingParams.
							_numGuardTime.Value = (decimal)Convert.ToUInt32(param);
						}
						strValue = ((IDataElement)condevNodeGuarding).SubElements[CANConstants.CAN_NODEGUARDING_LIFETIMEFACTOR].Value;
						if (strValue != null && strValue != "")
						{
							conv.GetInteger(strValue, out param, out typeclass);
							_numLifeTimeFactor.Value = (decimal)Convert.ToUInt16(param);
						}
					}
					catch
					{
						APEnvironment.Engine.MessageService.Error(Strings.ErrorReadingParams);
					}
				}
			}
			// Node guarding counts as on when either value is nonzero and it is supported; guard
			// time 100 with lifetime factor 0 gives a checked box. Because loading is active, the
			// checkbox handler does not fill in EDS defaults here.
			if ((_numLifeTimeFactor.Value != 0 || _numGuardTime.Value != 0) && _bNodeguardingSupported)
			{
				this._ckbEnableNodeguard.Checked = true;
				this._numLifeTimeFactor.Enabled = true;
				this._numGuardTime.Enabled = true;
			}
			else
			{
				this._ckbEnableNodeguard.Checked = false;
				this._numLifeTimeFactor.Enabled = false;
				this._numGuardTime.Enabled = false;
			}

			// Check AccessRights Nodeguarding
			if (accessRight == AccessRight.Read)
			{
				_bNodeguardingReadWrite = false;
				_grNodeGuard.Enabled = false;
			}


			// EmcyEnable
			if (_conn.HostParameterSet.Contains(CANConstants.CAN_DEVICE_EMERGENCY))
			{
				IParameter condevEmergency = _conn.HostParameterSet.GetParameter(CANConstants.CAN_DEVICE_EMERGENCY);
				if (condevEmergency != null)
				{
					try
					{
						strValue = ((IDataElement)condevEmergency).SubElements[CANConstants.CAN_EMERGENCY_ENABLE].Value;
						if (strValue != null && strValue != "")
						{
							_ckbEnableEmergency.Checked = (strValue.ToUpperInvariant() == bool.TrueString.ToUpperInvariant());
						}
					}
					catch
					{
						APEnvironment.Engine.MessageService.Error(Strings.ErrorReadingParams);
					}
				}
			}
			// After loading, the text box needs both the enable checkbox and support; the
			// read-only check below can disable it again.
			if (_ckbEnableEmergency.Checked && _bEmcySupported)
				_tbEmergency.Enabled = true;
			else
				_tbEmergency.Enabled = false;

			if (_conn.HostParameterSet.Contains(CANConstants.CAN_DEVICE_GENERICEMCYCOBID))
			{
				IParameter condevEmcy = _conn.HostParameterSet.GetParameter(CANConstants.CAN_DEVICE_GENERICEMCYCOBID);
				if (condevEmcy.GetAccessRight(false) == AccessRight.Read)
				{
					_bEmcyReadWrite = false;
					this._tbEmergency.Enabled = false;
				}
				// Display form: quotes removed, upper-cased and a "0X" hex prefix rewritten in IEC
				// form, so "'0x80'" shows as "16#80".
				strValue = ((IDataElement)condevEmcy).Value;
				if (strValue != null && strValue != "")
				{
					strValue = strValue.Replace("'", "");
					strValue = strValue.ToUpperInvariant();
					if (strValue.Contains("0X"))
						strValue = strValue.Replace("0X", "16#");

					_tbEmergency.Text = strValue;
				}
			}

			// CAN_DEVICE_HEARTBEATPRODUCERTIME auslesen
			if (_conn.HostParameterSet.Contains(CANConstants.CAN_DEVICE_HEARTBEATPRODUCERTIME))
			{
				// A value that fails to parse resets the producer time to 0, which leaves
				// heartbeat generation unchecked below.
				IParameter condevHeartbeatProducerTime = _conn.HostParameterSet.GetParameter(CANConstants.CAN_DEVICE_HEARTBEATPRODUCERTIME);
				strValue = ((IDataElement)condevHeartbeatProducerTime).Value;
				if (strValue != null && strValue != "")
				{
					try
					{
						conv.GetInteger(strValue, out param, out typeclass);
						_numHeartbeatProducerTime.Value = (decimal)Convert.ToUInt32(param);
					}
					catch
					{
						_numHeartbeatProducerTime.Value = 0;
						APEnvironment.Engine.MessageService.Error(Strings.ErrorReadingParams);
					}
				}
			}
			// Heartbeat generation counts as on only for a nonzero time on a device that supports
			// producing.
			if (_numHeartbeatProducerTime.Value != 0 && _bHeartBeatProducingSupported)
			{
				_ckbEnableHeartbeatGeneration.Checked = true;
				_numHeartbeatProducerTime.Enabled = true;
			}
			else
			{
				_ckbEnableHeartbeatGeneration.Checked = false;
				_numHeartbeatProducerTime.Enabled = false;
			}
			// CAN_DEVICE_HEARTBEATCONSUMER auslesen
			_heartbeatConsumer.Clear();

			// Consumer parameters sit 16 ids apart and are read until the first missing id: base,
			// base + 16, base + 32 and so on. A consumer with a nonzero heartbeat time counts as
			// enabled; an entry that fails to parse is left out of the list.
			for (int i = 0; _conn.HostParameterSet.Contains(CANConstants.CAN_DEVICE_HEARTBEATCONSUMER1 + i * 16); ++i)
			{
				IParameter condevHeartbeatConsumer = _conn.HostParameterSet.GetParameter(CANConstants.CAN_DEVICE_HEARTBEATCONSUMER1 + i * 16);
				if (condevHeartbeatConsumer != null)
				{
					try
					{
						HeartbeatProperties properties = new HeartbeatProperties();

						strValue = ((IDataElement)condevHeartbeatConsumer).SubElements[CANConstants.CAN_HEARTBEAT_CONSUMING_NODE_ID].Value;
						if (strValue != null && strValue != "")
						{
							conv.GetInteger(strValue, out param, out typeclass);
							properties.usNodeID = Convert.ToUInt16(param);
						}
						strValue = ((IDataElement)condevHeartbeatConsumer).SubElements[CANConstants.CAN_HEARTBEAT_CONSUMING_HEARTBEATTIME].Value;
						if (strValue != null && strValue != "")
						{
							conv.GetInteger(strValue, out param, out typeclass);
							properties.usHeartbeatTime = Convert.ToUInt16(param);
						}
						if (properties.usHeartbeatTime != 0)
							properties.bEnabled = true;
						_heartbeatConsumer.Add(properties);
					}
					catch
					{
						APEnvironment.Engine.MessageService.Error(Strings.ErrorReadingParams);
					}
				}
			}

			// AutoConfig Switch
			if (this._edsHelper != null && this._edsHelper.HasModules())
			{
				this._cbAutoConfig.Visible = true;
				this._cbAutoConfig.Enabled = true;
				if (_conn.HostParameterSet.Contains(CANConstants.CAN_PDO_AUTOCONFIG))
				{
					strValue = ((IDataElement)_conn.HostParameterSet.GetParameter(CANConstants.CAN_PDO_AUTOCONFIG)).Value;
					if (strValue != null && strValue != "")
					{
						this._cbAutoConfig.Checked = conv.GetBoolean(strValue);
					}
				}
				else
				{
					this._cbAutoConfig.Checked = true;
				}
			}
			else
			{
				this._cbAutoConfig.Visible = false;
			}

			// The sync checkbox is editable only for ReadWrite access and shows whether bit 30
			// (0x40000000) of the sync COB-ID is set. A COB-ID that does not parse stays 0 and
			// shows unchecked; without a sync parameter the checkbox is hidden.
			if (_conn.HostParameterSet.Contains(CANConstants.CAN_DEVICE_SYNC))
			{
				IParameter param1 = _conn.HostParameterSet.GetParameter(CANConstants.CAN_DEVICE_SYNC);
				if (param1 != null)
				{
					accessRight = param1.GetAccessRight(false);
					if (accessRight == AccessRight.ReadWrite)
					{
						this._ckbSyncProducer.Enabled = true;
					}
					else
						this._ckbSyncProducer.Enabled = false;

					// GenericSyncCobId holen
					IDataElement genericSync = param1.SubElements[CANConstants.CAN_SYNC_SYNCCOBID];
					uint uiCobId = 0;

					try
					{
						conv.GetInteger(genericSync.Value, out param, out typeclass);
						uiCobId = Convert.ToUInt32(param);
					}
					catch
					{
						;
					}

					_ckbSyncProducer.Checked = ((uiCobId & 0x40000000u) != 0);
				}
			}
			else
			{
				this._ckbSyncProducer.Enabled = false;
				this._ckbSyncProducer.Visible = false;
			}

			// Results Checkboxen
			if (this._conn.HostParameterSet.Contains(0x11018010))
			{
				this._ckbVendor.Checked = this._conn.HostParameterSet.GetParameter(0x11018010).Download;
			}
			else
			{
				this._ckbVendor.Enabled = false;
			}

			if (this._conn.HostParameterSet.Contains(0x11018020))
			{
				this._ckbProductNumber.Checked = this._conn.HostParameterSet.GetParameter(0x11018020).Download;
			}
			else
			{
				this._ckbProductNumber.Enabled = false;
			}

			if (this._conn.HostParameterSet.Contains(0x11018030))
			{
				this._ckbRevisionNumber.Checked = this._conn.HostParameterSet.GetParameter(0x11018030).Download;
			}
			else
			{
				this._ckbRevisionNumber.Enabled = false;
			}

            // Lists subindices 1 to 254 of object 0x1011 that the EDS file contains. Reset-node
            // controls are enabled exactly when at least one is found, overriding the state set
            // from the general options.
            if (_edsHelper != null)
            {
                if (_edsHelper.EDSFile != null)
                {
                    bool bFoundRestNodeObjects = false;
                    _cbResetSubIndex.Items.Clear();
					int iSelectedSubIndex = -1;
					bool currentValueInEDSFile = false;
                    if (this._conn.HostParameterSet.Contains(CANConstants.CAN_DEVICE_RESETNODE_SUBINDEX))
                    {
						// When the stored subindex does not parse, TryParse yields 0, which
						// matches no item because the scan starts at 1.
						int.TryParse(((IDataElement)this._conn.HostParameterSet.GetParameter(CANConstants.CAN_DEVICE_RESETNODE_SUBINDEX)).Value, out iSelectedSubIndex);
                    }

                    for (int i = 1; i < 255; i++)
                    {
                        if (_edsHelper.EDSFile.HasObject(0x1011, i))
                        {
                            bFoundRestNodeObjects = true;
							// The combo box is sorted, so Add returns the item's sorted position.
							// Zero-padding to three digits (2 becomes "002") keeps the text order
							// the same as the numeric order.
							int itemIndex = _cbResetSubIndex.Items.Add(Strings.CheckboxResetSubIndex + i.ToString("000"));
							if (iSelectedSubIndex == i){
								_cbResetSubIndex.SelectedIndex = itemIndex;
								currentValueInEDSFile = true;
							}
                        }
                    }

                    // A stored subindex that the EDS does not list is replaced in the display by
                    // the first item; the parameter itself is not rewritten while loading.
                    if (!currentValueInEDSFile & bFoundRestNodeObjects)
                    {
                        this._cbResetSubIndex.SelectedIndex = 0;
                    }
                    _ckbResetNode.Enabled = bFoundRestNodeObjects;
                    _cbResetSubIndex.Enabled = bFoundRestNodeObjects;
                }
            }

			// Runs after both enable checkboxes and the consumer list are loaded, because it
			// depends on all three.
			this.UpdateHeartbeatNodeguarding();

			// Expert mode
			if (this._conn.HostParameterSet.Contains(CANConstants.CAN_DEVICE_EXPERTSETTINGS))
			{
				strValue = ((IDataElement)this._conn.HostParameterSet.GetParameter(CANConstants.CAN_DEVICE_EXPERTSETTINGS)).Value;
				if (strValue != null && strValue.Length > 0)
				{
					bool expertValue = false;
					bool.TryParse(strValue, out expertValue);
					this._ckbExpert.Checked = expertValue;
				}
			}

		}


		/// <summary>
		/// Also wired directly to several checkboxes and the lifetime factor control; it has no
		/// _bReloadActive check of its own.
		/// </summary>
		private void SetProjectChange(object sender, EventArgs e)
		{
			_bChanged = true;
			if(this.IsModified != null)
				this.IsModified(this, new System.EventArgs());
		}
		/// <summary>
		/// Keeps node guarding and heartbeat mutually exclusive. A checked node guard disables the
		/// heartbeat group; otherwise heartbeat generation or any enabled consumer disables the
		/// node guard group. With node guarding unchecked and one consumer enabled, heartbeat stays
		/// editable and node guarding is greyed out. A read-only node guard parameter keeps its
		/// group disabled in every case.
		/// </summary>
		private void UpdateHeartbeatNodeguarding()
		{
			bool bEnabledNodeguarding = true;
			bool bEnableHeartbeat = true;
			if(this._ckbEnableNodeguard.Checked)
			{
                bEnableHeartbeat = false;
			}
            else
            {
                if (this._ckbEnableHeartbeatGeneration.Checked)
                {
                    bEnabledNodeguarding = false;
                }                
                foreach (HeartbeatProperties properties in _heartbeatConsumer)
                {
                    if (properties.bEnabled)
                    {
                        bEnabledNodeguarding = false;
                        break;
                    }
                }
            }
			this._grHeartBeat.Enabled = bEnableHeartbeat;
			if (this._bNodeguardingReadWrite)
			{
				this._grNodeGuard.Enabled = bEnabledNodeguarding;
			}
			else
			{
				this._grNodeGuard.Enabled = false;
			}
		}

		// Checkt ob COBId in Textbox korrekt ist und markiert gegebenenfalls die Textbox
		private void TextBoxes_TextChanged(object sender, EventArgs e)
		{
			bool bError = false;

			if (!_bReloadActive)
			{
				try
				{
					uint uiIndex;
					if (PELTELOR.ElreVia.CANopenCommon.COBIDFormulaParser.CalculateCOBID(1, this._tbEmergency.Text, out uiIndex))
					{
						this.SetProjectChange(sender, e);
					}
					else
					{
						bError = true;
					}
				}
				catch
				{
					bError = true;
				}
			}
			if (bError)
			{
				errorProvider1.SetError(this._tbEmergency, Strings.Error_Value);
			}
			else
			{
				errorProvider1.SetError(this._tbEmergency, null);
			}
		}

		/// <summary>
		/// The text box becomes editable only while emergency is checked and the COB-ID parameter
		/// is writable.
		/// </summary>
		private void _ckbEnableEmergency_CheckedChanged(object sender, System.EventArgs e)
		{
			if (!_bReloadActive)
			{
				if (_ckbEnableEmergency.Checked && _bEmcyReadWrite)
					this._tbEmergency.Enabled = true;
				else
					this._tbEmergency.Enabled = false;

				this.SetProjectChange(sender, e);
			}
		}
		/// <summary>
		/// Checking fills zero values with defaults: the EDS default of 0x100D for the lifetime
		/// factor and of 0x100C for the guard time, or the CANConstants defaults when there is no
		/// EDS file or the default is 0 or unreadable. Unchecking sets both to zero, and the guard
		/// time handler writes that 0 to the connector. Either way the exclusion is updated and the
		/// project marked changed.
		/// </summary>
		private void _ckbEnableNodeguard_CheckedChanged(object sender, System.EventArgs e)
		{
			if (_bReloadActive)
				return;
			
            uint uiDefaultLifetimeFactor = CANConstants.CAN_NODEGUARDING_LIFETIME_DEFAULT;
			uint uiDefaultGuardTime = CANConstants.CAN_NODEGUARDING_GUARDTIME_DEFAULT;
			
			if (this._ckbEnableNodeguard.Checked)
			{
				this._numLifeTimeFactor.Enabled = true;
				this._numGuardTime.Enabled = true;
				if (this._numLifeTimeFactor.Value == 0.0M)
				{

					uint uiLifetimeFactor = uiDefaultLifetimeFactor;
					if (_edsHelper != null)
					{
						if (_edsHelper.EDSFile != null)
						{
							string strLifeFactHex = _edsHelper.EDSFile.GetDefaultValue(0x100D, -1).ToLowerInvariant();
							// Lower-cased text with "0x" is read as hex, so "0x64" gives 100;
							// other text is read as decimal.
							if (strLifeFactHex.Contains("0x"))
								uint.TryParse(strLifeFactHex.Replace("0x", ""), System.Globalization.NumberStyles.AllowHexSpecifier, null, out uiLifetimeFactor);
							else
								uint.TryParse(strLifeFactHex, out uiLifetimeFactor);
							// A default of 0, or one TryParse rejects (which yields 0), falls back
							// to the CANConstants default.
							if (uiLifetimeFactor == 0)
								uiLifetimeFactor = uiDefaultLifetimeFactor;
						}
					}
					_numLifeTimeFactor.Value = uiLifetimeFactor;
				}
				if (this._numGuardTime.Value == 0.0M)
				{
					uint uiGuardTime = uiDefaultGuardTime;
					if (_edsHelper != null)
					{
						if (_edsHelper.EDSFile != null)
						{
							string strGuardTimeHex = _edsHelper.EDSFile.GetDefaultValue(0x100C, -1).ToLowerInvariant();
							if (strGuardTimeHex.Contains("0x"))
								uint.TryParse(strGuardTimeHex.Replace("0x", ""), System.Globalization.NumberStyles.AllowHexSpecifier, null, out uiGuardTime);
							else
								uint.TryParse(strGuardTimeHex, out uiGuardTime);
							if (uiGuardTime == 0)
								uiGuardTime = uiDefaultGuardTime;
						}
					}
					_numGuardTime.Value = uiGuardTime;
				}
			}
			else
			{
				_numLifeTimeFactor.Value = 0.0M;
				_numGuardTime.Value = 0.0M;
				_numLifeTimeFactor.Enabled = false;
				_numGuardTime.Enabled = false;
			}
			this.UpdateHeartbeatNodeguarding();
			this.SetProjectChange(sender, e);
		}
		/// <summary>
		/// Checking with a zero time fills in a default: 10 at first, then the EDS default of
		/// 0x1017 if nonzero, then the manager's heartbeat time if set. That value is rounded to a
		/// multiple of the bus task cycle and clamped into the control range. Unchecking writes 0
		/// and disables the field.
		/// </summary>
		private void _ckbEnableHeartbeatGeneration_CheckedChanged(object sender, System.EventArgs e)
		{
			if (!_bReloadActive)
			{
				if (this._ckbEnableHeartbeatGeneration.Checked)
				{
					this._numHeartbeatProducerTime.Enabled = true;

					if (this._numHeartbeatProducerTime.Value == 0.0M)
					{
                        // initialize from EDS-File
						int iHeartbeatProducingTime = 10;
						if (_edsHelper != null)
						{
							if (_edsHelper.EDSFile != null)
							{
								string strHeartbeatProducingTimeHex = _edsHelper.EDSFile.GetDefaultValue(0x1017, -1).ToLowerInvariant();
								if (strHeartbeatProducingTimeHex.Contains("0x"))
                                    int.TryParse(strHeartbeatProducingTimeHex.Replace("0x", ""), System.Globalization.NumberStyles.AllowHexSpecifier, null, out iHeartbeatProducingTime);
								else
									int.TryParse(strHeartbeatProducingTimeHex, out iHeartbeatProducingTime);
								if (iHeartbeatProducingTime == 0)
									iHeartbeatProducingTime = 10;
							}
						}
                        // initialize from CanMaster
                        IDeviceObject canMaster = CANHelper.GetCanOpenManagerDevice(_connEditorFrame.GetAssociatedDeviceObject(false));
                        if (canMaster != null)
                        {
                            IConnector connectorMaster = CANHelper.GetCANManagerConnector(canMaster);
                            if (connectorMaster != null && connectorMaster.HostParameterSet.Contains(CANConstants.CAN_HEARRTBEATTIME))
                            {
                                IParameter h = connectorMaster.HostParameterSet.GetParameter(CANConstants.CAN_HEARRTBEATTIME);
                                if (!String.IsNullOrEmpty(h.Value))
                                    int.TryParse(h.Value, out iHeartbeatProducingTime);
                            }
                            // With task cycle 10, a time of 25 gives (25 + 5) / 10 * 10 = 30 and a
                            // time of 24 gives 20; integer division rounds to the nearest
                            // multiple, halves upward.
                            long taskCycle = CANHelper.GetBusTaskCycleTime(canMaster) / 1000;
                            if (taskCycle != 0 && iHeartbeatProducingTime % taskCycle != 0)
                            {
                                iHeartbeatProducingTime = (int)(((iHeartbeatProducingTime + (taskCycle/2)) / taskCycle) * taskCycle);
                            }                            
                        }
                                
						try
						{
							// Clamping keeps the Value setter in range, so 70000 becomes 65535.
							if (iHeartbeatProducingTime < _numHeartbeatProducerTime.Minimum)
							{
								_numHeartbeatProducerTime.Value = _numHeartbeatProducerTime.Minimum;
							}
                            else if (iHeartbeatProducingTime > _numHeartbeatProducerTime.Maximum)
							{
                                _numHeartbeatProducerTime.Value = _numHeartbeatProducerTime.Maximum;
							}
							else
							{
								_numHeartbeatProducerTime.Value = iHeartbeatProducingTime;
							}
						}
						catch
						{
						}
					}
				}
				else
				{
					this._numHeartbeatProducerTime.Value = 0.0M;
                    this._numHeartbeatProducerTime.Enabled = false;
				}
				this.SetProjectChange(sender, e);
				this.UpdateHeartbeatNodeguarding();
			}
		}
		/// <summary>
		/// Writes the new time straight into the writable connector's producer time parameter as a
		/// decimal string. CheckData runs even when no writable connector was returned.
		/// </summary>
		private void _numHeartbeatProducerTime_ValueChanged(object sender, System.EventArgs e)
		{
			if (!_bReloadActive)
			{
				IConnector conn = _connEditorFrame.GetConnector(_conn.ConnectorId, true);
				if (conn != null)
				{
                    if (conn.HostParameterSet.Contains(CANConstants.CAN_DEVICE_HEARTBEATPRODUCERTIME))
						((IDataElement)conn.HostParameterSet.GetParameter(CANConstants.CAN_DEVICE_HEARTBEATPRODUCERTIME)).Value = _numHeartbeatProducerTime.Value.ToString();
					
					this.SetProjectChange(sender, e);
				}
				_check.CheckData();
			}
		}
		/// <summary>
		/// Writes the new guard time into the node guarding parameter's guard time element. The
		/// lifetime factor has no such handler; it is written by SaveCustomParameter.
		/// </summary>
		private void _numGuardTime_ValueChanged(object sender, System.EventArgs e)
		{
			if (!_bReloadActive)
			{
				IConnector conn = _connEditorFrame.GetConnector(_conn.ConnectorId, true);
				if (conn != null)
				{
					if (conn.HostParameterSet.Contains(CANConstants.CAN_DEVICE_NODEGUARDING))
						((IDataElement)conn.HostParameterSet.GetParameter(CANConstants.CAN_DEVICE_NODEGUARDING)).SubElements[CANConstants.CAN_NODEGUARDING_GUARDTIME].Value = _numGuardTime.Value.ToString();
					
					this.SetProjectChange(sender, e);
				}
				_check.CheckData();
			}
		}
		/// <summary>
		/// Stores the checkbox as "TRUE" or "FALSE", creating a BOOL parameter with no access
		/// rights when the connector lacks one. The expert visibility is reapplied even during
		/// reload.
		/// </summary>
		private void _cbAutoConfig_CheckedChanged(object sender, System.EventArgs e)
		{
			if (!_bReloadActive)
			{
				IConnector conn = _connEditorFrame.GetConnector(_conn.ConnectorId, true);
				if (conn == null)
					return;

				if (conn.HostParameterSet.Contains(CANConstants.CAN_PDO_AUTOCONFIG))
					((IDataElement)conn.HostParameterSet.GetParameter(CANConstants.CAN_PDO_AUTOCONFIG)).Value = _cbAutoConfig.Checked.ToString().ToUpperInvariant();
				else
				{
					IParameter param = conn.HostParameterSet.AddParameter(CANConstants.CAN_PDO_AUTOCONFIG, "PDO_Autoconfig", AccessRight.None, AccessRight.None, ChannelType.Default,"std:BOOL");
					if(param != null)
						((IDataElement)param).Value = _cbAutoConfig.Checked.ToString().ToUpperInvariant();
				}

				this.SetProjectChange(sender,e);
			}
			ShowExpertSettings();
		}

		/// <summary>
		/// Reads the manager's heartbeat enable, node ID, time and ratio, computes a production
		/// time from them, lets the user edit the consumer list, and writes every entry back to the
		/// connector. The dialog receives 0 for the manager node ID and time unless the manager has
		/// heartbeat enabled.
		/// </summary>
		private void _btHeartbeatProperties_Click(object sender, System.EventArgs e)
		{
			bool bEnabled = false;
			ushort uiHeartbeatProductionTime = 0;
			ushort uiProductRatio = 0;
			ushort uiModulo = 0;
			int iPdoHeartbeatProductionTime = 0;
			IDeviceObject canMaster = CANHelper.GetCanOpenManagerDevice(_connEditorFrame.GetAssociatedDeviceObject(false));
			if (canMaster != null)
			{
				IConnector connectorMaster = CANHelper.GetCANManagerConnector(canMaster);
				if (connectorMaster != null)
				{
					if (connectorMaster.HostParameterSet.Contains(CANConstants.CAN_HEARTBEATENABLE))
					{
						IParameter Param = connectorMaster.HostParameterSet.GetParameter(CANConstants.CAN_HEARTBEATENABLE);
						if (!(String.IsNullOrEmpty(Param.Value)))
							bool.TryParse(Param.Value, out bEnabled);
					}
					if (connectorMaster.HostParameterSet.Contains(CANConstants.CAN_HEARRTBEATNODEID))
					{
						IParameter Param = connectorMaster.HostParameterSet.GetParameter(CANConstants.CAN_HEARRTBEATNODEID);
						if (!(String.IsNullOrEmpty(Param.Value)))
							ushort.TryParse(Param.Value, out uiModulo);
					}
					if (connectorMaster.HostParameterSet.Contains(CANConstants.CAN_HEARRTBEATTIME))
					{
						IParameter Param = connectorMaster.HostParameterSet.GetParameter(CANConstants.CAN_HEARRTBEATTIME);
						if (!(String.IsNullOrEmpty(Param.Value)))
							ushort.TryParse(Param.Value, out uiHeartbeatProductionTime);
					}
					if (connectorMaster.HostParameterSet.Contains(CANConstants.CAN_HEARRTBEATRATIO))
					{
						IParameter Param = connectorMaster.HostParameterSet.GetParameter(CANConstants.CAN_HEARRTBEATRATIO);
						if (!(String.IsNullOrEmpty(Param.Value)))
							ushort.TryParse(Param.Value, out uiProductRatio);
					}
				}
                                
                long taskCycle = CANHelper.GetBusTaskCycleTime(canMaster as IDeviceObject2) / 1000;
                // The ratio is a percentage: a time of 200 with a ratio of 150 gives 300, and
                // integer division truncates the remainder.
                iPdoHeartbeatProductionTime = (uiHeartbeatProductionTime * uiProductRatio) / 100;
                // Same rounding to the task cycle as in the heartbeat generation handler.
                if (taskCycle != 0 && iPdoHeartbeatProductionTime % taskCycle != 0)
                {
                    iPdoHeartbeatProductionTime = (int)(((iPdoHeartbeatProductionTime + (taskCycle / 2)) / taskCycle) * taskCycle);
                }                            

			}

			using (HeartbeatPropertiesForm frm = new HeartbeatPropertiesForm())
			{
				frm.SetFormData(_heartbeatConsumer, bEnabled ? uiModulo : 0, bEnabled ? iPdoHeartbeatProductionTime : 0);
				if (frm.ShowDialog(this) == DialogResult.OK)
				{
					// OK replaces the whole list; cancel keeps the old list, which is still
					// written back below.
					this._heartbeatConsumer = frm.GetFormData();
					this.SetProjectChange(sender, e);
				}
			}
			this.UpdateHeartbeatNodeguarding();

			IConnector conn = _connEditorFrame.GetConnector(_conn.ConnectorId, true);
			if (conn != null)
			{
				IParameterSet2 paramSet = null;
				IStringTable stringTable = null;
				// If the parameter set is not an IParameterSet2, both stay null.
				try
				{
					paramSet = (IParameterSet2)conn.HostParameterSet;
					stringTable = paramSet.StringTable;
				}
				catch
				{
					; // no write access
				}

				IParameterSection2 section = null;
				IParameterSection2 parent;
				IParameterSection2 subsection;
				// Missing sections are created in the chain CAN-Parameter, Heartbeating,
				// Heartbeat-Consuming; new consumer parameters go into the innermost one.
				parent = GetOrCreateSection(paramSet, null, "CAN-Parameter");
				if (parent != null)
				{
					subsection = GetOrCreateSection(paramSet, parent, "Heartbeating");
					if (subsection != null)
					{
						section = GetOrCreateSection(paramSet, subsection, "Heartbeat-Consuming");
					}
				}

				for (int i = 0; i < _heartbeatConsumer.Count; i++)
				{
					HeartbeatProperties properties = (HeartbeatProperties)_heartbeatConsumer[i];
					IParameter condevHeartbeatConsumer = null;

					// Uses the same 16-id stride as LoadParameter, so entry i always maps to the
					// same parameter.
					if (conn.HostParameterSet.Contains(CANConstants.CAN_DEVICE_HEARTBEATCONSUMER1 + i * 16))
					{
						condevHeartbeatConsumer = conn.HostParameterSet.GetParameter(CANConstants.CAN_DEVICE_HEARTBEATCONSUMER1 + i * 16);
					}
					else if (section != null)
					{
						// A new parameter is named by its position, for example
						// Heartbeat-Consuming0, and typed as the local heartbeat structure.
						IStringRef refEmpty = stringTable.CreateStringRef("", "", "");
						IStringRef rValueName = stringTable.CreateStringRef("", "", "Heartbeat-Consuming" + i.ToString());
						
						condevHeartbeatConsumer =  paramSet.AddParameter(
							CANConstants.CAN_DEVICE_HEARTBEATCONSUMER1 + i * 16, 
							rValueName,
							refEmpty,
							AccessRight.Read,
							AccessRight.Read,
							ChannelType.Default,
							"localTypes:" + CANConstants.CAN_STRUCT_HEARTBEAT,
							section);
					}
					if (condevHeartbeatConsumer != null)
					{
						uint uiValue = properties.usNodeID;
						// A disabled consumer is stored with node ID 0 but keeps its heartbeat
						// time.
						if (!properties.bEnabled)
							uiValue = 0; // set NodeID to 0 if heartbeating is disabled
						((IDataElement)condevHeartbeatConsumer).SubElements[CANConstants.CAN_HEARTBEAT_CONSUMING_NODE_ID].Value = uiValue.ToString();
						((IDataElement)condevHeartbeatConsumer).SubElements[CANConstants.CAN_HEARTBEAT_CONSUMING_HEARTBEATTIME].Value = properties.usHeartbeatTime.ToString();
					}
				}
			}
			_check.CheckData();
			_bReloadActive = false;
		}
		#endregion

		  

		/// <summary>
		/// Expert mode shows the emergency, heartbeat, node guard and startup groups plus
		/// reset-node controls. The SDO channel button and auto-config appear only with an EDS
		/// helper, auto-config only when the EDS describes modules. Without expert mode only the
		/// optional-device checkbox stays visible. Both paths end with the node guard and heartbeat
		/// exclusion.
		/// </summary>
		private void ShowExpertSettings()
		{
			if (_ckbExpert.Checked)
			{
				_grEmergency.Visible = true;
				_grHeartBeat.Visible = true;
				_grNodeGuard.Visible = true;
				_grCheckStartup.Visible = true;
				if (_edsHelper != null)
				{
					this._ckbCreateAllSDO.Visible = false;
					this._btSDOChannelProperties.Visible = true;
					if (_edsHelper.HasModules())
					{
						this._cbAutoConfig.Visible = true;
					}
				}
				else
				{
					this._ckbCreateAllSDO.Visible = false;
					this._btSDOChannelProperties.Visible = false;
					this._cbAutoConfig.Visible = false;
				}
				_ckbOptionalDevice.Visible = true;
                _ckbResetNode.Visible = true;
                _cbResetSubIndex.Visible = true;
                _cbResetSubIndex.Enabled = _ckbResetNode.Checked;
                _ckbWriteDXF.Visible = false;
                _ckkNoInit.Visible = true;
            }
			else
			{
				_grEmergency.Visible = false;
				_grHeartBeat.Visible = false;
				_grNodeGuard.Visible = false;
				_grCheckStartup.Visible = false;
				_ckbCreateAllSDO.Visible = false;
				_ckbOptionalDevice.Visible = true;
                _ckbResetNode.Visible = false;
                _cbResetSubIndex.Visible = false;
                _ckbWriteDXF.Visible = false;
                _ckkNoInit.Visible = false;
				_btSDOChannelProperties.Visible = false;
				_cbAutoConfig.Visible = false;
			}

			UpdateHeartbeatNodeguarding();
		}
		/// <summary>
		/// Stores the expert flag as Checked.ToString(), "True" or "False", which bool.TryParse in
		/// LoadParameter reads back. A missing parameter is created as BOOL without download. If
		/// AddParameter returns something that is not an IParameter4, the cast leaves it null and
		/// nothing is written.
		/// </summary>
		private void _ckbExpert_CheckedChanged(object sender, System.EventArgs e)
		{
			if (!_bReloadActive)
			{
				IConnector conn = _connEditorFrame.GetConnector(_conn.ConnectorId, true);
				if (conn != null)
				{
					// ExpertSettings auslesen
					IParameter ExpertSettings;
					if (conn.HostParameterSet.Contains(CANConstants.CAN_DEVICE_EXPERTSETTINGS))
						ExpertSettings = conn.HostParameterSet.GetParameter(CANConstants.CAN_DEVICE_EXPERTSETTINGS);
					else
					{
						ExpertSettings = conn.HostParameterSet.AddParameter(CANConstants.CAN_DEVICE_EXPERTSETTINGS, CANConstants.CAN_PARAMETER_EXPERTSETTINGS, AccessRight.None, AccessRight.None, ChannelType.Default, "std:BOOL") as IParameter4;
						if (ExpertSettings is IParameter4)
                            (ExpertSettings as IParameter4).SetDownload(false);
					}
					if (ExpertSettings != null)
						((IDataElement)ExpertSettings).Value = this._ckbExpert.Checked.ToString();

					this.SetProjectChange(sender, e);
				}
			}

			ShowExpertSettings();
		}

		/// <summary>
		/// Sets or clears bit 30 (0x40000000) of the sync COB-ID and writes it back as a
		/// hexadecimal UDINT literal: 0x80 becomes 0x40000080 when checked. A COB-ID that does not
		/// parse counts as 0. When checked and a CANopen manager exists, the manager is opened for
		/// editing, its sync consumer may be set from its sync-enable value, and the change is
		/// committed with SetObject.
		/// </summary>
		private void _ckbSyncProducer_CheckedChanged(object sender, System.EventArgs e)
		{
			if (_bReloadActive)
				return;

			// Set before the connector fetch, so a pending save is recorded even when no writable
			// connector is returned.
			_bChanged = true;

			IConnector conn = _connEditorFrame.GetConnector(_conn.ConnectorId, true);
			if (conn == null)
				return;

			// CanHost -> CAN_DEVICE_SYNC lesen und prüfen
			if (conn.HostParameterSet.Contains(CANConstants.CAN_DEVICE_SYNC))
			{
				IParameter condevSync = conn.HostParameterSet.GetParameter(CANConstants.CAN_DEVICE_SYNC);

				ILanguageModelManager langModel = APEnvironment.LanguageModelMgr;

				IConverterToIEC convToIecString = langModel.GetConverterToIEC(true, true, DisplayMode.Hexadecimal);
				IConverterFromIEC convIec = langModel.GetConverterFromIEC();

				// GenericSyncCobId holen
				
				uint cobId = 0;

				try
				{
					object id;
					TypeClass tc;
					convIec.GetInteger(condevSync.SubElements[CANConstants.CAN_SYNC_SYNCCOBID].Value, out id, out tc);
					cobId = Convert.ToUInt32(id);
				}
				catch
				{
				}

				if (_ckbSyncProducer.Checked)
					cobId = cobId | 0x40000000u;
				else
					cobId = cobId & (~0x40000000u);

				condevSync.SubElements[CANConstants.CAN_SYNC_SYNCCOBID].Value = convToIecString.GetInteger(cobId, TypeClass.UDInt);
			}

			_check.CheckData();
			SetProjectChange(sender, e);
			bool bSyncEnabled = false;
			IDeviceObject canMaster = CANHelper.GetCanOpenManagerDevice(conn.GetDeviceObject());
			//SetObject CanHost
			if(canMaster == null)
				return;

			if (!_ckbSyncProducer.Checked)
				return;

			// The using block disposes the editor object; the early return inside it still
			// disposes it and skips SetObject.
			using (ModifiableDeviceObjectFromEditor configNode = new ModifiableDeviceObjectFromEditor(canMaster.MetaObject.ProjectHandle, canMaster.MetaObject.ObjectGuid, null))
			{
				IConnector conMaster = CANHelper.GetCANManagerConnector(configNode.Device);
				if (conMaster == null)
					return;

				if (conMaster.HostParameterSet.Contains(CANConstants.CAN_SYNCENABLE))
				{
					string strValue = ((IDataElement)conMaster.HostParameterSet.GetParameter(CANConstants.CAN_SYNCENABLE)).Value;
					if (!String.IsNullOrEmpty(strValue))
						bSyncEnabled = String.Compare(strValue, "FALSE", StringComparison.OrdinalIgnoreCase) == 0;
				}

				if (bSyncEnabled && conMaster.HostParameterSet.Contains(CANConstants.CAN_SYNCENABLECONSUMER))
					((IDataElement)conMaster.HostParameterSet.GetParameter(CANConstants.CAN_SYNCENABLECONSUMER)).Value = true.ToString();

				configNode.SetObject(true, true);
			}
		}

		/// <summary>
		/// Checked: every writable EDS object at index 0x2000 or higher with 1 to 32 bits and a
		/// value, and not yet in the SDO list by index and subindex, is added as an upload SDO.
		/// Unchecked: upload SDOs are removed, or where uploads are not supported, write SDOs still
		/// equal to their EDS default are dropped. Exceptions are swallowed and the cursor is
		/// restored in finally.
		/// </summary>
		private void _ckbCreateAllSDO_CheckedChanged(object sender, System.EventArgs e)
		{
			ILanguageModelManager langModel = APEnvironment.LanguageModelMgr;
			IConverterFromIEC cvrt = langModel.GetConverterFromIEC();
			try
			{
				if (!_bReloadActive)
				{
					Cursor.Current = Cursors.WaitCursor;
					ObjectDictionary od = null;
					IDeviceObject associatedDeviceObject = this._connEditorFrame.GetAssociatedDeviceObject(true);
					if (null == associatedDeviceObject)
						return;

					SDOHelper sdoClass = new SDOHelper(associatedDeviceObject, true, true, false, _edsHelper);

					if (_ckbCreateAllSDO.Checked)
					{
						HashSet<uint> hashSet = new HashSet<uint>();
						HashSet<string> SDOHashSet = new HashSet<string>();
						if (this._edsHelper != null)
							od = this._edsHelper.CreateObjectDirectory();

						if (od == null)
							return;

						// Fill Hash-Set with All objects that are in the eds-file and in the sdo-list
						foreach (ODObject obj in sdoClass.SDOList)
						{
							// Keys combine index and subindex as text, so index 8192 subindex 3
							// becomes "8192_3".
							if (obj.uiIndex >= 0x2000)
							{
								SDOHashSet.Add(obj.uiIndex.ToString() + "_" + obj.usSubIndex.ToString());
								hashSet.Add(obj.uiIndex);
							}
						}

						// add all object from the od with SDOType write that have no SubIndex, yet
						foreach (ArrayList al in od.ObjectList)
						{
							bool bConfigure = false;
							bool bObjectInHashSet = false;
							foreach (ODObject obj in al)
							{
								// A group stops being scanned at its first entry below 0x2000.
								if (obj.uiIndex < 0x2000)
									break;
								// The first entry of a group decides whether the index is already
								// in the SDO list.
								if (!bConfigure)
								{
									bObjectInHashSet = hashSet.Contains(obj.uiIndex);
									bConfigure = true;
								}
								if (obj.bIsWritable && obj.uiBitSize > 0 && obj.uiBitSize <= 32 && !String.IsNullOrEmpty(obj.sValue))
								{
									bool bContains = false;
									if (bObjectInHashSet)
									{
										bContains = SDOHashSet.Contains(obj.uiIndex.ToString() + "_" + obj.usSubIndex.ToString());
									}

									if (bContains == false)
									{
										// Bit sizes are rounded up to whole bytes: 12 becomes 16
										// and 1 becomes 8.
										obj.uiBitSize = ((obj.uiBitSize + 7) / 8) * 8;	// Round to byteBoundary when all objects are configured.
										obj.eSDOType = SDOType.SDOUpload;
										sdoClass.SDOList.Add(obj);
									}
								}
							}
						}
					}
					else
					{
						// Remove all objects that are not changed from the default values of the od
						bool currentConfigSupportsUploadSdo = false;
						var cvnVersion = CANConfigVersionManager.GetConfigVersion(CANHelper.GetCanOpenManagerDevice(associatedDeviceObject));
						List<ODObject> ODlist = new List<ODObject>();

						if (cvnVersion == new Version(3, 5, 0, 0))
						{
							foreach (ODObject obj in sdoClass.SDOList)
							{
								if (obj.eSDOType == SDOType.SDOUpload)
								{
									currentConfigSupportsUploadSdo = true;
									break;
								}
							}
						}
						else
						{
							currentConfigSupportsUploadSdo = true;
						}

						// Counts down once for every upload SDO removed, so a write SDO's jump
						// line can be shifted back by that many.
						int iRemove = 0;	// offset of the curren index
						if (currentConfigSupportsUploadSdo)
						{
							foreach (ODObject obj in sdoClass.SDOList)
							{
								if (obj.eSDOType != SDOType.SDOUpload)
								{
									if (obj.eSDOType == SDOType.SDOWrite && obj.uiJumpLine != 0)	// jumpline is index of the sdo refering to
									{
										// add offset of deleted objects
										obj.uiJumpLine = (uint)((long)obj.uiJumpLine +  iRemove);
									}
									ODlist.Add(obj);
								}
								else
								{
									// count the deleted objects
									iRemove--;
								}
							}

						}
						else
						{
							if (_edsHelper != null)
								od = this._edsHelper.CreateObjectDirectory();

							if (od == null)
								return;

							foreach (ODObject obj in sdoClass.SDOList)
							{
								if (obj.eSDOType != SDOType.SDOWrite)
								{
									ODlist.Add(obj);
								}
								else
								{
									// A write SDO is kept only when its value differs from the EDS
									// default. An index or subindex missing in the EDS drops it,
									// and an identical default string drops it without converting.
									ArrayList al = od.GetObject((int)obj.uiIndex);
									if (al != null)
									{
										foreach (ODObject item in al)
										{
											if (item.usSubIndex == obj.usSubIndex)
											{
												if (item.sDefault == obj.sValue)
													break;

												try
												{
													// Werte vergleichen
													object element;
													TypeClass valueType;
													cvrt.GetLiteralValue(item.sDefault, out element, out valueType);
													object @value;
													TypeClass valueType1;
													cvrt.GetLiteralValue(obj.sValue, out value, out valueType1);
													// Signed values compare as Int32, REAL values within
													// _dEpsilon, everything else as UInt32; a conversion
													// that throws keeps the SDO.
													if (item.IsSignedType)
													{
														int iOdValue = Convert.ToInt32(element);
														int iSdoValue = Convert.ToInt32(value);
														if (iOdValue != iSdoValue)
														{
															ODlist.Add(obj);
														}
													}
													else if (item.eDataType == TypeClass.Real)
													{
														float fOdValue = Convert.ToSingle(element);
														float fSdoValue = Convert.ToSingle(value);
														if (Math.Abs(fOdValue - fSdoValue) > _dEpsilon)
														{ 
															ODlist.Add(obj);
														}
													}
													else
													{
														uint uiOdValue = Convert.ToUInt32(element);
														uint uiSdoValue = Convert.ToUInt32(value);
														if (uiOdValue != uiSdoValue)
														{
															ODlist.Add(obj);
														}
													}
												}
												catch
												{
													ODlist.Add(obj);
												}

												break;
											}
										}
									}
								}
							}
						}
						sdoClass.SDOList = ODlist;
					}
					sdoClass.SaveSDOToConfig();
					SetProjectChange(sender, e);
				}
			}
			catch
			{
			}
			finally
			{
				if (!_bReloadActive)
					Cursor.Current = Cursors.Arrow;
			}
		}

        /// <summary>
        /// Mirrors the checkbox into the Download flag of parameter 0x11018010 on the writable
        /// connector.
        /// </summary>
        private void _ckbVendor_CheckedChanged(object sender, EventArgs e)
        {
            if (!_bReloadActive)
            {
                IConnector conn = _connEditorFrame.GetConnector(_conn.ConnectorId, true);
                if (conn != null)
                {
                    IParameter4 param = conn.HostParameterSet.GetParameter(0x11018010) as IParameter4;
                    if (param != null)
                    {
                        param.SetDownload(this._ckbVendor.Checked);
                    }

                    this.SetProjectChange(sender, e);
                }
            }
        }

		/// <summary>
		/// Mirrors the checkbox into the Download flag of parameter 0x11018020.
		/// </summary>
		private void _ckbProductNumber_CheckedChanged(object sender, EventArgs e)
		{
			if (!_bReloadActive)
			{
				IConnector conn = _connEditorFrame.GetConnector(_conn.ConnectorId, true);
				if (conn != null)
				{
					IParameter4 param = conn.HostParameterSet.GetParameter(0x11018020) as IParameter4;
					if (param != null)
					{
						param.SetDownload(this._ckbProductNumber.Checked);
					}

					this.SetProjectChange(sender, e);
				}
			}
		}

		/// <summary>
		/// Mirrors the checkbox into the Download flag of parameter 0x11018030.
		/// </summary>
		private void _ckbRevisionNumber_CheckedChanged(object sender, EventArgs e)
		{
			if (!_bReloadActive)
			{
				IConnector conn = _connEditorFrame.GetConnector(_conn.ConnectorId, true);
				if (conn != null)
				{
					IParameter4 param = conn.HostParameterSet.GetParameter(0x11018030) as IParameter4;
					if (param != null)
					{
						param.SetDownload(this._ckbRevisionNumber.Checked);
					}

					this.SetProjectChange(sender, e);
				}
			}
		}

        /// <summary>
        /// Stores the chosen subindex as a number in the reset-subindex parameter, creating it as
        /// USINT in the CAN-Parameter section when the connector lacks it. The project is marked
        /// changed even when no parameter could be found or created.
        /// </summary>
        private void _cbResetIndex_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (_bReloadActive)
                return;
            IConnector connector = _connEditorFrame.GetConnector(_conn.ConnectorId, true);
            if (connector == null)
                return;

            IParameter subIndexParam = null;
            if (connector.HostParameterSet.Contains(CANConstants.CAN_DEVICE_RESETNODE_SUBINDEX))
            {
                subIndexParam = connector.HostParameterSet.GetParameter(CANConstants.CAN_DEVICE_RESETNODE_SUBINDEX);
            }
            else
            {
				// for old projects the parameter needs to be created
				IParameterSet2 paramSet = null;
				IStringTable stringTable = null;
                try
				{
                    paramSet = (IParameterSet2)connector.HostParameterSet;
					stringTable = paramSet.StringTable;
				}
				catch
				{
					; // no write access
				}

				IParameterSection2 parent;
				parent = GetOrCreateSection(paramSet, null, "CAN-Parameter");
				if (parent != null && stringTable != null)
				{
					IStringRef refDescription = stringTable.CreateStringRef("", "", "SubIndex for reset node");
					IStringRef rValueName = stringTable.CreateStringRef("", "", "ResetSubIndex");

					try
					{
						subIndexParam = paramSet.AddParameter(
							CANConstants.CAN_DEVICE_RESETNODE_SUBINDEX,
							rValueName,
							refDescription,
							AccessRight.ReadWrite,
							AccessRight.ReadWrite,
							ChannelType.Default,
							"std:USINT",
							parent);
					}
					catch
					{
						// Any exception from AddParameter leaves subIndexParam null, so no value
						// is written.
						;//catch exception, if parameter is already there...
					}
				}
            }
            if (subIndexParam != null)
            {
                string subIndexString = this._cbResetSubIndex.SelectedItem as string;
                if (subIndexString != null)
                {
                    int index;
                    // The prefix length is cut off, so an item ending in "002" stores "2"; a
                    // failing parse stores "0".
                    int.TryParse(subIndexString.Substring(Strings.CheckboxResetSubIndex.Length), out index);
                    ((IDataElement)subIndexParam).Value = index.ToString();
                }
            }

            this.SetProjectChange(sender, e);
        }

        /// <summary>
        /// The combo box follows the checkbox even during reload; only the change notice is
        /// suppressed then.
        /// </summary>
        private void _ckbResetNode_CheckedChanged(object sender, EventArgs e)
        {
            if (!_bReloadActive)
            {
                this.SetProjectChange(sender, e);
            }
            _cbResetSubIndex.Enabled = _ckbResetNode.Checked;
        }
		#region utility routines

		/// <summary>
		/// Linear search by exact Name returning the first match, or null for no match or an empty
		/// array.
		/// </summary>
		private IParameterSection2 FindSection(IParameterSection2[] sections, string stName)
		{
			foreach (var section in sections)
			{
				if (section.Name == stName)
					return section;
			}

			return null;
		}

		/// <summary>
		/// Searches the top-level sections when subsection is null, otherwise that section's
		/// subsections, and creates the missing one with the given name and an empty description at
		/// position -1. Without a string table nothing is created and null comes back.
		/// </summary>
		private IParameterSection2 GetOrCreateSection(IParameterSet2 param, IParameterSection2 subsection, string stName)
		{
			IParameterSection2 child = null;
			IParameterSection2[] children;

			if (subsection == null)
				children = param.GetTopLevelSections();
			else
				children = subsection.SubSections;

			child = FindSection(children, stName);

			if( child == null && param.StringTable != null)
			{
				IStringTable stringTable = param.StringTable;
				if (subsection == null)
				{
					child = param.AddParameterSection(stringTable.CreateStringRef("", "", stName), stringTable.CreateStringRef("", "", ""), -1);
				}
				else
				{
					child = subsection.AddSubSection(stringTable.CreateStringRef("", "", stName), stringTable.CreateStringRef("", "", ""), -1);
				}
			}

			return child;
		}
		#endregion

		#region Expert Settings: Edit SDO-Channel-Properties
		/// <summary>
		/// Builds the channel list for the dialog: row 0 is a fixed, read-only SDO server for this
		/// node, further rows come from the EDS server channel access rights. Values saved in the
		/// project override the EDS defaults. After the dialog, or when a saved array shows a
		/// server channel, the enabled channels are written back as a length parameter and a USINT
		/// array.
		/// </summary>
		private void _btSDOChannelProperties_Click(object sender, EventArgs e)
		{
			if (_edsHelper == null)
				return;

			using (SDOChannelForm frm = new SDOChannelForm())
			{
				List<SDOChannelProperties> list = new List<SDOChannelProperties>();

				IConnector conn = _connEditorFrame.GetConnector(_conn.ConnectorId, false);
                var edsFile3 = _edsHelper.EDSFile as ICanEdsFile3;
                ILanguageModelManager langModel = APEnvironment.LanguageModelMgr;
				IConverterFromIEC cvrt = langModel.GetConverterFromIEC();

				int iCount = 0;
				bool bAllowSDOServer = false;
				IParameterSection2 sectionSave = null;

				SDOChannelProperties properties = new SDOChannelProperties();
				properties.bEnabled = true;
				properties.bReadOnly = true;
				properties.byChannel = 1;					// SDO-Server 
				properties.usNodeID = (ushort)this._uiNodeID;		
				list.Add(properties);
				// Everything beyond the fixed server row needs an EDS file that offers channel
				// access rights and a readable connector.
				if (edsFile3 != null && conn != null)
				{
					// SDOChannel-Defaults aus dem EDS-File auslesen
					bool bValid = false;
					List<int> defaultsFromEdsfile = edsFile3.GetSDOServerChannelAccessRights();

					// SDOChannel-Werte auslesen
					byte[] bTmpArr = null;
					if (conn.HostParameterSet.Contains(CANConstants.CAN_SDOCHANNEL_CONFIGLENGTH) &&
						conn.HostParameterSet.Contains(CANConstants.CAN_SDOCHANNEL_CONFIG))
					{
						//get configured channels from saved project
						IParameter param = conn.HostParameterSet.GetParameter(CANConstants.CAN_SDOCHANNEL_CONFIGLENGTH);
						if (param != null)
						{
							TypeClass typeclass;
							object strValue;
							cvrt.GetInteger(param.Value, out strValue, out typeclass);
							iCount = Convert.ToInt32(strValue);
							bValid = true;
						}
						if (bValid)
						{
							param = conn.HostParameterSet.GetParameter(CANConstants.CAN_SDOCHANNEL_CONFIG);
							if (param != null)
							{
								bTmpArr = ConvertHelper.ConvertStringToArray(param.Value, iCount);
							}
						}
					}

					// vom EDS-File oder aus dem gespeicherten Projekt 
					if (bValid && bTmpArr != null)
					{
						// Entry i of the access rights belongs to channel i + 1 and to byte i - 1
						// of the saved array, so entry 1 is channel 2 and byte 0. Entries of 0 or
						// 5 get no row.
						for (int i = 1; i < defaultsFromEdsfile.Count; i++)
						{
							if (defaultsFromEdsfile[i] == 0 || defaultsFromEdsfile[i] == 5)
							{	// nicht konfiguerbarer SDO-Server oder nicht vorhanden
								if (i <= bTmpArr.Length)
								{
									if (bTmpArr[i - 1] != 0)
									{
										bAllowSDOServer = true;
									}
								}
								continue;
							}
							properties = new SDOChannelProperties();
							properties.byChannel = (byte)(i + 1);
							properties.bReadOnly = false;
							if (i <= bTmpArr.Length)
								properties.usNodeID = bTmpArr[i - 1];
							else
								properties.usNodeID = 0;
							properties.bEnabled = properties.usNodeID != 0;
							list.Add(properties);
						}
						// A saved array at least as long as the access-rights list forces the
						// write below even when the dialog changes nothing.
						if (defaultsFromEdsfile.Count <= bTmpArr.Length)
							bAllowSDOServer = true;
					}
					else
					{
						// no saved project information use eds defaults
						for (int i = 1; i < defaultsFromEdsfile.Count; i++)
						{
							if (defaultsFromEdsfile[i] != 0 && defaultsFromEdsfile[i] != 5)
							{
								properties = new SDOChannelProperties();
								properties.byChannel = (byte)(i + 1);
								properties.bReadOnly = false;
								properties.usNodeID = 0;
								properties.bEnabled = false;
								list.Add(properties);
							}
						}
					}
				}

				IDeviceObject masterDevice = CANHelper.GetCanOpenManagerDevice(this._connEditorFrame.GetAssociatedDeviceObject(false));
				List<byte> freeNodeIds = _check.GetFreeNodeIDs(masterDevice);
				SortedList<string, uint> conflictedNodeIds = _check.ConflictedNodeIdsByName;
                frm.SetFormData(list, freeNodeIds, conflictedNodeIds);
				bool bChanged = false;
				if (frm.ShowDialog(this) == DialogResult.OK)
					list = frm.GetFormData(out bChanged);
				
				// The non-short-circuit or evaluates both flags; either one is enough to rewrite
				// the parameters.
				if (bChanged | bAllowSDOServer)
				{
					int iMaxChannel = 0;
					// Trailing disabled rows are dropped, then row 0, the fixed server row, which
					// is not stored in the array.
					for (int i = list.Count - 1; i >= 0; i--)
					{
						if (list[i].bEnabled)
							break;
						list.RemoveAt(i);
					}
					list.RemoveAt(0);

					foreach (SDOChannelProperties p in list)
					{
						if (p.byChannel > iMaxChannel)
							iMaxChannel = p.byChannel;
					}
					// The highest remaining channel minus one is the byte count: a highest channel
					// of 4 needs 3 bytes for channels 2 to 4. With no rows left the count is not
					// positive and both parameters are deleted below.
					--iMaxChannel;

					conn = _connEditorFrame.GetConnector(_conn.ConnectorId, true);
					if (null != conn)
					{
						if (iMaxChannel > 0)
						{
							IParameter param = null;

							IParameterSet2 paramSet = (conn.HostParameterSet as IParameterSet2);
							// A changed length removes the array so it is recreated with the new
							// array type.
							if (iMaxChannel != iCount && conn.HostParameterSet.Contains(CANConstants.CAN_SDOCHANNEL_CONFIG))
								conn.HostParameterSet.RemoveParameter(CANConstants.CAN_SDOCHANNEL_CONFIG);

							// Projects without the length parameter get it, placed in the
							// CAN-Parameter section when one exists, otherwise added without a
							// section.
							if (!conn.HostParameterSet.Contains(CANConstants.CAN_SDOCHANNEL_CONFIGLENGTH))
							{
								if (paramSet != null && paramSet.StringTable != null)
								{
									foreach (IParameterSection section in paramSet.GetTopLevelSections())
									{
										if (String.Equals(section.Name, "CAN-Parameter"))
										{
											sectionSave = section as IParameterSection2;
											break;
										}
									}

									IStringRef refEmpty = paramSet.StringTable.CreateStringRef("", "", "");
									IStringRef rValueName = paramSet.StringTable.CreateStringRef("", "", "SDOChannelConfigLength");

									// for old projects the parameter needs to be created
									if (sectionSave != null)
									{
										param = paramSet.AddParameter(
											(uint)CANConstants.CAN_SDOCHANNEL_CONFIGLENGTH,
											rValueName,
											refEmpty,
											AccessRight.Read,
											AccessRight.Read,
											ChannelType.Default,
											"std:USINT",
											sectionSave);
									}
								}

								if (sectionSave == null)
									param = conn.HostParameterSet.AddParameter(
										(uint)CANConstants.CAN_SDOCHANNEL_CONFIGLENGTH,
										"SDOChannelConfigLength",
										AccessRight.Read,
										AccessRight.Read,
										ChannelType.Default,
										"std:USINT");
							}
							else
							{
								param = conn.HostParameterSet.GetParameter(CANConstants.CAN_SDOCHANNEL_CONFIGLENGTH);
							}
							if (param != null)
							{
								((IDataElement)param).Value = iMaxChannel.ToString();
							}

							if (!conn.HostParameterSet.Contains(CANConstants.CAN_SDOCHANNEL_CONFIG))
							{
								// For 3 bytes the type is std:ARRAY[0..2] OF USINT.
								string sArrayType = "std:ARRAY[0.." + (iMaxChannel - 1).ToString() + "] OF USINT";
								if (paramSet != null && paramSet.StringTable != null)
								{
									if (sectionSave == null)
									{
										foreach (IParameterSection section in paramSet.GetTopLevelSections())
										{
											if (String.Equals(section.Name, "CAN-Parameter"))
											{
												sectionSave = section as IParameterSection2;
												break;
											}
										}
									}

									IStringRef refEmpty = paramSet.StringTable.CreateStringRef("", "", "");
									IStringRef rValueName = paramSet.StringTable.CreateStringRef("", "", "SDOChannelConfig");

									// for old projects the parameter needs to be created
									if (sectionSave != null)
									{
										param = paramSet.AddParameter(
											(uint)CANConstants.CAN_SDOCHANNEL_CONFIG,
											rValueName,
											refEmpty,
											AccessRight.Read,
											AccessRight.Read,
											ChannelType.Default,
											sArrayType,
											sectionSave);
									}
								}

								if (sectionSave == null)
									param = conn.HostParameterSet.AddParameter(
										(uint)CANConstants.CAN_SDOCHANNEL_CONFIG,
										"SDOChannelConfig",
										AccessRight.Read,
										AccessRight.Read,
										ChannelType.Default,
										sArrayType);
							}
							else
							{
								param = conn.HostParameterSet.GetParameter(CANConstants.CAN_SDOCHANNEL_CONFIG);
							}
							if (param != null)
							{
								// in allen Fällen (Länge abweichend oder Werte abweichend), Werte aus dem 
								// Properties-Dialog übernehmen.
								byte[] bTmp = new byte[iMaxChannel];
								int iIndex = 0;
								for (int i = 0; i < iMaxChannel; i++)
								{
									if (iIndex < list.Count && list[iIndex].byChannel == i + 2)
									{
										bTmp[i] = (list[iIndex].bEnabled) ? (byte)list[iIndex].usNodeID : (byte)0;
										iIndex++;
									}
									else
										bTmp[i] = 0;
								}

								string strValues = ConvertHelper.ConvertArrayToString(bTmp);
								((IDataElement)param).Value = strValues;
							}
						}
						else
						{
							// historie löschen
							if (conn.HostParameterSet.Contains(CANConstants.CAN_SDOCHANNEL_CONFIGLENGTH))
								conn.HostParameterSet.RemoveParameter(CANConstants.CAN_SDOCHANNEL_CONFIGLENGTH);

							if (conn.HostParameterSet.Contains(CANConstants.CAN_SDOCHANNEL_CONFIG))
								conn.HostParameterSet.RemoveParameter(CANConstants.CAN_SDOCHANNEL_CONFIG);
						}
						// Objekt in der Projektierung speichern
						this.SetProjectChange(sender, e);
						_check.CheckData();
					}
				}
			}
		}
		#endregion


        #region test
        /// <summary>
        /// Ignores paramType and only accepts a value that converts to a node ID from 1 to 127,
        /// updating _uiNodeID alone and not the connector. Anything else, including text that fails
        /// to convert, posts a warning message.
        /// </summary>
        public void SetCustomParameter(CustomParameterType paramType, string value)
		{
			bool bSuccess = false;
			try
			{
				uint uiNodeId = Convert.ToUInt32(value);
				if (uiNodeId >= 1 && uiNodeId < 128)
				{
					_uiNodeID = uiNodeId;
					bSuccess = true;
				}
			}
			catch{}
			if (!bSuccess)
			{
				CANbusMessage message = new CANbusMessage(Strings.Error_Value, Severity.Warning);
				APEnvironment.MessageStorage.AddMessage(CANbusMessageCategory.Instance, message);
			}
		}
		#endregion

		/// <summary>
		/// Disposes the designer container, which owns the error provider, before the base class
		/// disposes the controls.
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
		/// Designer code: creates the controls, applies sizes and texts from the resources and
		/// wires the events. Write DXF, no-init, optional device and the lifetime factor call
		/// SetProjectChange directly; the other controls go through their own handlers.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AdditionalDtmParameter));
			this._groupBoxDeviceInfo = new GroupBox();
			this._btSDOChannelProperties = new Button();
			this._cbResetSubIndex = new ComboBox();
			this._ckbWriteDXF = new CheckBox();
			this._ckbSyncProducer = new CheckBox();
			this._ckbExpert = new CheckBox();
			this._ckbCreateAllSDO = new CheckBox();
			this._ckkNoInit = new CheckBox();
			this._ckbOptionalDevice = new CheckBox();
			this._cbAutoConfig = new CheckBox();
			this._ckbResetNode = new CheckBox();
			this._grCheckStartup = new GroupBox();
			this._ckbRevisionNumber = new CheckBox();
			this._ckbProductNumber = new CheckBox();
			this._ckbVendor = new CheckBox();
			this._grNodeGuard = new GroupBox();
			this._numLifeTimeFactor = new NumericUpDown();
			this._numGuardTime = new NumericUpDown();
			this._ckbEnableNodeguard = new CheckBox();
			this.label3 = new Label();
			this.label2 = new Label();
			this._grEmergency = new GroupBox();
			this._ckbEnableEmergency = new CheckBox();
			this.label5 = new Label();
			this._tbEmergency = new TextBox();
			this._grHeartBeat = new GroupBox();
			this._btHeartbeatProperties = new Button();
			this._numHeartbeatProducerTime = new NumericUpDown();
			this._ckbEnableHeartbeatGeneration = new CheckBox();
			this.label4 = new Label();
			this.errorProvider1 = new ErrorProvider(this.components);
			this._groupBoxDeviceInfo.SuspendLayout();
			this._grCheckStartup.SuspendLayout();
			this._grNodeGuard.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this._numLifeTimeFactor)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this._numGuardTime)).BeginInit();
			this._grEmergency.SuspendLayout();
			this._grHeartBeat.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this._numHeartbeatProducerTime)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.errorProvider1)).BeginInit();
			this.SuspendLayout();
			// 
			// _groupBoxDeviceInfo
			// 
			this._groupBoxDeviceInfo.Controls.Add(this._btSDOChannelProperties);
			this._groupBoxDeviceInfo.Controls.Add(this._cbResetSubIndex);
			this._groupBoxDeviceInfo.Controls.Add(this._ckbWriteDXF);
			this._groupBoxDeviceInfo.Controls.Add(this._ckbSyncProducer);
			this._groupBoxDeviceInfo.Controls.Add(this._ckbExpert);
			this._groupBoxDeviceInfo.Controls.Add(this._ckbCreateAllSDO);
			this._groupBoxDeviceInfo.Controls.Add(this._ckkNoInit);
			this._groupBoxDeviceInfo.Controls.Add(this._ckbOptionalDevice);
			this._groupBoxDeviceInfo.Controls.Add(this._cbAutoConfig);
			this._groupBoxDeviceInfo.Controls.Add(this._ckbResetNode);
			resources.ApplyResources(this._groupBoxDeviceInfo, "_groupBoxDeviceInfo");
			this._groupBoxDeviceInfo.Name = "_groupBoxDeviceInfo";
			this._groupBoxDeviceInfo.TabStop = false;
			// 
			// _btSDOChannelProperties
			// 
			resources.ApplyResources(this._btSDOChannelProperties, "_btSDOChannelProperties");
			this._btSDOChannelProperties.Name = "_btSDOChannelProperties";
			this._btSDOChannelProperties.UseVisualStyleBackColor = true;
			this._btSDOChannelProperties.Click += new System.EventHandler(this._btSDOChannelProperties_Click);
			// 
			// _cbResetSubIndex
			// 
			this._cbResetSubIndex.DropDownStyle = ComboBoxStyle.DropDownList;
			this._cbResetSubIndex.FormattingEnabled = true;
			resources.ApplyResources(this._cbResetSubIndex, "_cbResetSubIndex");
			this._cbResetSubIndex.Name = "_cbResetSubIndex";
			this._cbResetSubIndex.Sorted = true;
			this._cbResetSubIndex.SelectedIndexChanged += new System.EventHandler(this._cbResetIndex_SelectedIndexChanged);
			// 
			// _ckbWriteDXF
			// 
			resources.ApplyResources(this._ckbWriteDXF, "_ckbWriteDXF");
			this._ckbWriteDXF.Name = "_ckbWriteDXF";
			this._ckbWriteDXF.CheckedChanged += new System.EventHandler(this.SetProjectChange);
			// 
			// _ckbSyncProducer
			// 
			resources.ApplyResources(this._ckbSyncProducer, "_ckbSyncProducer");
			this._ckbSyncProducer.Name = "_ckbSyncProducer";
			this._ckbSyncProducer.CheckedChanged += new System.EventHandler(this._ckbSyncProducer_CheckedChanged);
			// 
			// _ckbExpert
			// 
			resources.ApplyResources(this._ckbExpert, "_ckbExpert");
			this._ckbExpert.Name = "_ckbExpert";
			this._ckbExpert.CheckedChanged += new System.EventHandler(this._ckbExpert_CheckedChanged);
			// 
			// _ckbCreateAllSDO
			// 
			resources.ApplyResources(this._ckbCreateAllSDO, "_ckbCreateAllSDO");
			this._ckbCreateAllSDO.Name = "_ckbCreateAllSDO";
			this._ckbCreateAllSDO.CheckedChanged += new System.EventHandler(this._ckbCreateAllSDO_CheckedChanged);
			// 
			// _ckkNoInit
			// 
			resources.ApplyResources(this._ckkNoInit, "_ckkNoInit");
			this._ckkNoInit.Name = "_ckkNoInit";
			this._ckkNoInit.CheckedChanged += new System.EventHandler(this.SetProjectChange);
			// 
			// _ckbOptionalDevice
			// 
			resources.ApplyResources(this._ckbOptionalDevice, "_ckbOptionalDevice");
			this._ckbOptionalDevice.Name = "_ckbOptionalDevice";
			this._ckbOptionalDevice.UseVisualStyleBackColor = true;
			this._ckbOptionalDevice.CheckedChanged += new System.EventHandler(this.SetProjectChange);
			// 
			// _cbAutoConfig
			// 
			resources.ApplyResources(this._cbAutoConfig, "_cbAutoConfig");
			this._cbAutoConfig.Name = "_cbAutoConfig";
			this._cbAutoConfig.CheckedChanged += new System.EventHandler(this._cbAutoConfig_CheckedChanged);
			// 
			// _ckbResetNode
			// 
			resources.ApplyResources(this._ckbResetNode, "_ckbResetNode");
			this._ckbResetNode.Name = "_ckbResetNode";
			this._ckbResetNode.CheckedChanged += new System.EventHandler(this._ckbResetNode_CheckedChanged);
			// 
			// _grCheckStartup
			// 
			this._grCheckStartup.Controls.Add(this._ckbRevisionNumber);
			this._grCheckStartup.Controls.Add(this._ckbProductNumber);
			this._grCheckStartup.Controls.Add(this._ckbVendor);
			resources.ApplyResources(this._grCheckStartup, "_grCheckStartup");
			this._grCheckStartup.Name = "_grCheckStartup";
			this._grCheckStartup.TabStop = false;
			// 
			// _ckbRevisionNumber
			// 
			resources.ApplyResources(this._ckbRevisionNumber, "_ckbRevisionNumber");
			this._ckbRevisionNumber.Name = "_ckbRevisionNumber";
			this._ckbRevisionNumber.UseVisualStyleBackColor = true;
			this._ckbRevisionNumber.CheckedChanged += new System.EventHandler(this._ckbRevisionNumber_CheckedChanged);
			// 
			// _ckbProductNumber
			// 
			resources.ApplyResources(this._ckbProductNumber, "_ckbProductNumber");
			this._ckbProductNumber.Name = "_ckbProductNumber";
			this._ckbProductNumber.UseVisualStyleBackColor = true;
			this._ckbProductNumber.CheckedChanged += new System.EventHandler(this._ckbProductNumber_CheckedChanged);
			// 
			// _ckbVendor
			// 
			resources.ApplyResources(this._ckbVendor, "_ckbVendor");
			this._ckbVendor.Name = "_ckbVendor";
			this._ckbVendor.UseVisualStyleBackColor = true;
			this._ckbVendor.CheckedChanged += new System.EventHandler(this._ckbVendor_CheckedChanged);
			// 
			// _grNodeGuard
			// 
			this._grNodeGuard.Controls.Add(this._numLifeTimeFactor);
			this._grNodeGuard.Controls.Add(this._numGuardTime);
			this._grNodeGuard.Controls.Add(this._ckbEnableNodeguard);
			this._grNodeGuard.Controls.Add(this.label3);
			this._grNodeGuard.Controls.Add(this.label2);
			resources.ApplyResources(this._grNodeGuard, "_grNodeGuard");
			this._grNodeGuard.Name = "_grNodeGuard";
			this._grNodeGuard.TabStop = false;
			// 
			// _numLifeTimeFactor
			// 
			resources.ApplyResources(this._numLifeTimeFactor, "_numLifeTimeFactor");
			this._numLifeTimeFactor.Name = "_numLifeTimeFactor";
			this._numLifeTimeFactor.ValueChanged += new System.EventHandler(this.SetProjectChange);
			// 
			// _numGuardTime
			// 
			resources.ApplyResources(this._numGuardTime, "_numGuardTime");
			this._numGuardTime.Name = "_numGuardTime";
			this._numGuardTime.ValueChanged += new System.EventHandler(this._numGuardTime_ValueChanged);
			// 
			// _ckbEnableNodeguard
			// 
			resources.ApplyResources(this._ckbEnableNodeguard, "_ckbEnableNodeguard");
			this._ckbEnableNodeguard.Name = "_ckbEnableNodeguard";
			this._ckbEnableNodeguard.CheckedChanged += new System.EventHandler(this._ckbEnableNodeguard_CheckedChanged);
			// 
			// label3
			// 
			resources.ApplyResources(this.label3, "label3");
			this.label3.Name = "label3";
			// 
			// label2
			// 
			resources.ApplyResources(this.label2, "label2");
			this.label2.Name = "label2";
			// 
			// _grEmergency
			// 
			this._grEmergency.Controls.Add(this._ckbEnableEmergency);
			this._grEmergency.Controls.Add(this.label5);
			this._grEmergency.Controls.Add(this._tbEmergency);
			resources.ApplyResources(this._grEmergency, "_grEmergency");
			this._grEmergency.Name = "_grEmergency";
			this._grEmergency.TabStop = false;
			// 
			// _ckbEnableEmergency
			// 
			resources.ApplyResources(this._ckbEnableEmergency, "_ckbEnableEmergency");
			this._ckbEnableEmergency.Name = "_ckbEnableEmergency";
			this._ckbEnableEmergency.CheckedChanged += new System.EventHandler(this._ckbEnableEmergency_CheckedChanged);
			// 
			// label5
			// 
			resources.ApplyResources(this.label5, "label5");
			this.label5.Name = "label5";
			// 
			// _tbEmergency
			// 
			resources.ApplyResources(this._tbEmergency, "_tbEmergency");
			this._tbEmergency.Name = "_tbEmergency";
			this._tbEmergency.TextChanged += new System.EventHandler(this.TextBoxes_TextChanged);
			// 
			// _grHeartBeat
			// 
			this._grHeartBeat.Controls.Add(this._btHeartbeatProperties);
			this._grHeartBeat.Controls.Add(this._numHeartbeatProducerTime);
			this._grHeartBeat.Controls.Add(this._ckbEnableHeartbeatGeneration);
			this._grHeartBeat.Controls.Add(this.label4);
			resources.ApplyResources(this._grHeartBeat, "_grHeartBeat");
			this._grHeartBeat.Name = "_grHeartBeat";
			this._grHeartBeat.TabStop = false;
			// 
			// _btHeartbeatProperties
			// 
			resources.ApplyResources(this._btHeartbeatProperties, "_btHeartbeatProperties");
			this._btHeartbeatProperties.Name = "_btHeartbeatProperties";
			this._btHeartbeatProperties.Click += new System.EventHandler(this._btHeartbeatProperties_Click);
			// 
			// _numHeartbeatProducerTime
			// 
			resources.ApplyResources(this._numHeartbeatProducerTime, "_numHeartbeatProducerTime");
			this._numHeartbeatProducerTime.Name = "_numHeartbeatProducerTime";
			this._numHeartbeatProducerTime.ValueChanged += new System.EventHandler(this._numHeartbeatProducerTime_ValueChanged);
			// 
			// _ckbEnableHeartbeatGeneration
			// 
			resources.ApplyResources(this._ckbEnableHeartbeatGeneration, "_ckbEnableHeartbeatGeneration");
			this._ckbEnableHeartbeatGeneration.Name = "_ckbEnableHeartbeatGeneration";
			this._ckbEnableHeartbeatGeneration.CheckedChanged += new System.EventHandler(this._ckbEnableHeartbeatGeneration_CheckedChanged);
			// 
			// label4
			// 
			resources.ApplyResources(this.label4, "label4");
			this.label4.Name = "label4";
			// 
			// errorProvider1
			// 
			this.errorProvider1.ContainerControl = this;
			// 
			// AdditionalDtmParameter
			// 
			this.AutoScaleMode = AutoScaleMode.Inherit;
			this.Controls.Add(this._grCheckStartup);
			this.Controls.Add(this._grNodeGuard);
			this.Controls.Add(this._grEmergency);
			this.Controls.Add(this._grHeartBeat);
			this.Controls.Add(this._groupBoxDeviceInfo);
			resources.ApplyResources(this, "$this");
			this.Name = "AdditionalDtmParameter";
			this._groupBoxDeviceInfo.ResumeLayout(false);
			this._grCheckStartup.ResumeLayout(false);
			this._grCheckStartup.PerformLayout();
			this._grNodeGuard.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this._numLifeTimeFactor)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this._numGuardTime)).EndInit();
			this._grEmergency.ResumeLayout(false);
			this._grEmergency.PerformLayout();
			this._grHeartBeat.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this._numHeartbeatProducerTime)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.errorProvider1)).EndInit();
			this.ResumeLayout(false);
		}
    }
}

/*
 * Edits the settings of one remote CANopen device connector in a WinForms page: node ID, general
 * options, node guarding, heartbeat producing and consuming, emergency, TIME, sync, SDO channels,
 * startup checks and PDO auto-configuration. Reload fills the controls from the connector's host
 * parameter set through LoadConfig while _bReloadActive is set, so handlers that go through
 * SetProjectChange do nothing during loading. After that, each control handler asks
 * SetProjectChange for the connector, writes its value straight into the parameter set and usually
 * runs _check.CheckData. Save(true) writes the node ID, the general options and the download
 * flags, and may trigger PDO auto-configuration. _bReload, raised by frame parameter changes,
 * makes IsHidden reload the page when it is shown again, and PLC and DTM online flags, tracked
 * through events hooked in the ConnectorEditorFrame setter, lock the node ID control.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.FdtIntegration;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.DeviceEditor;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.CANopenCommon;
using PELTELOR.ElreVia.CANopenCommon.Extensions;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.DeviceEditorCANbus.COBID;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.Controls.Controls;

namespace PELTELOR.ElreVia.DeviceEditorCANbus
{
    /// <summary>
    /// The page keeps no copy of the connector: every read and write fetches it from the hosting
    /// frame by ConnectorId. Its support flags, such as _bNodeguardingSupported, are only refreshed
    /// by LoadConfig.
    /// </summary>
    [AssociatedOnlineHelpTopicAttribute("core_canbus_configuration_editor.chm::/_can_edt_canopen_remote_device_general.htm")]
    [AssociatedOnlineHelpTopicAttribute("core_canbus_configuration_editor.chm::/canopen_remote_device.htm")]
    public class RemoteDeviceEditorPage : UserControl, IEditorPage, IEditorPageAppearance3, IVisibleEditor
    {

        public RemoteDeviceEditorPage()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Disposing the designer container also disposes the error provider and the tooltip,
        /// because InitializeComponent creates both with this.components as their owner.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Clearing the frame through the property setter unhooks ParameterChanged,
        /// OnlineStateChanged, AfterApplicationLogout and DtmStateChanged, so those sources stop
        /// calling into the page once its window handle is gone.
        /// </summary>
        protected override void OnHandleDestroyed(EventArgs e)
        {
            ConnectorEditorFrame = null;
            base.OnHandleDestroyed(e);
        }

        /// <summary>
        /// DTM events for other objects are ignored by comparing their GUID with the editor's
        /// object. The state string is compared against the names of DtmState.Online and
        /// DtmState.OnlineStarted. When it matches neither, _bDtmOnline is set; when it matches
        /// one, the flag is cleared and the PLC connection is queried again. Either way,
        /// UpdateControlStates then reapplies the node ID lock.
        /// </summary>
        void OnDtmStateChanged(object sender, FdtEventArgs e)
        {
            if (e.ObjectGuid == ConnectorEditorFrame.Editor.ObjectGuid)
            {
                string stDtmState = APEnvironment.FdtIntegrationOrNull.GetDtmStateString(e.ProjectHandle, e.ObjectGuid);
                if (stDtmState != DtmState.Online.ToString() && stDtmState != DtmState.OnlineStarted.ToString())
                {
                    _bDtmOnline = true;
                }
                else
                {
                    _bDtmOnline = false;
                    _bPlcOnline = IsPlcOnline();

                }
                UpdateControlStates();
            }
        }

        /// <summary>
        /// The node ID is locked while either the PLC flag or the DTM flag is set, and becomes
        /// editable again only when both are false.
        /// </summary>
        private void UpdateControlStates()
        {
            if (_bDtmOnline || _bPlcOnline)
                _numNodeId.Enabled = false;
            else
                _numNodeId.Enabled = true;

        }

        /// <summary>
        /// Shared handler for the frame's OnlineStateChanged and the online manager's
        /// AfterApplicationLogout. It re-reads the PLC connection state instead of relying on the
        /// event arguments, then refreshes the node ID lock.
        /// </summary>
        private void OnOnlineStateChanged(object sender, EventArgs e)
        {
            _bPlcOnline = IsPlcOnline();
            UpdateControlStates();
        }


        #region Editor Pages
        #region IEditorPage Members
        /// <summary>
        /// Setting the frame moves every event subscription from the old frame to the new one, and
        /// setting null removes them all.
        /// </summary>
        public IConnectorEditorFrame ConnectorEditorFrame
        {
            get { return _ParentFrame; }
            set
            {
                // Unsubscribing happens before _ParentFrame is replaced, because the DTM check
                // below reads ConnectorEditorFrame, which at this point still returns the old
                // frame and its object GUID. The block is skipped when the same non-null frame is
                // assigned again.
                if ((value == null) || !object.Equals(_ParentFrame, value))
                {
                    if (_ParentFrame != null)
                    {
                        _ParentFrame.ParameterChanged -= _ehParameterChanged;
                        _ParentFrame.OnlineStateChanged -= this.OnOnlineStateChanged;
                        APEnvironment.OnlineMgr.AfterApplicationLogout -= OnOnlineStateChanged;
                        IFdtIntegration4 fdtikernel = APEnvironment.FdtIntegrationOrNull;
                        // DtmStateChanged is only hooked for objects with DTM support, so the same
                        // IsObjectDtmEnabled test decides whether there is anything to unhook.
                        // When FdtIntegrationOrNull returns null, no DTM events are used at all.
                        if (fdtikernel != null && fdtikernel.IsObjectDtmEnabled(ConnectorEditorFrame.Editor.ProjectHandle, ConnectorEditorFrame.Editor.ObjectGuid))
                            fdtikernel.DtmStateChanged -= OnDtmStateChanged;
                    }
                }

                _ParentFrame = value;
                if (_ParentFrame != null)
                {
                    // AfterApplicationLogout belongs to the global online manager rather than the
                    // frame, so it is only removed in the branch above, when the frame changes or
                    // is cleared.
                    APEnvironment.OnlineMgr.AfterApplicationLogout += OnOnlineStateChanged;
                    _ParentFrame.ParameterChanged += _ehParameterChanged;
                    _ParentFrame.OnlineStateChanged += this.OnOnlineStateChanged;
                    IFdtIntegration4 fdtikernel = APEnvironment.FdtIntegrationOrNull;
                    if (fdtikernel != null && fdtikernel.IsObjectDtmEnabled(ConnectorEditorFrame.Editor.ProjectHandle, ConnectorEditorFrame.Editor.ObjectGuid))
                        fdtikernel.DtmStateChanged += OnDtmStateChanged;
                }
            }
        }


        public Version ConfigVersion
        {
            get
            {
                return CANConfigVersionManager.GetConfigVersion(CANHelper.GetCanOpenManagerDevice(ConnectorEditorFrame.GetAssociatedDeviceObject(false)));
            }
        }


        /// <summary>
        /// Selects which connector of the frame this page edits; LoadConfig and SetProjectChange
        /// pass it to GetConnector.
        /// </summary>
        public int ConnectorId { get; set; }
        /// <summary>
        /// Supplies the EDS helper, the object dictionary and the ExpertPDOSettings flag used by
        /// LoadConfig, Save and the expert handling. LoadConfig dereferences it without a null
        /// check.
        /// </summary>
        public CANopenRemoteDeviceConnectorEditor Editor { get; set; }

        /// <summary>
        /// A parameter change reported by the frame only marks the page stale. The reload itself
        /// happens when IsHidden turns false, and Save(true) re-reads the node ID when the flag is
        /// set.
        /// </summary>
        void _ehParameterChanged(object sender, ParameterChangedEventArgs e)
        {
            _bReload = true;
        }

        /// <summary>
        /// Display all values of the slave in the GUI
        /// </summary>
        public void Reload()
        {
            // set values of GUI-controls
            _numNodeId.Minimum = 1;
            // Ranges are set before LoadConfig assigns values, because NumericUpDown throws when a
            // value lies outside Minimum..Maximum. LoadConfig catches that for the node ID and
            // falls back to 1, so a stored node ID of 200 shows as 1 with an error message.
            _numNodeId.Maximum = 127;
            _numNodeId.Increment = 1;
            _numGuardTime.Minimum = 0;
            _numGuardTime.Maximum = ushort.MaxValue;
            _numGuardTime.Increment = 10;
            // The life time factor may only be 0 while node guarding is unchecked. This reads the
            // checkbox state left from before the reload, and _ckbEnableNodeguard_CheckedChanged
            // adjusts the minimum again whenever LoadConfig changes the checkbox.
            _numLifeTimeFactor.Minimum = _ckbEnableNodeguard.Checked == true ? 1 : 0;
            _numLifeTimeFactor.Maximum = byte.MaxValue;
            _numLifeTimeFactor.Increment = 1;
            _numHeartbeatProducerTime.Minimum = 0;
            _numHeartbeatProducerTime.Maximum = ushort.MaxValue;
            _numHeartbeatProducerTime.Increment = 10;
            // While _bReloadActive is true, SetProjectChange returns null, so ValueChanged and
            // CheckedChanged events raised by LoadConfig neither mark the page changed nor write
            // values back to the connector.
            _bReloadActive = true;
            // load all values from device object to dialog controls
            LoadConfig();
            ShowExpertSettings();
            IFdtIntegration4 fdtikernel = APEnvironment.FdtIntegrationOrNull;
            // A connected PLC takes precedence; the DTM state is only consulted when the PLC is
            // offline and the object is DTM-enabled. Both branches can only set a flag, never
            // clear one, so the node ID lock is lifted only through the event handlers.
            if (IsPlcOnline())
            {
                _bPlcOnline = true;
                UpdateControlStates();
            }
            else if (fdtikernel != null && fdtikernel.IsObjectDtmEnabled(ConnectorEditorFrame.Editor.ProjectHandle, ConnectorEditorFrame.Editor.ObjectGuid))
            {
                string stDtmState = fdtikernel.GetDtmStateString(ConnectorEditorFrame.Editor.ProjectHandle, ConnectorEditorFrame.Editor.ObjectGuid);
                if (stDtmState != DtmState.Online.ToString() && stDtmState != DtmState.OnlineStarted.ToString())
                {
                    _bDtmOnline = true;
                    UpdateControlStates();
                }
            }
            _bReloadActive = false;
        }

        /// <summary>
        /// Finds the topmost object above the edited device, caches its GUID in _guidPlc for later
        /// calls, and returns IsConnected of the matching online device, also storing it in
        /// _bPlcOnline. It returns false when the root or its online device is not found, and also
        /// when any call throws, because the empty catch swallows every exception.
        /// </summary>
        bool IsPlcOnline()
        {
            try
            {
                if(_guidPlc == Guid.Empty)
                {
                    IMetaObjectStub metaStub = APEnvironment.ObjectMgr.GetMetaObjectStub(ConnectorEditorFrame.Editor.ProjectHandle, ConnectorEditorFrame.Editor.ObjectGuid);
                    if (metaStub != null)
                    {
                        // The walk goes from the device to its parent, then to that parent's
                        // parent, stopping at the first stub whose ParentObjectGuid is Guid.Empty.
                        // A stub that cannot be found ends the walk with null, and nothing is
                        // cached.
                        while (metaStub != null && metaStub.ParentObjectGuid != Guid.Empty)
                        {
                            metaStub = APEnvironment.ObjectMgr.GetMetaObjectStub(ConnectorEditorFrame.Editor.ProjectHandle, metaStub.ParentObjectGuid);
                        }
                        if (metaStub != null)
                        {
                            _guidPlc = metaStub.ObjectGuid;
                        }
                    }
                }

                if (_guidPlc != Guid.Empty)
                {
                    PELTELOR.ElreVia.Core.Online.IOnlineDevice Plc = APEnvironment.OnlineMgr.GetOnlineDevice(_guidPlc);
                    if (Plc != null)
                    {
                        _bPlcOnline = Plc.IsConnected;
                        return _bPlcOnline;
                    }
                }
            }
            catch { }
            return false;
        }

        /// <summary>
        /// Load all values from device object to dialog controls
        /// </summary>
        private void LoadConfig()
        {
            // The connector is requested with false as the second argument, unlike
            // SetProjectChange. Without a frame or a connector, all controls keep their current
            // values.
            IConnector con = ConnectorEditorFrame?.GetConnector(ConnectorId, false);
            if(con == null)
            {
                return;
            }

            // One converter parses all IEC literals below. GetInteger returns the value as an
            // object, which is then converted to the width each control needs.
            IConverterFromIEC conv = APEnvironment.LanguageModelMgr.GetConverterFromIEC();
            TypeClass tc;
            object objValue;
            string st;
            IParameter param;

            #region Node ID
            // An empty stored value leaves the control unchanged. A value that fails to parse, or
            // lies outside 1..127, falls back to 1 and reports ErrorReadingParams.
            if (con.HostParameterSet.Contains(CANConstants.CAN_DEVICE_NODEID))
            {
                st = con.HostParameterSet.GetParameter(CANConstants.CAN_DEVICE_NODEID).Value;

                if (!string.IsNullOrEmpty(st))
                {
                    try
                    {
                        conv.GetInteger(st, out objValue, out tc);
                        _numNodeId.Value = (decimal)Convert.ToUInt32(objValue);
                    }
                    catch
                    {
                        _numNodeId.Value = 1;
                        APEnvironment.Engine.MessageService.Error(Strings.ErrorReadingParams);
                    }
                }
            }
            #endregion

            #region Supported Functions
            // Each supported-function flag is compared case-insensitively with Boolean.TrueString,
            // so "TRUE" and "true" both count. An empty sub-element leaves both the flag and the
            // control state as they were. These flags feed the enable logic further down and in
            // UpdateHeartbeatNodeguarding.
            if (con.HostParameterSet.Contains(CANConstants.CAN_DEVICE_SUPPORTEDFUNCTIONS))
            {
                param = con.HostParameterSet.GetParameter(CANConstants.CAN_DEVICE_SUPPORTEDFUNCTIONS);
                if (param != null)
                {
                    // Nodeguarding     
                    st = param.SubElements[CANConstants.CAN_SUPPORTED_NODEGUARDING_SUPPORTED].Value;
                    if (!string.IsNullOrEmpty(st))
                    {
                        _bNodeguardingSupported = st.ToUpperInvariant() == Boolean.TrueString.ToUpperInvariant();
                        _pnlNodeguarding.Enabled = _bNodeguardingSupported;
                    }

                    // Emergency
                    st = param.SubElements[CANConstants.CAN_SUPPORTED_EMCY_SUPPORTED].Value;
                    if (!string.IsNullOrEmpty(st))
                    {
                        // With EMCY unsupported, both the enable checkbox and the COB-ID text box
                        // are disabled. The later check of _ckbEnableEmergency.Checked can only
                        // re-enable the text box when support is present.
                        _bEmcySupported = st.ToUpperInvariant() == Boolean.TrueString.ToUpperInvariant();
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
                    // Heartbeat producing   
                    st = param.SubElements[CANConstants.CAN_SUPPORTED_HEARTBEATPRODUCING_SUPPORTED].Value;
                    if (!string.IsNullOrEmpty(st))
                    {
                        _bHeartBeatProducingSupported = st.ToUpperInvariant() == Boolean.TrueString.ToUpperInvariant();
                        _pnlHeartbeat.Enabled = _bHeartBeatProducingSupported;
                    }
                    // Heartbeat consuming
                    st = param.SubElements[CANConstants.CAN_SUPPORTED_HEARTBEATCONSUMING_SUPPORTED].Value; 
                    if (!string.IsNullOrEmpty(st))
                    {
                        // Only the consumer dialog button depends on this flag here.
                        // UpdateHeartbeatNodeguarding later uses it to show 0 of 0 when consuming
                        // is unsupported.
                        _bHeartBeatConsumingSupported = st.ToUpperInvariant() == Boolean.TrueString.ToUpperInvariant();
                        if (_bHeartBeatConsumingSupported)
                        {
                            _btHeartbeatProperties.Enabled = true;
                        }
                        else
                        {
                            _btHeartbeatProperties.Enabled = false;
                        }
                    }

                    // Multiple SDO channels 
                    _btSDOChannelProperties.Enabled = false;
                    if (param.SubElements.Contains(CANConstants.CAN_SUPPORTED_MULTIPLESDOCHANNELS))
                    {
                        st = param.SubElements[CANConstants.CAN_SUPPORTED_MULTIPLESDOCHANNELS].Value;
                        if (!string.IsNullOrEmpty(st))
                            _bMultipleSDOChannelsSupported = st.ToUpperInvariant() == Boolean.TrueString.ToUpperInvariant();
                    }

                    _btSDOChannelProperties.Enabled = true;
                    // Runs after the node ID section, because channel 1 of the SDO list takes its
                    // node ID from _numNodeId.
                    LoadSDOChannelConfig(con, conv);

                    //TIME
                    if (param.SubElements.Contains(CANConstants.CAN_SUPPORTED_TIMESTAMP_SUPPORTED))
                    {
                        st = param.SubElements[CANConstants.CAN_SUPPORTED_TIMESTAMP_SUPPORTED].Value;
                        if (!string.IsNullOrWhiteSpace(st))
                        {
                            // Unlike the other flags, which are checked with IsNullOrEmpty, the
                            // TIME flag is tested with IsNullOrWhiteSpace, so whitespace-only text
                            // also leaves both TIME checkboxes unchanged.
                            _bTIMESupported = st.ToUpperInvariant() == Boolean.TrueString.ToUpperInvariant();
                            _ckbTIMEProducing.Enabled = _bTIMESupported;
                            _ckbTIMEConsuming.Enabled = _bTIMESupported;
                        }
                    }
                }
            }
            #endregion

            #region General Options
            // A reading error anywhere in this block stops the remaining general-option flags from
            // loading and reports a single error.
            if (con.HostParameterSet.Contains(CANConstants.CAN_DEVICE_GENERALOPTIONS))
            {
                param = con.HostParameterSet.GetParameter(CANConstants.CAN_DEVICE_GENERALOPTIONS);
                if (param != null)
                {
                    try
                    {
                        // Option
                        st = param.SubElements[CANConstants.CAN_GENERALOPTIONS_FLAG_OPTIONAL].Value;
                        if (!string.IsNullOrEmpty(st))
                        {
                            _ckbOptionalDevice.Checked = st.ToUpperInvariant() == Boolean.TrueString.ToUpperInvariant();
                        }

                        // No Init
                        st = param.SubElements[CANConstants.CAN_GENERALOPTIONS_FLAG_NOTINITIALIZE].Value;
                        if (!string.IsNullOrEmpty(st))
                        {
                            _ckkNoInit.Checked = st.ToUpperInvariant() == Boolean.TrueString.ToUpperInvariant();
                        }

                        // reset node
                        st = param.SubElements[CANConstants.CAN_GENERALOPTIONS_FLAG_RESETNODE].Value;
                        if (!string.IsNullOrEmpty(st))
                        {
                            _ckbResetNode.Checked = st.ToUpperInvariant() == Boolean.TrueString.ToUpperInvariant();
                            _cbResetSubIndex.Enabled = _ckbResetNode.Checked;
                        }

                        // The reset-node checkbox is enabled according to the sub-element's
                        // default value, not its current value. The object dictionary section
                        // further down sets Enabled again when a dictionary is present.
                        st = param.SubElements[CANConstants.CAN_GENERALOPTIONS_FLAG_RESETNODE].DefaultValue;
                        if (!string.IsNullOrEmpty(st))
                        {
                            _ckbResetNode.Enabled = st.ToUpperInvariant() == Boolean.TrueString.ToUpperInvariant();
                        }
                    }
                    catch
                    {
                        APEnvironment.Engine.MessageService.Error(Strings.ErrorReadingParams);
                    }
                }
            }
            #endregion

            #region TIME
            // ConnectToControl binds each sub-element to its control before the values are
            // assigned. Producing and consuming exclude each other: each checkbox is disabled
            // while the other one is checked.
            if (con.HostParameterSet.Contains(CANConstants.CAN_DEVICE_TIMESTAMP))
            {
                param = con.HostParameterSet.GetParameter(CANConstants.CAN_DEVICE_TIMESTAMP);
                if (param != null)
                {
                    try
                    {
                        IDataElement element = param.SubElements[CANConstants.CAN_TIMESTAMP_TIME_PRODUCING_ENABLE];
                        element.ConnectToControl(_ckbTIMEProducing);
                        element = param.SubElements[CANConstants.CAN_TIMESTAMP_TIME_CONSUMING_ENABLE];
                        element.ConnectToControl(_ckbTIMEConsuming);
                        element = param.SubElements[CANConstants.CAN_TIMESTAMP_TIME_PRODUCING_COBID];
                        element.ConnectToControl(_numTIMECOBID);
                        st = param.SubElements[CANConstants.CAN_TIMESTAMP_TIME_PRODUCING_ENABLE].Value;
                        _ckbTIMEProducing.Checked = conv.GetBoolean(st);
                        _ckbTIMEConsuming.Tag = param.SubElements[CANConstants.CAN_TIMESTAMP_TIME_PRODUCING_ENABLE];
                        _ckbTIMEConsuming.Enabled = !_ckbTIMEProducing.Checked;
                        st = param.SubElements[CANConstants.CAN_TIMESTAMP_TIME_CONSUMING_ENABLE].Value;
                        _ckbTIMEConsuming.Checked = conv.GetBoolean(st);
                        _ckbTIMEProducing.Enabled = !_ckbTIMEConsuming.Checked;
                        st = param.SubElements[CANConstants.CAN_TIMESTAMP_TIME_PRODUCING_COBID].Value;
                        if(!string.IsNullOrWhiteSpace(st))
                        {
                            conv.GetInteger(st, out objValue, out tc);
                            // Only the low 29 bits of the stored COB-ID are kept, so 0x80000100
                            // becomes 0x100. Because the control's Maximum is 2047, a larger
                            // result throws and ends in the ErrorReadingParams message.
                            _numTIMECOBID.Value = (decimal)(0x1FFFFFFFu & Convert.ToUInt32(objValue));

                        }
                    }
                    catch
                    {
                        APEnvironment.Engine.MessageService.Error(Strings.ErrorReadingParams);
                    }
                }
            }

            #endregion

            // Node guarding and/or Heartbeat are NOT supported !
            bool bEmptyParameters = true;
            // bEmptyParameters stays true unless a positive life time factor is read. A stored
            // factor of 0 therefore leaves node guarding unchecked, even with a non-zero guard
            // time.
            if (con.HostParameterSet.Contains(CANConstants.CAN_DEVICE_NODEGUARDING))
            {
                param = con.HostParameterSet.GetParameter(CANConstants.CAN_DEVICE_NODEGUARDING);
                if (param != null)
                {
                    try
                    {
                        param.SubElements[CANConstants.CAN_NODEGUARDING_GUARDTIME].ConnectToControl(_numGuardTime);
                        st = param.SubElements[CANConstants.CAN_NODEGUARDING_GUARDTIME].Value;
                        if (!string.IsNullOrEmpty(st))
                        {
                            conv.GetInteger(st, out objValue, out tc);
                            // The guard time is limited only by the control Maximum of 65535 set
                            // in Reload; a larger stored value throws and is reported by the catch
                            // below.
                            _numGuardTime.Value = (decimal)Convert.ToUInt32(objValue);
                        }
                        param.SubElements[CANConstants.CAN_NODEGUARDING_LIFETIMEFACTOR].ConnectToControl(_numLifeTimeFactor);
                        st = param.SubElements[CANConstants.CAN_NODEGUARDING_LIFETIMEFACTOR].Value;
                        if (!string.IsNullOrEmpty(st))
                        {
                            conv.GetInteger(st, out objValue, out tc);
                            ushort val = Convert.ToUInt16(objValue);
                            if (val > 0)
                            {
                                _numLifeTimeFactor.Value = (decimal)val;
                                bEmptyParameters = false;
                            }
                        }
                        // The panel is bound to both sub-elements last, so an exception while
                        // reading either value skips that binding.
                        new List<IDataElement>() { param.SubElements[CANConstants.CAN_NODEGUARDING_GUARDTIME], param.SubElements[CANConstants.CAN_NODEGUARDING_LIFETIMEFACTOR] }.ConnectToControl(_pnlNodeguarding);
                    }
                    catch
                    {
                        APEnvironment.Engine.MessageService.Error(Strings.ErrorReadingParams);
                    }
                }
            }
            // Example: guard time 100 and factor 3 read from the connector, with node guarding
            // supported, check the box. Assigning Checked runs _ckbEnableNodeguard_CheckedChanged
            // even during a reload. When the box turns unchecked, that handler zeroes the writable
            // values; when it turns checked, it fills zero values with defaults.
            _ckbEnableNodeguard.Checked = _numLifeTimeFactor.Value > 0 && _numGuardTime.Value > 0 && _bNodeguardingSupported && !bEmptyParameters;

            // EMERGENCY
            if (con.HostParameterSet.Contains(CANConstants.CAN_DEVICE_EMERGENCY))
            {
                param = con.HostParameterSet.GetParameter(CANConstants.CAN_DEVICE_EMERGENCY);
                if (param != null)
                {
                    try
                    {
                        st = param.SubElements[CANConstants.CAN_EMERGENCY_ENABLE].Value;
                        if (!string.IsNullOrEmpty(st))
                        {
                            _ckbEnableEmergency.Checked = st.ToUpperInvariant() == Boolean.TrueString.ToUpperInvariant();
                        }
                    }
                    catch
                    {
                        APEnvironment.Engine.MessageService.Error(Strings.ErrorReadingParams);
                    }
                }
            }

            // The text box follows the enable checkbox only when EMCY is supported; otherwise it
            // stays disabled whatever the checkbox shows.
            if (_ckbEnableEmergency.Checked && _bEmcySupported)
                _tbEmergency.Enabled = true;
            else
                _tbEmergency.Enabled = false;
            if (con.HostParameterSet.Contains(CANConstants.CAN_DEVICE_GENERICEMCYCOBID))
            {
                param = con.HostParameterSet.GetParameter(CANConstants.CAN_DEVICE_GENERICEMCYCOBID);
                param.ConnectToControl(_tbEmergency);
                param.ConnectToControl(_ckbEnableEmergency);

                st = param.Value;
                if (!string.IsNullOrEmpty(st))
                {
                    // Normalizes the stored formula for display: quotes are removed, the text is
                    // upper-cased and a C-style 0X prefix becomes the IEC 16# prefix, so '0x80'
                    // becomes 16#80. Setting Text raises Emergency_TextChanged, which skips
                    // validation while reloading.
                    st = st.Replace("'", "");
                    st = st.ToUpperInvariant();
                    if (st.Contains("0X"))
                        st = st.Replace("0X", "16#");
                    _tbEmergency.Text = st;
                }
            }

            // Heartbeat
            if (con.HostParameterSet.Contains(CANConstants.CAN_DEVICE_HEARTBEATPRODUCERTIME))
            {
                param = con.HostParameterSet.GetParameter(CANConstants.CAN_DEVICE_HEARTBEATPRODUCERTIME);
                param.ConnectToControl(_numHeartbeatProducerTime);
                param.ConnectToControl(_pnlHeartbeat);
                st = param.Value;
                if (!string.IsNullOrEmpty(st))
                {
                    try
                    {
                        conv.GetInteger(st, out objValue, out tc);
                        _numHeartbeatProducerTime.Value = (decimal)Convert.ToUInt32(objValue);
                    }
                    catch
                    {
                        _numHeartbeatProducerTime.Value = 0;
                        APEnvironment.Engine.MessageService.Error(Strings.ErrorReadingParams);
                    }
                }
            }
            // Heartbeat generation counts as enabled when a non-zero producer time was read and
            // producing is supported. The CheckedChanged handler this fires leaves a non-zero time
            // untouched.
            _ckbEnableHeartbeatGeneration.Checked = _numHeartbeatProducerTime.Value != 0 && _bHeartBeatProducingSupported;

            // Consumer entries live at parameter IDs 16 apart, starting at
            // CAN_DEVICE_HEARTBEATCONSUMER1: i = 0, 1, 2 reads base + 0, + 16, + 32. The loop
            // stops at the first ID the set lacks. An entry counts as enabled when its heartbeat
            // time is non-zero, and as read-only when its parameter is not writable.
            _heartbeatConsumer.Clear();
            for (int i = 0; con.HostParameterSet.Contains(CANConstants.CAN_DEVICE_HEARTBEATCONSUMER1 + i * 16); ++i)
            {
                param = con.HostParameterSet.GetParameter(CANConstants.CAN_DEVICE_HEARTBEATCONSUMER1 + i * 16);
                if (param != null)
                {
                    try
                    {
                        HeartbeatProperties props = new HeartbeatProperties();
                        st = param.SubElements[CANConstants.CAN_HEARTBEAT_CONSUMING_NODE_ID].Value;
                        if (!string.IsNullOrEmpty(st))
                        {
                            conv.GetInteger(st, out objValue, out tc);
                            props.usNodeID = Convert.ToUInt16(objValue);
                        }
                        st = param.SubElements[CANConstants.CAN_HEARTBEAT_CONSUMING_HEARTBEATTIME].Value;
                        if (!string.IsNullOrEmpty(st))
                        {
                            conv.GetInteger(st, out objValue, out tc);
                            props.usHeartbeatTime = Convert.ToUInt16(objValue);
                        }
                        if (props.usHeartbeatTime != 0)
                        {
                            props.bEnabled = true;
                        }
                        props.bReadOnly = !param.IsWritable();
                        _heartbeatConsumer.Add(props);
                    }
                    catch
                    {
                        APEnvironment.Engine.MessageService.Error(Strings.ErrorReadingParams);
                    }
                }
            }

            // The auto-config checkbox is shown only for EDS files with modules. Without a stored
            // flag it defaults to checked, which Save then treats as a new request to create PDO
            // mappings.
            if (Editor.EDSHelper != null && Editor.EDSHelper.HasModules())
            {
                _cbAutoConfig.Visible = true;
                _cbAutoConfig.Enabled = true;
                if (con.HostParameterSet.Contains(CANConstants.CAN_PDO_AUTOCONFIG))
                {
                    st = con.HostParameterSet.GetParameter(CANConstants.CAN_PDO_AUTOCONFIG).Value;
                    if (!string.IsNullOrEmpty(st))
                    {
                        _cbAutoConfig.Checked = conv.GetBoolean(st);
                    }
                }
                else
                {
                    _cbAutoConfig.Checked = true;
                }
            }
            else
            {
                _cbAutoConfig.Visible = false;
            }


            if (Editor.OD != null)
            {
                // The sync-producer checkbox is offered only when the object dictionary has
                // entries 0x1005 and 0x1006 at subindex 0. Its state is bit 30 (mask 0x40000000)
                // of the sync COB-ID, and an unreadable COB-ID counts as 0, so the box is
                // unchecked. Without a dictionary, the checkbox is left as it was.
                if (Editor.OD.GetObject(0x1005, 0) != null && Editor.OD.GetObject(0x1006, 0) != null)
                {
                    IParameter paraSync = con.HostParameterSet.GetParameter(CANConstants.CAN_DEVICE_SYNC);
                    if (paraSync != null)
                    {
                        paraSync.ConnectToControl(_ckbSyncProducer);
                        _ckbSyncProducer.Enabled = true;
                        uint uiSyncCobId = 0;
                        try
                        {
                            conv.GetInteger(paraSync.SubElements[CANConstants.CAN_SYNC_SYNCCOBID].Value, out objValue, out tc);
                            uiSyncCobId = Convert.ToUInt32(objValue);
                        }
                        catch
                        {
                        }
                        _ckbSyncProducer.Checked = (uiSyncCobId & 0x40000000u) != 0;
                    }
                }
                else
                {
                    _ckbSyncProducer.Enabled = false;
                }
            }

            UpdateStartupChecks(con);

            // The reset subindex list is rebuilt from dictionary entries 0x1011, subindex 1..254.
            // Items are zero-padded, as in prefix + "001", because the combo box is Sorted. With
            // three digits, alphabetical order equals numeric order, so each new item lands at the
            // end and the index returned by Add stays valid for selection.
            if (Editor.OD != null)
            {
                _cbResetSubIndex.Items.Clear();
                int iResetValue = -1;
                bool bFoundInitialValue = false;
                // int.TryParse leaves 0 when the stored value does not parse, and 0 matches no
                // subindex, so the first item is selected instead.
                if (con.HostParameterSet.Contains(CANConstants.CAN_DEVICE_RESETNODE_SUBINDEX))
                    int.TryParse(con.HostParameterSet.GetParameter(CANConstants.CAN_DEVICE_RESETNODE_SUBINDEX).Value, out iResetValue);
                for (int i = 1; i < 255; i++)
                {
                    if (Editor.OD.GetObject(0x1011, (byte)i) != null)
                    {
                        _bResetAvailable = true;
                        int iAddIndex = _cbResetSubIndex.Items.Add(Strings.CheckboxResetSubIndex + i.ToString("000"));
                        if (iResetValue == i)
                        {
                            _cbResetSubIndex.SelectedIndex = iAddIndex;
                            bFoundInitialValue = true;
                        }
                    }
                }
                // Both reset controls are enabled only when the dictionary has at least one such
                // subindex. This overrides the Enabled state set from the general options above.
                if (!bFoundInitialValue && _bResetAvailable)
                    _cbResetSubIndex.SelectedIndex = 0;
                _ckbResetNode.Enabled = _bResetAvailable;
                _cbResetSubIndex.Enabled = _bResetAvailable;
            }

            // Both update methods run after every flag and checkbox above is final, because they
            // derive panel enabling and button captions from them.
            UpdateHeartbeatNodeguarding();
            UpdateSDOChannel();

            // Boolean.TryParse accepts "True" or "False" in any case; any other text yields false,
            // which also turns expert mode off in the editor.
            if (con.HostParameterSet.Contains(CANConstants.CAN_DEVICE_EXPERTSETTINGS))
            {
                st = con.HostParameterSet.GetParameter(CANConstants.CAN_DEVICE_EXPERTSETTINGS).Value;
                if (!string.IsNullOrEmpty(st))
                {
                    bool bValue;
                    Boolean.TryParse(st, out bValue);
                    _ckbExpert.Checked = bValue;
                    Editor.ExpertPDOSettings = bValue;
                }
            }
        }

        /// <summary>
        /// Each startup-check checkbox mirrors its parameter's Download flag and is disabled when
        /// the connector lacks that parameter. Checked is set before ConnectToControl; the
        /// resulting CheckedChanged calls SetProjectChange, which returns null while reloading.
        /// </summary>
        private void UpdateStartupChecks(IConnector con)
        {
            //VendorId
            if (con.HostParameterSet.Contains(PARAMID_VENDORID))
            {
                IParameter param = con.HostParameterSet.GetParameter(PARAMID_VENDORID);
                _ckbVendor.Checked = param.Download;
                param.ConnectToControl(_ckbVendor);
            }
            else
                _ckbVendor.Enabled = false;

            //Product number
            if (con.HostParameterSet.Contains(PARAMID_PRODUCTCODE))
            {
                IParameter param = con.HostParameterSet.GetParameter(PARAMID_PRODUCTCODE);
                _ckbProductNumber.Checked = param.Download;
                param.ConnectToControl(_ckbProductNumber);
            }
            else
                _ckbProductNumber.Enabled = false;

            //Revision number          
            if (con.HostParameterSet.Contains(PARAMID_REVISIONNUMBER))
            {
                IParameter param = con.HostParameterSet.GetParameter(PARAMID_REVISIONNUMBER);
                _ckbRevisionNumber.Checked = param.Download;
                param.ConnectToControl(_ckbRevisionNumber);
            }
            else
                _ckbRevisionNumber.Enabled = false;
        }

        /// <summary>
        /// Rebuilds _lChannelPropertiesList. Entry 0 is always channel 1, carrying the device's own
        /// node ID, enabled and read-only. Further entries come from the EDS file's SDO server
        /// access-rights list, whose index i maps to channel i + 1 and to byte i - 1 of the stored
        /// config array. Access rights 0 and 5 leave a channel out of the list.
        /// </summary>
        void LoadSDOChannelConfig(IConnector con, IConverterFromIEC conv)
        {
            _lChannelPropertiesList = new List<SDOChannelProperties>();

            object objValue;
            SDOChannelProperties SDOChannelProp = new SDOChannelProperties();
            SDOChannelProp.bEnabled = true;
            SDOChannelProp.bReadOnly = true;
            SDOChannelProp.byChannel = (byte)1;
            SDOChannelProp.usNodeID = (UInt16)_numNodeId.Value;
            _lChannelPropertiesList.Add(SDOChannelProp);
            _bSDOChannelPropertiesInvalid = false;

            if (Editor.EDSHelper != null && Editor.EDSHelper.EDSFile != null && Editor.EDSHelper.EDSFile is PELTELOR.ElreVia.CanEdsFile.ICanEdsFile3)
            {
                var EdsFile = Editor.EDSHelper.EDSFile as PELTELOR.ElreVia.CanEdsFile.ICanEdsFile3;
                int iSDOChannelsConfigured = 0;
                bool bLengthConfigured = false;

                var lSupportedChannels = EdsFile.GetSDOServerChannelAccessRights();
                byte[] byChannelConfigs = null;

                // A stored table is used only when both the length parameter and the array
                // parameter exist; the length tells ConvertStringToArray how many bytes to expect.
                if (con.HostParameterSet.Contains(CANConstants.CAN_SDOCHANNEL_CONFIGLENGTH) && con.HostParameterSet.Contains(CANConstants.CAN_SDOCHANNEL_CONFIG))
                {
                    IParameter param = con.HostParameterSet.GetParameter(CANConstants.CAN_SDOCHANNEL_CONFIGLENGTH);
                    if (param != null)
                    {
                        TypeClass tc;
                        conv.GetInteger(param.Value, out objValue, out tc);
                        iSDOChannelsConfigured = Convert.ToInt32(objValue);
                        bLengthConfigured = true;
                    }

                    if (bLengthConfigured)
                    {
                        param = con.HostParameterSet.GetParameter(CANConstants.CAN_SDOCHANNEL_CONFIG);
                        if (param != null)
                        {
                            byChannelConfigs = ConvertHelper.ConvertStringToArray(param.Value, iSDOChannelsConfigured) as byte[];
                        }
                    }
                }

                // Example: rights [r0, 3, 0, 3] with stored bytes [5, 0, 7] give channel 2 with
                // node 5 and channel 4 with node 7, both enabled; channel 3 is skipped, and its
                // byte 0 is accepted. A non-zero byte for a skipped channel, or a table with at
                // least as many bytes as the rights list has entries, sets
                // _bSDOChannelPropertiesInvalid. That flag makes the next confirmation of the
                // dialog rewrite the table.
                if (bLengthConfigured && byChannelConfigs != null)
                {
                    // Build list with existing channels
                    for (int i = 1; i < lSupportedChannels.Count; ++i)
                    {
                        if (lSupportedChannels[i] == 0 || lSupportedChannels[i] == 5)
                        {
                            if (i <= byChannelConfigs.Length && byChannelConfigs[i - 1] != 0)
                            {
                                _bSDOChannelPropertiesInvalid = true;
                            }
                        }
                        else
                        {
                            SDOChannelProp = new SDOChannelProperties();
                            SDOChannelProp.byChannel = (byte)(i + 1);
                            SDOChannelProp.bReadOnly = false;
                            if (i <= byChannelConfigs.Length)
                                SDOChannelProp.usNodeID = byChannelConfigs[i - 1];
                            else
                                SDOChannelProp.usNodeID = 0;

                            SDOChannelProp.bEnabled = (SDOChannelProp.usNodeID != 0);
                            _lChannelPropertiesList.Add(SDOChannelProp);
                        }
                    }

                    if (lSupportedChannels.Count <= byChannelConfigs.Length)
                        _bSDOChannelPropertiesInvalid = true;
                }
                else
                {
                    // Build list with existing channels
                    for (int i = 1; i < lSupportedChannels.Count; ++i)
                    {
                        if (lSupportedChannels[i] == 0 || lSupportedChannels[i] == 5)
                            continue;
                        SDOChannelProp = new SDOChannelProperties();
                        SDOChannelProp.byChannel = (byte)(i + 1);
                        SDOChannelProp.bReadOnly = false;
                        SDOChannelProp.usNodeID = 0;
                        SDOChannelProp.bEnabled = false;
                        _lChannelPropertiesList.Add(SDOChannelProp);
                    }
                }
            }
        }


        /// <summary>
        /// Central gate for writes from control handlers. It returns null while Reload is running;
        /// otherwise it requests the connector with true as the second argument and sets _bChanged,
        /// so that Save(true) writes. When the frame cannot provide the connector, the editor is
        /// reloaded and null is returned, and callers then skip their write.
        /// </summary>
        IConnector SetProjectChange()
        {
            if (_bReloadActive)
                return null;
            IConnector con = ConnectorEditorFrame?.GetConnector(ConnectorId, true);
            if (con == null)
            {
                ConnectorEditorFrame?.Editor.Reload();
                return null;
            }
            _bChanged = true;
            return con;
        }

        /// <summary>
        /// Save(false) does nothing. With bCommit, a pending reload and no local edits, the node ID
        /// stored on the device is read first and pushed into the control, which counts as a
        /// change. Writing happens only if something changed, and _bChanged and _bNodeIDChanged are
        /// cleared in finally even when writing fails.
        /// </summary>
        public void Save(bool bCommit)
        {
            if(bCommit && _bReload && !_bChanged)
            {
                uint value = 0;
                IDeviceObject devObj = ConnectorEditorFrame?.GetAssociatedDeviceObject(false);
                if (devObj != null)
                {
                    value = CANConfigurationManager.Instance.ReadNodeID(devObj);
                }
                // Assigning the value raises _numNodeId_ValueChanged, which writes the node ID and
                // adjusts the COB-IDs. A value outside 1..127 throws and is ignored, yet finally
                // still sets _bChanged.
                if (value != _numNodeId.Value)
                {
                    try
                    {
                        _numNodeId.Value = value;
                    }
                    catch
                    {
                    }
                    finally
                    {
                        _bChanged = true;
                    }
                }
            }
            if (!bCommit || (!_bChanged && !_bNodeIDChanged))
                return;

            try
            {
                Version configVersion = ConfigVersion;
                IConverterToIEC conv = APEnvironment.LanguageModelMgr.GetConverterToIEC(true, true, DisplayMode.Text);
                IConverterFromIEC2 conFrom2 = APEnvironment.LanguageModelMgr.GetConverterFromIEC() as IConverterFromIEC2;
                IDeviceObject slave = ConnectorEditorFrame.GetAssociatedDeviceObject(true);
                IConnector con = null;
                if (slave == null)
                    return;
                // The connector is located through CANHelper on the device fetched with true, not
                // by ConnectorId as in SetProjectChange.
                con = CANHelper.GetRemoteDeviceConnector(slave);
                if (con == null)
                    return;
                try
                {
                    IParameter param;

                    // NodeID
                    if (con.HostParameterSet.Contains(CANConstants.CAN_DEVICE_NODEIDSAVED))
                    {
                        // The node ID is stored twice: once in a separate saved-node-ID parameter,
                        // which is added with download disabled when missing, and once in the
                        // regular node ID parameter.
                        con.HostParameterSet.GetParameter(CANConstants.CAN_DEVICE_NODEIDSAVED).Value = _numNodeId.Value.ToString();
                    }
                    else
                    {
                        IParameter4 para = con.HostParameterSet.AddParameter(CANConstants.CAN_DEVICE_NODEIDSAVED, CANConstants.CAN_PARAMETER_NODEIDSAVED, default(AccessRight), default(AccessRight), ChannelType.Default, "std:uint") as IParameter4;
                        if (para != null)
                        {
                            para.SetDownload(false);
                            para.Value = _numNodeId.Value.ToString();
                        }
                    }
                    con.HostParameterSet.GetParameter(CANConstants.CAN_DEVICE_NODEID).Value = _numNodeId.Value.ToString();

                    // GeneralOptions
                    param = con.HostParameterSet.GetParameter(CANConstants.CAN_DEVICE_GENERALOPTIONS);
                    if (param != null)
                    {
                        // The DCF write flag is always written as FALSE. Booleans are stored
                        // upper-cased, so a checked box becomes "TRUE".
                        param.SubElements[CANConstants.CAN_GENERALOPTIONS_FLAG_DCF_WRITE].Value =
                                                            false.ToString().ToUpperInvariant();
                        param.SubElements[CANConstants.CAN_GENERALOPTIONS_FLAG_OPTIONAL].Value = 
                                                            _ckbOptionalDevice.Checked.ToString().ToUpperInvariant();
                        param.SubElements[CANConstants.CAN_GENERALOPTIONS_FLAG_NOTINITIALIZE].Value =
                                                            _ckkNoInit.Checked.ToString().ToUpperInvariant();
                        param.SubElements[CANConstants.CAN_GENERALOPTIONS_FLAG_RESETNODE].Value =
                                                            _ckbResetNode.Checked.ToString().ToUpperInvariant();
                    }

                    // NodeGuarding
                    if (con.HostParameterSet.Contains(CANConstants.CAN_DEVICE_NODEGUARDING))
                    {
                        param = con.HostParameterSet.GetParameter(CANConstants.CAN_DEVICE_NODEGUARDING);
                        if (param != null)
                        {
                            param.SubElements[CANConstants.CAN_NODEGUARDING_GUARDTIME].Value = _numGuardTime.Value.ToString();
                            param.SubElements[CANConstants.CAN_NODEGUARDING_LIFETIMEFACTOR].Value = _numLifeTimeFactor.Value.ToString();
                            if (configVersion >= new Version(3, 5, 1, 0) && param is IParameter4)
                            {
                                ((IParameter4)param).SetDownload(_ckbEnableNodeguard.Checked);
                            }
                        }
                    }

                    // HeartBeat
                    if (con.HostParameterSet.Contains(CANConstants.CAN_DEVICE_HEARTBEATPRODUCERTIME))
                    {
                        param = con.HostParameterSet.GetParameter(CANConstants.CAN_DEVICE_HEARTBEATPRODUCERTIME);
                        if (configVersion >= new Version(3, 5, 1, 0) && param != null && param is IParameter4)
                        {
                            ((IParameter4)param).SetDownload(_ckbEnableHeartbeatGeneration.Checked);
                        }
                    }
                }
                catch
                {
                    APEnvironment.Engine.MessageService.Error(Strings.ErrorSavingParams);
                }

                // PDO Mapping (auto)
                bool bCreatePDOMappings = false;
                // PDO mappings are created only on a transition to checked: either the stored flag
                // is FALSE and the box is now checked, or there is no stored flag and the box is
                // checked. Keeping the box checked across saves does not regenerate them. The new
                // state is written back in both branches.
                if (con.HostParameterSet.Contains(CANConstants.CAN_PDO_AUTOCONFIG))
                {
                    IParameter szParam = con.HostParameterSet.GetParameter(CANConstants.CAN_PDO_AUTOCONFIG);
                    bCreatePDOMappings = !conFrom2.GetBoolean(szParam.Value) && _cbAutoConfig.Checked;
                    szParam.Value = conv.GetBoolean(_cbAutoConfig.Checked);
                }
                else
                {
                    bCreatePDOMappings = _cbAutoConfig.Checked;
                    IParameter param = con.HostParameterSet.AddParameter(CANConstants.CAN_PDO_AUTOCONFIG, "PDO_Autoconfig", default(AccessRight), default(AccessRight), ChannelType.Default, "std:BOOL");
                    if (param != null) param.Value = conv.GetBoolean(_cbAutoConfig.Checked);
                }

                if (bCreatePDOMappings)
                {
                    // Auto-configuration runs twice with the same device and EDS helper, once with
                    // false and once with true as the helper's first argument.
                    PDOHelper helper = new PDOHelper(false, slave, Editor.EDSHelper);
                    helper.CreateAutoConfig(true, false);
                    helper = new PDOHelper(true, slave, Editor.EDSHelper);
                    helper.CreateAutoConfig(true, false);
                }


                // _bReload is cleared only when the write path finishes without an exception; any
                // exception is swallowed by the outer catch.
                _bReload = false;
            }
            catch
            {
            }
            finally
            {
                _bChanged = false;
                _bNodeIDChanged = false;
            }
        }

        /// <summary>
        /// Writes the non-default channels as a byte array of node IDs, where slot channel - 2
        /// holds each channel, together with its length. Trailing disabled entries are trimmed
        /// first, so the array ends at the highest enabled channel. Entry 0 (channel 1) is then
        /// dropped because it is never stored; this relies on at least one entry surviving the
        /// trim. When no channel above 1 remains, both parameters are removed.
        /// </summary>
        void SaveSDOChannelConfig(IConnector conToModify)
        {
            Int32 iMaxChannels = 0;
            Int32 iMaxTableIndex = 0;        
            IParameterSection2 CANSection = null;

            List<SDOChannelProperties> lChannelsToSave = new List<SDOChannelProperties>(_lChannelPropertiesList);

            // remove all unused entries from the end of the table
            // that we dont lose information for channels above the highest
            // enabled channel
            for (int i = lChannelsToSave.Count - 1;i >= 0;i--)
            {
                if (lChannelsToSave[i].bEnabled == true)
                {
                    break;
                }
                lChannelsToSave.RemoveAt(i);
            }
            // remove the default channel because it must not be saved
            lChannelsToSave.RemoveAt(0);

            foreach (var properties in lChannelsToSave)
            {
                if (properties.byChannel > iMaxChannels)
                {
                    iMaxChannels = properties.byChannel;
                }
            }
            // Example: entries ch1 on, ch2 node 5 on, ch3 off and ch4 off leave only ch2 after
            // trimming and dropping ch1. The highest channel is 2, so iMaxChannels becomes 1 and
            // the array holds [5].
            iMaxChannels--;

            if (iMaxChannels > 0)
            {
                IParameter param = null;
                IParameterSet2 conSet2 = conToModify.HostParameterSet as IParameterSet2;

                // check if the old array must be exchanged
                if (iMaxChannels != iMaxTableIndex)
                {
                    if (conToModify.HostParameterSet.Contains(CANConstants.CAN_SDOCHANNEL_CONFIG))
                    {
                        conToModify.HostParameterSet.RemoveParameter(CANConstants.CAN_SDOCHANNEL_CONFIG);
                    }
                }

                // create the db entry for the array if needed
                if (!conToModify.HostParameterSet.Contains(CANConstants.CAN_SDOCHANNEL_CONFIGLENGTH))
                {
                    // CAN-Parameter section is needed
                    if (conSet2 != null && conSet2.StringTable != null)
                    {
                        // try to find the can parameter section
                        foreach (IParameterSection2 section in conSet2.GetTopLevelSections().Cast<IParameterSection2>()
                                                                                            .Where(section => string.Equals(section.Name, "CAN-Parameter")))
                        {
                            CANSection = section as IParameterSection2;
                            break;
                        }

                        IStringRef strComment = conSet2.StringTable.CreateStringRef("", "", "");
                        IStringRef strName = conSet2.StringTable.CreateStringRef("", "", "SDOChannelConfigLength");
                        if (CANSection != null)
                        {
                            param = conSet2.AddParameter(CANConstants.CAN_SDOCHANNEL_CONFIGLENGTH, strName, strComment, AccessRight.read, AccessRight.read,
                                                                    ChannelType.Default, "std:USINT", CANSection);
                        }
                    }
                    if (CANSection == null)
                    {
                        param = conToModify.HostParameterSet.AddParameter(CANConstants.CAN_SDOCHANNEL_CONFIGLENGTH, "SDOChannelConfigLength", AccessRight.read, AccessRight.read,
                                                                ChannelType.Default, "std:USINT");
                    }
                }
                else
                {
                    param = conToModify.HostParameterSet.GetParameter(CANConstants.CAN_SDOCHANNEL_CONFIGLENGTH);
                }

                if (param != null)
                {
                    param.Value = iMaxChannels.ToString();
                }

                if (!conToModify.HostParameterSet.Contains(CANConstants.CAN_SDOCHANNEL_CONFIG))
                {
                    // Example: iMaxChannels 3 gives the type std:ARRAY[0..2] OF USINT.
                    string stTypeDef = "std:ARRAY[0.." + (iMaxChannels - 1).ToString() + "] OF USINT";
                    if (conSet2 != null && conSet2.StringTable != null)
                    {
                        if(CANSection == null)
                        {
                            // try to find the can parameter section
                            foreach (IParameterSection2 section in conSet2.GetTopLevelSections().Cast<IParameterSection2>()
                                                                                                .Where(section => string.Equals(section.Name, "CAN-Parameter")))
                            {
                                CANSection = section as IParameterSection2;
                                break;
                            }
                        }
                        {
                            IStringRef strComment = conSet2.StringTable.CreateStringRef("", "", "");
                            {
                                IStringRef strName = conSet2.StringTable.CreateStringRef("", "", "SDOChannelConfig");
                                if (CANSection != null)
                                    param = conSet2.AddParameter(CANConstants.CAN_SDOCHANNEL_CONFIG, strName, strComment, AccessRight.read, AccessRight.read,
                                                                            ChannelType.Default, stTypeDef, CANSection);
                            }
                        }
                    }
                    if (CANSection == null)
                    {
                        param = conToModify.HostParameterSet.AddParameter(CANConstants.CAN_SDOCHANNEL_CONFIG, "SDOChannelConfig", AccessRight.read, AccessRight.read,
                                                                ChannelType.Default, stTypeDef);
                    }
                }
                else
                {
                    param = conToModify.HostParameterSet.GetParameter(CANConstants.CAN_SDOCHANNEL_CONFIG);
                }

                if (param != null)
                {
                    byte[] byValues = new byte[iMaxChannels];
                    int iDefEntries = 0;
                    for (int i = 0; i < iMaxChannels; i++)
                    {
                        // A cursor walks lChannelsToSave while i runs over the array slots, and
                        // slot i belongs to channel i + 2. The cursor only advances on a match, so
                        // the list is expected in channel order. Channels missing from the list,
                        // and disabled ones, are written as 0: entries ch2 node 5 and ch4 node 7
                        // give [5, 0, 7].
                        if (iDefEntries < lChannelsToSave.Count && lChannelsToSave[iDefEntries].byChannel == i + 2)
                        {
                            byValues[i] = lChannelsToSave[iDefEntries].bEnabled == true ? (byte)lChannelsToSave[iDefEntries].usNodeID : (byte)0;
                            iDefEntries++;
                        }
                        else
                        {
                            byValues[i] = 0;
                        }
                    }
                    string stValue = ConvertHelper.ConvertArrayToString(byValues);
                    param.Value = stValue;
                }
            }
            else
            {
                // remove parameters
                if (conToModify.HostParameterSet.Contains(CANConstants.CAN_SDOCHANNEL_CONFIGLENGTH))
                {
                    conToModify.HostParameterSet.RemoveParameter(CANConstants.CAN_SDOCHANNEL_CONFIGLENGTH);
                }

                if (conToModify.HostParameterSet.Contains(CANConstants.CAN_SDOCHANNEL_CONFIG))
                {
                    conToModify.HostParameterSet.RemoveParameter(CANConstants.CAN_SDOCHANNEL_CONFIG);
                }
            }
        }

        /// <summary>
        /// Linear search by exact, case-sensitive name; it returns the first match, or null when
        /// none matches.
        /// </summary>
        IParameterSection2 FindSection(IParameterSection2[] sections , string stName)
        {
            foreach (IParameterSection2 paraSection in sections)
            {
                if (paraSection.Name == stName)
                {
                    return paraSection;
                }
            }
            return null;
        }

        /// <summary>
        /// Looks for stName among the top-level sections when subsection is null, otherwise among
        /// that section's subsections, and appends a new section with an empty comment when none is
        /// found. Without a string table nothing can be created, so a missing section returns null.
        /// </summary>
        IParameterSection2 GetOrCreateSection(IParameterSet2 param, IParameterSection2 subsection, string stName)
        {
            IParameterSection2 section;
            IParameterSection2[] array;
            if (subsection == null)
            {
                array = param.GetTopLevelSections();
            }
            else
            {
                array = subsection.SubSections;
            }
            section = FindSection(array, stName);
            if (section == null && param.StringTable != null)
            {
                IStringTable myST = param.StringTable;
                if (subsection == null)
                {
                    section = param.AddParameterSection(myST.CreateStringRef("", "", stName), myST.CreateStringRef("", "", ""), -1);
                }
                else
                {
                    section = subsection.AddSubSection(myST.CreateStringRef("", "", stName), myST.CreateStringRef("", "", ""), -1);
                }
            }
            return section;
        }

        #endregion

        #region Editor Pages
        /// <summary>
        /// Builds the layout: the general group box, plus a table holding the guarding group, a
        /// panel with the emergency and TIME groups, and the startup-check group. It wires each
        /// control's change handler; the life time factor, optional-device and no-init controls use
        /// inline delegates that only call SetProjectChange. Most controls also forward
        /// EnabledChanged to OnEnabledChanged. The node ID starts at 1 within 1..127, and the
        /// hexadecimal TIME COB-ID starts at 256 within 0..2047.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(RemoteDeviceEditorPage));
            this._errorProvider = new System.Windows.Forms.ErrorProvider(this.components);
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this._grGuarding = new PELTELOR.ElreVia.Controls.Controls.ExpandableGroupBox();
            this._pnlNodeguarding = new System.Windows.Forms.Panel();
            this._numLifeTimeFactor = new System.Windows.Forms.NumericUpDown();
            this.label3 = new System.Windows.Forms.Label();
            this._numGuardTime = new System.Windows.Forms.NumericUpDown();
            this.label2 = new System.Windows.Forms.Label();
            this._ckbEnableNodeguard = new System.Windows.Forms.CheckBox();
            this._pnlHeartbeat = new System.Windows.Forms.Panel();
            this._numHeartbeatProducerTime = new System.Windows.Forms.NumericUpDown();
            this.label6 = new System.Windows.Forms.Label();
            this._ckbEnableHeartbeatGeneration = new System.Windows.Forms.CheckBox();
            this._btHeartbeatProperties = new System.Windows.Forms.Button();
            this._grCheckStartup = new PELTELOR.ElreVia.Controls.Controls.ExpandableGroupBox();
            this._ckbRevisionNumber = new System.Windows.Forms.CheckBox();
            this._ckbProductNumber = new System.Windows.Forms.CheckBox();
            this._ckbVendor = new System.Windows.Forms.CheckBox();
            this.panel1 = new System.Windows.Forms.Panel();
            this._grEmergency = new PELTELOR.ElreVia.Controls.Controls.ExpandableGroupBox();
            this._ckbEnableEmergency = new System.Windows.Forms.CheckBox();
            this.label5 = new System.Windows.Forms.Label();
            this._tbEmergency = new System.Windows.Forms.TextBox();
            this._grpTIME = new PELTELOR.ElreVia.Controls.Controls.ExpandableGroupBox();
            this.label4 = new System.Windows.Forms.Label();
            this._ckbTIMEConsuming = new System.Windows.Forms.CheckBox();
            this._numTIMECOBID = new System.Windows.Forms.NumericUpDown();
            this.label7 = new System.Windows.Forms.Label();
            this._ckbTIMEProducing = new System.Windows.Forms.CheckBox();
            this._grGeneral = new PELTELOR.ElreVia.Controls.Controls.ExpandableGroupBox();
            this._btSDOChannelProperties = new System.Windows.Forms.Button();
            this._cbResetSubIndex = new System.Windows.Forms.ComboBox();
            this._ckbSyncProducer = new System.Windows.Forms.CheckBox();
            this._ckbExpert = new System.Windows.Forms.CheckBox();
            this.pictureBox1 = new PELTELOR.ElreVia.DeviceEditorCANbus.Controls.HighQualitySmoothPictureBox();
            this._numNodeId = new System.Windows.Forms.NumericUpDown();
            this._ckbResetNode = new System.Windows.Forms.CheckBox();
            this._ckbOptionalDevice = new System.Windows.Forms.CheckBox();
            this._ckkNoInit = new System.Windows.Forms.CheckBox();
            this.label1 = new System.Windows.Forms.Label();
            this._cbAutoConfig = new System.Windows.Forms.CheckBox();
            this._toolTip = new System.Windows.Forms.ToolTip(this.components);
            ((System.ComponentModel.ISupportInitialize)(this._errorProvider)).BeginInit();
            this.tableLayoutPanel1.SuspendLayout();
            this._grGuarding.SuspendLayout();
            this._pnlNodeguarding.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this._numLifeTimeFactor)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._numGuardTime)).BeginInit();
            this._pnlHeartbeat.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this._numHeartbeatProducerTime)).BeginInit();
            this._grCheckStartup.SuspendLayout();
            this.panel1.SuspendLayout();
            this._grEmergency.SuspendLayout();
            this._grpTIME.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this._numTIMECOBID)).BeginInit();
            this._grGeneral.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._numNodeId)).BeginInit();
            this.SuspendLayout();
            // 
            // _errorProvider
            // 
            this._errorProvider.ContainerControl = this;
            // 
            // tableLayoutPanel1
            // 
            resources.ApplyResources(this.tableLayoutPanel1, "tableLayoutPanel1");
            this.tableLayoutPanel1.Controls.Add(this._grGuarding, 0, 0);
            this.tableLayoutPanel1.Controls.Add(this._grCheckStartup, 0, 2);
            this.tableLayoutPanel1.Controls.Add(this.panel1, 0, 1);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            // 
            // _grGuarding
            // 
            this._grGuarding.BackColor = System.Drawing.Color.Transparent;
            this._grGuarding.Collapsible = true;
            this._grGuarding.Controls.Add(this._pnlNodeguarding);
            this._grGuarding.Controls.Add(this._pnlHeartbeat);
            this._grGuarding.Controls.Add(this._btHeartbeatProperties);
            this._grGuarding.ExpandedHeight = 115;
            resources.ApplyResources(this._grGuarding, "_grGuarding");
            this._grGuarding.HeaderFont = new System.Drawing.Font("Tahoma", 9.75F);
            this._grGuarding.HeaderTooltip = null;
            this._grGuarding.Name = "_grGuarding";
            this._grGuarding.TabStop = true;
            // 
            // _pnlNodeguarding
            // 
            this._pnlNodeguarding.Controls.Add(this._numLifeTimeFactor);
            this._pnlNodeguarding.Controls.Add(this.label3);
            this._pnlNodeguarding.Controls.Add(this._numGuardTime);
            this._pnlNodeguarding.Controls.Add(this.label2);
            this._pnlNodeguarding.Controls.Add(this._ckbEnableNodeguard);
            resources.ApplyResources(this._pnlNodeguarding, "_pnlNodeguarding");
            this._pnlNodeguarding.Name = "_pnlNodeguarding";
            this._pnlNodeguarding.EnabledChanged += new System.EventHandler(this.OnEnabledChanged);
            // 
            // _numLifeTimeFactor
            // 
            resources.ApplyResources(this._numLifeTimeFactor, "_numLifeTimeFactor");
            this._numLifeTimeFactor.Name = "_numLifeTimeFactor";
            this._numLifeTimeFactor.ValueChanged += new System.EventHandler(delegate(object sender, EventArgs e)
            {
                SetProjectChange(); 
            });
            this._numLifeTimeFactor.EnabledChanged += new System.EventHandler(this.OnEnabledChanged);
            // 
            // label3
            // 
            resources.ApplyResources(this.label3, "label3");
            this.label3.Name = "label3";
            // 
            // _numGuardTime
            // 
            resources.ApplyResources(this._numGuardTime, "_numGuardTime");
            this._numGuardTime.Name = "_numGuardTime";
            this._numGuardTime.ValueChanged += new System.EventHandler(this._numGuardTime_ValueChanged);
            this._numGuardTime.EnabledChanged += new System.EventHandler(this.OnEnabledChanged);
            // 
            // label2
            // 
            resources.ApplyResources(this.label2, "label2");
            this.label2.Name = "label2";
            // 
            // _ckbEnableNodeguard
            // 
            resources.ApplyResources(this._ckbEnableNodeguard, "_ckbEnableNodeguard");
            this._ckbEnableNodeguard.Name = "_ckbEnableNodeguard";
            this._ckbEnableNodeguard.CheckedChanged += new System.EventHandler(this._ckbEnableNodeguard_CheckedChanged);
            this._ckbEnableNodeguard.EnabledChanged += new System.EventHandler(this.OnEnabledChanged);
            // 
            // _pnlHeartbeat
            // 
            this._pnlHeartbeat.Controls.Add(this._numHeartbeatProducerTime);
            this._pnlHeartbeat.Controls.Add(this.label6);
            this._pnlHeartbeat.Controls.Add(this._ckbEnableHeartbeatGeneration);
            resources.ApplyResources(this._pnlHeartbeat, "_pnlHeartbeat");
            this._pnlHeartbeat.Name = "_pnlHeartbeat";
            this._pnlHeartbeat.EnabledChanged += new System.EventHandler(this.OnEnabledChanged);
            // 
            // _numHeartbeatProducerTime
            // 
            resources.ApplyResources(this._numHeartbeatProducerTime, "_numHeartbeatProducerTime");
            this._numHeartbeatProducerTime.Name = "_numHeartbeatProducerTime";
            this._numHeartbeatProducerTime.ValueChanged += new System.EventHandler(this._numHeartbeatProducerTime_ValueChanged);
            this._numHeartbeatProducerTime.EnabledChanged += new System.EventHandler(this.OnEnabledChanged);
            // 
            // label6
            // 
            resources.ApplyResources(this.label6, "label6");
            this.label6.Name = "label6";
            // 
            // _ckbEnableHeartbeatGeneration
            // 
            resources.ApplyResources(this._ckbEnableHeartbeatGeneration, "_ckbEnableHeartbeatGeneration");
            this._ckbEnableHeartbeatGeneration.Name = "_ckbEnableHeartbeatGeneration";
            this._ckbEnableHeartbeatGeneration.CheckedChanged += new System.EventHandler(this._ckbEnableHeartbeatGeneration_CheckedChanged);
            this._ckbEnableHeartbeatGeneration.EnabledChanged += new System.EventHandler(this.OnEnabledChanged);
            // 
            // _btHeartbeatProperties
            // 
            resources.ApplyResources(this._btHeartbeatProperties, "_btHeartbeatProperties");
            this._btHeartbeatProperties.Name = "_btHeartbeatProperties";
            this._btHeartbeatProperties.Click += new System.EventHandler(this._btHeartbeatProperties_Click);
            // 
            // _grCheckStartup
            // 
            this._grCheckStartup.BackColor = System.Drawing.Color.Transparent;
            this._grCheckStartup.Collapsible = true;
            this._grCheckStartup.Controls.Add(this._ckbRevisionNumber);
            this._grCheckStartup.Controls.Add(this._ckbProductNumber);
            this._grCheckStartup.Controls.Add(this._ckbVendor);
            this._grCheckStartup.ExpandedHeight = 48;
            resources.ApplyResources(this._grCheckStartup, "_grCheckStartup");
            this._grCheckStartup.HeaderFont = new System.Drawing.Font("Tahoma", 9.75F);
            this._grCheckStartup.HeaderTooltip = null;
            this._grCheckStartup.Name = "_grCheckStartup";
            this._grCheckStartup.TabStop = true;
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
            // panel1
            // 
            resources.ApplyResources(this.panel1, "panel1");
            this.panel1.Controls.Add(this._grEmergency);
            this.panel1.Controls.Add(this._grpTIME);
            this.panel1.Name = "panel1";
            // 
            // _grEmergency
            // 
            this._grEmergency.BackColor = System.Drawing.Color.Transparent;
            this._grEmergency.Collapsible = true;
            this._grEmergency.Controls.Add(this._ckbEnableEmergency);
            this._grEmergency.Controls.Add(this.label5);
            this._grEmergency.Controls.Add(this._tbEmergency);
            this._grEmergency.ExpandedHeight = 88;
            resources.ApplyResources(this._grEmergency, "_grEmergency");
            this._grEmergency.HeaderFont = new System.Drawing.Font("Tahoma", 9.75F);
            this._grEmergency.HeaderTooltip = null;
            this._grEmergency.Name = "_grEmergency";
            this._grEmergency.TabStop = true;
            // 
            // _ckbEnableEmergency
            // 
            resources.ApplyResources(this._ckbEnableEmergency, "_ckbEnableEmergency");
            this._ckbEnableEmergency.Name = "_ckbEnableEmergency";
            this._ckbEnableEmergency.CheckedChanged += new System.EventHandler(this._ckbEnableEmergency_CheckedChanged);
            this._ckbEnableEmergency.EnabledChanged += new System.EventHandler(this.OnEnabledChanged);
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
            this._tbEmergency.EnabledChanged += new System.EventHandler(this.OnEnabledChanged);
            this._tbEmergency.TextChanged += new System.EventHandler(this.Emergency_TextChanged);
            // 
            // _grpTIME
            // 
            this._grpTIME.BackColor = System.Drawing.Color.Transparent;
            this._grpTIME.Collapsible = true;
            this._grpTIME.Controls.Add(this.label4);
            this._grpTIME.Controls.Add(this._ckbTIMEConsuming);
            this._grpTIME.Controls.Add(this._numTIMECOBID);
            this._grpTIME.Controls.Add(this.label7);
            this._grpTIME.Controls.Add(this._ckbTIMEProducing);
            this._grpTIME.ExpandedHeight = 110;
            resources.ApplyResources(this._grpTIME, "_grpTIME");
            this._grpTIME.HeaderFont = new System.Drawing.Font("Tahoma", 9.75F);
            this._grpTIME.HeaderTooltip = null;
            this._grpTIME.Name = "_grpTIME";
            this._grpTIME.TabStop = true;
            // 
            // label4
            // 
            resources.ApplyResources(this.label4, "label4");
            this.label4.Name = "label4";
            // 
            // _ckbTIMEConsuming
            // 
            resources.ApplyResources(this._ckbTIMEConsuming, "_ckbTIMEConsuming");
            this._ckbTIMEConsuming.Name = "_ckbTIMEConsuming";
            this._ckbTIMEConsuming.UseVisualStyleBackColor = true;
            this._ckbTIMEConsuming.CheckedChanged += new System.EventHandler(this._chkTIMECONSUMING_CheckedChanged);
            this._ckbTIMEConsuming.EnabledChanged += new System.EventHandler(this.OnEnabledChanged);
            // 
            // _numTIMECOBID
            // 
            resources.ApplyResources(this._numTIMECOBID, "_numTIMECOBID");
            this._numTIMECOBID.Hexadecimal = true;
            this._numTIMECOBID.Maximum = new decimal(new int[] {
            2047,
            0,
            0,
            0});
            this._numTIMECOBID.Name = "_numTIMECOBID";
            this._numTIMECOBID.Value = new decimal(new int[] {
            256,
            0,
            0,
            0});
            this._numTIMECOBID.ValueChanged += new System.EventHandler(this._numTIMECOBID_ValueChanged);
            this._numTIMECOBID.EnabledChanged += new System.EventHandler(this.OnEnabledChanged);
            // 
            // label7
            // 
            resources.ApplyResources(this.label7, "label7");
            this.label7.Name = "label7";
            // 
            // _ckbTIMEProducing
            // 
            resources.ApplyResources(this._ckbTIMEProducing, "_ckbTIMEProducing");
            this._ckbTIMEProducing.Name = "_ckbTIMEProducing";
            this._ckbTIMEProducing.UseVisualStyleBackColor = true;
            this._ckbTIMEProducing.CheckedChanged += new System.EventHandler(this._chkTIMEProducing_CheckedChanged);
            this._ckbTIMEProducing.EnabledChanged += new System.EventHandler(this.OnEnabledChanged);
            // 
            // _grGeneral
            // 
            this._grGeneral.BackColor = System.Drawing.Color.Transparent;
            this._grGeneral.Controls.Add(this._btSDOChannelProperties);
            this._grGeneral.Controls.Add(this._cbResetSubIndex);
            this._grGeneral.Controls.Add(this._ckbSyncProducer);
            this._grGeneral.Controls.Add(this._ckbExpert);
            this._grGeneral.Controls.Add(this.pictureBox1);
            this._grGeneral.Controls.Add(this._numNodeId);
            this._grGeneral.Controls.Add(this._ckbResetNode);
            this._grGeneral.Controls.Add(this._ckbOptionalDevice);
            this._grGeneral.Controls.Add(this._ckkNoInit);
            this._grGeneral.Controls.Add(this.label1);
            this._grGeneral.Controls.Add(this._cbAutoConfig);
            this._grGeneral.ExpandedHeight = 115;
            resources.ApplyResources(this._grGeneral, "_grGeneral");
            this._grGeneral.HeaderFont = new System.Drawing.Font("Tahoma", 9.75F);
            this._grGeneral.HeaderTooltip = null;
            this._grGeneral.Name = "_grGeneral";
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
            this._cbResetSubIndex.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this._cbResetSubIndex.FormattingEnabled = true;
            resources.ApplyResources(this._cbResetSubIndex, "_cbResetSubIndex");
            this._cbResetSubIndex.Name = "_cbResetSubIndex";
            this._cbResetSubIndex.Sorted = true;
            this._cbResetSubIndex.SelectedIndexChanged += new System.EventHandler(this._cbResetIndex_SelectedIndexChanged);
            this._cbResetSubIndex.DropDownClosed += new System.EventHandler(this._cbResetSubIndex_DropDownClosed);
            this._cbResetSubIndex.EnabledChanged += new System.EventHandler(this.OnEnabledChanged);
            this._cbResetSubIndex.Leave += new System.EventHandler(this._cbResetSubIndex_Leave);
            this._cbResetSubIndex.MouseLeave += new System.EventHandler(this._cbResetSubIndex_MouseLeave);
            this._cbResetSubIndex.MouseHover += new System.EventHandler(this._cbResetSubIndex_MouseHover);
            // 
            // _ckbSyncProducer
            // 
            resources.ApplyResources(this._ckbSyncProducer, "_ckbSyncProducer");
            this._ckbSyncProducer.Name = "_ckbSyncProducer";
            this._ckbSyncProducer.CheckedChanged += new System.EventHandler(this._ckbSyncProducer_CheckedChanged);
            this._ckbSyncProducer.EnabledChanged += new System.EventHandler(this.OnEnabledChanged);
            // 
            // _ckbExpert
            // 
            resources.ApplyResources(this._ckbExpert, "_ckbExpert");
            this._ckbExpert.Name = "_ckbExpert";
            this._ckbExpert.CheckedChanged += new System.EventHandler(this._ckbExpert_CheckedChanged);
            this._ckbExpert.EnabledChanged += new System.EventHandler(this.OnEnabledChanged);
            // 
            // pictureBox1
            // 
            resources.ApplyResources(this.pictureBox1, "pictureBox1");
            this.pictureBox1.Image = PELTELOR.ElreVia.DeviceEditorCANbus.Strings.logo;
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.TabStop = false;
            // 
            // _numNodeId
            // 
            resources.ApplyResources(this._numNodeId, "_numNodeId");
            this._numNodeId.Maximum = new decimal(new int[] {
            127,
            0,
            0,
            0});
            this._numNodeId.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this._numNodeId.Name = "_numNodeId";
            this._numNodeId.Value = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this._numNodeId.ValueChanged += new System.EventHandler(this._numNodeId_ValueChanged);
            // 
            // _ckbResetNode
            // 
            resources.ApplyResources(this._ckbResetNode, "_ckbResetNode");
            this._ckbResetNode.Name = "_ckbResetNode";
            this._ckbResetNode.CheckedChanged += new System.EventHandler(this._ckbResetNode_CheckedChanged);
            this._ckbResetNode.EnabledChanged += new System.EventHandler(this.OnEnabledChanged);
            // 
            // _ckbOptionalDevice
            // 
            resources.ApplyResources(this._ckbOptionalDevice, "_ckbOptionalDevice");
            this._ckbOptionalDevice.Name = "_ckbOptionalDevice";
            this._ckbOptionalDevice.CheckedChanged += new System.EventHandler(delegate(object sender, EventArgs e)
            {
                SetProjectChange(); 
            });
            this._ckbOptionalDevice.EnabledChanged += new System.EventHandler(this.OnEnabledChanged);
            // 
            // _ckkNoInit
            // 
            resources.ApplyResources(this._ckkNoInit, "_ckkNoInit");
            this._ckkNoInit.Name = "_ckkNoInit";
            this._ckkNoInit.CheckedChanged += new System.EventHandler(delegate(object sender, EventArgs e)
            {
                SetProjectChange(); 
            });
            this._ckkNoInit.EnabledChanged += new System.EventHandler(this.OnEnabledChanged);
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // _cbAutoConfig
            // 
            resources.ApplyResources(this._cbAutoConfig, "_cbAutoConfig");
            this._cbAutoConfig.Name = "_cbAutoConfig";
            this._cbAutoConfig.CheckedChanged += new System.EventHandler(this._cbAutoConfig_CheckedChanged);
            this._cbAutoConfig.EnabledChanged += new System.EventHandler(this.OnEnabledChanged);
            // 
            // _toolTip
            // 
            this._toolTip.AutoPopDelay = 32766;
            this._toolTip.InitialDelay = 500;
            this._toolTip.ReshowDelay = 100;
            // 
            // $this
            // 
            resources.ApplyResources(this, "$this");
            this.Controls.Add(this.tableLayoutPanel1);
            this.Controls.Add(this._grGeneral);
            this.Name = "RemoteDeviceEditorPage";
            this.Load += new System.EventHandler(this.RemoteDeviceEditorPage_Load);
            ((System.ComponentModel.ISupportInitialize)(this._errorProvider)).EndInit();
            this.tableLayoutPanel1.ResumeLayout(false);
            this.tableLayoutPanel1.PerformLayout();
            this._grGuarding.ResumeLayout(false);
            this._pnlNodeguarding.ResumeLayout(false);
            this._pnlNodeguarding.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this._numLifeTimeFactor)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._numGuardTime)).EndInit();
            this._pnlHeartbeat.ResumeLayout(false);
            this._pnlHeartbeat.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this._numHeartbeatProducerTime)).EndInit();
            this._grCheckStartup.ResumeLayout(false);
            this._grCheckStartup.PerformLayout();
            this.panel1.ResumeLayout(false);
            this._grEmergency.ResumeLayout(false);
            this._grEmergency.PerformLayout();
            this._grpTIME.ResumeLayout(false);
            this._grpTIME.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this._numTIMECOBID)).EndInit();
            this._grGeneral.ResumeLayout(false);
            this._grGeneral.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._numNodeId)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        /// <summary>
        /// The page itself is the hosted control; it has no icon, and its tab name comes from the
        /// string resources.
        /// </summary>
        public Control Control { get { return this; } }
        public System.Drawing.Icon Icon { get { return null; } }
        public string PageName { get { return Strings.RemoteDeviceEditorPageName; } }
        #endregion
        #endregion

        /// <summary>
        /// Sets the SDO button caption from the number of enabled channels and the total. When
        /// multiple channels are unsupported, it shows 1 of 1; with support, three entries of which
        /// two are enabled show 2 of 3.
        /// </summary>
        void UpdateSDOChannel()
        {
            Int32 iEnabled = 1;
            Int32 iMax = 1;

            if (_bMultipleSDOChannelsSupported && _lChannelPropertiesList != null)
            {
                iEnabled = 0;
                foreach (SDOChannelProperties item in _lChannelPropertiesList)
                {
                    if (item.bEnabled == true) iEnabled++;
                }
                iMax = _lChannelPropertiesList.Count;
            }
            _btSDOChannelProperties.Text = String.Format(Strings.SDOChannelBtnName, iEnabled, iMax);
        }

        /// <summary>
        /// Makes node guarding and heartbeat producing exclusive. Each panel starts from its
        /// support flag; a checked node guarding box disables the heartbeat panel, and otherwise a
        /// checked heartbeat-generation box disables the node guarding panel. The consumer button
        /// shows the enabled and total entry counts, with the small enabled icon when at least one
        /// entry is on, and 0 of 0 without consumer support. The value controls follow their own
        /// checkboxes.
        /// </summary>
        void UpdateHeartbeatNodeguarding()
        {
            bool bIsEnabledHeartbeatConsumer = _bNodeguardingSupported;
            bool bIsEnabledEmgyProducer = _bHeartBeatProducingSupported;

            if (_ckbEnableNodeguard.Checked == true)
            {
                bIsEnabledEmgyProducer = false;
            }
            else if (_ckbEnableHeartbeatGeneration.Checked == true)
            {
                bIsEnabledHeartbeatConsumer = false;
            }

            Int32 iEnabled = 0;
            Int32 iMax = 0;

            if (_bHeartBeatConsumingSupported)
            {
                foreach (var item in _heartbeatConsumer)
                {
                    if (((HeartbeatProperties)item).bEnabled == true) iEnabled++;
                }
                if (iEnabled > 0)
                {
                    _btHeartbeatProperties.Image = IconHelper.sEnabledBmpSmall;
                }
                else
                {
                    _btHeartbeatProperties.Image = null;
                }
                iMax = _heartbeatConsumer.Count;
            }
            else
            {
                _btHeartbeatProperties.Image = null;
            }
            _btHeartbeatProperties.Text = String.Format(Strings.HeartbeatConsumingBtnName, iEnabled, iMax);
            _pnlHeartbeat.Enabled = bIsEnabledEmgyProducer;
            _pnlNodeguarding.Enabled = bIsEnabledHeartbeatConsumer;
            _numHeartbeatProducerTime.Enabled = _ckbEnableHeartbeatGeneration.Checked;

            _numLifeTimeFactor.Enabled = _ckbEnableNodeguard.Checked;
            _numGuardTime.Enabled = _ckbEnableNodeguard.Checked;
        }


        /// <summary>
        /// Outside reloads, the formula is validated by evaluating it with 1 as the first argument,
        /// and a valid formula is saved through UpdateEmcySettings. An invalid formula or an
        /// exception shows the error icon and sets _bReload, so the stored value is shown again the
        /// next time the page becomes visible. During a reload the error is simply cleared.
        /// </summary>
        private void Emergency_TextChanged(object sender, EventArgs e)
        {
            string stError = string.Empty;
            if (!_bReloadActive)
            {
                try
                {
                    uint result;
                    if (COBIDFormulaParser.CalculateCOBID(1, _tbEmergency.Text, out result))
                    {
                        if (!_bReloadActive)
                            UpdateEmcySettings();
                    }
                    else
                        stError = Strings.InvalidCOBIDFormula;
                }
                catch
                {
                    stError = Strings.Error_Value;
                }
            }
            if (!string.IsNullOrEmpty(stError))
            {
                _errorProvider.SetError(_tbEmergency, stError);
                _bReload = true;
            }
            else
            {
                _errorProvider.SetError(_tbEmergency, null);
            }
        }

        /// <summary>
        /// Reads the device's current EMCY parameters, replaces the formula only when it evaluates,
        /// always takes the enable flag from the checkbox, then writes everything back and
        /// revalidates. An invalid formula therefore leaves the last valid one stored.
        /// </summary>
        void UpdateEmcySettings()
        {
            IConnector con = SetProjectChange();
            if (con == null)
                return;
            IDeviceObject dev = con.GetDeviceObject();
            
            CANConfigurationManager settings = new CANConfigurationManager();
            EmcyParameters param;
            settings.ReadEmcyParameter(dev, out param);

            uint resultValue;
            if (COBIDFormulaParser.CalculateCOBID(1, _tbEmergency.Text, out resultValue))
                param.CobIdFormula = _tbEmergency.Text;

            param.Enabled = _ckbEnableEmergency.Checked;
            settings.SetEmcyParameter(dev, param);

            _check.CheckData();
        }

        /// <summary>
        /// The text box follows the checkbox, and outside reloads the new enable state is saved
        /// together with the current formula.
        /// </summary>
        private void _ckbEnableEmergency_CheckedChanged(object sender, EventArgs e)
        {
            if (_ckbEnableEmergency.Checked)
                _tbEmergency.Enabled = true;
            else
                _tbEmergency.Enabled = false;

            if (!_bReloadActive)
                UpdateEmcySettings();
        }

        /// <summary>
        /// Checking fills a zero value from the control's default and, if that is still 0, from the
        /// CAN default constant, then raises both minimums to 1. Values go in first, because
        /// raising Minimum above a value of 0 would set the value to 1 instead. Unchecking lowers
        /// the minimums to 0 before zeroing, because NumericUpDown rejects values below Minimum.
        /// Values are changed only when the control is writable.
        /// </summary>
        private void _ckbEnableNodeguard_CheckedChanged(object sender, EventArgs e)
        {
            UInt32 uiMinNodeguardTime = CANConstants.CAN_NODEGUARDING_LIFETIME_DEFAULT;
            UInt32 uiMinGuardTime = CANConstants.CAN_NODEGUARDING_GUARDTIME_DEFAULT;

            if (_ckbEnableNodeguard.Checked)
            {
                // If val is 0, try to find the default value
                if (_numLifeTimeFactor.IsWritable() && _numLifeTimeFactor.Value == 0)
                {
                    _numLifeTimeFactor.SetDefaultValue();
                    if (_numLifeTimeFactor.Value == 0)
                        _numLifeTimeFactor.Value = uiMinNodeguardTime;
                }
                if (_numGuardTime.IsWritable() && _numGuardTime.Value == 0)
                {
                    _numGuardTime.SetDefaultValue();
                    if (_numGuardTime.Value == 0)
                        _numGuardTime.Value = uiMinGuardTime;
                }
                _numGuardTime.Minimum = 0x1;
                _numLifeTimeFactor.Minimum = 0x1;
            }
            else
            {
                _numLifeTimeFactor.Minimum = 0;
                if (_numLifeTimeFactor.IsWritable())
                    _numLifeTimeFactor.Value = 0;
                _numGuardTime.Minimum = 0;
                if (_numGuardTime.IsWritable())
                    _numGuardTime.Value = 0;
            }
            UpdateHeartbeatNodeguarding();
            SetProjectChange();
        }

        /// <summary>
        /// Unchecking lowers Minimum to 0 and zeroes a writable value. Checking with a zero,
        /// writable producer time starts from 10. If SetDefaultValue leaves the control at 0, a
        /// non-zero producer time of the CAN manager replaces that start value. The start value is
        /// then rounded to the bus cycle, clamped to the control range and written, and Minimum is
        /// raised to 1.
        /// </summary>
        private void _ckbEnableHeartbeatGeneration_CheckedChanged(object sender, EventArgs e)
        {
            if (_ckbEnableHeartbeatGeneration.Checked)
            {
                if (_numHeartbeatProducerTime.Value == 0 && _numHeartbeatProducerTime.IsWritable())
                {
                    IDeviceObject con = ConnectorEditorFrame?.GetAssociatedDeviceObject(false);
                    //min value
                    UInt32 uiHeartbeatProducerTime = 10;   // 10 ms

                    // If val is 0, try to find the default value
                    // Else use 10 as the default
                    if (_numHeartbeatProducerTime.Value == 0)
                    {
                        _numHeartbeatProducerTime.SetDefaultValue();
                        if (_numHeartbeatProducerTime.Value == 0)
                        {
                            IDeviceObject devMgr = CANHelper.GetCanOpenManagerDevice(con);
                            if (devMgr != null)
                            {
                                CANConfigurationManager settings = new CANConfigurationManager();
                                HeartbeatProducingParameter param;
                                if (settings.ReadHeartbeatProducingParameter(devMgr, out param))
                                {
                                    if (param.uiProducerTime != 0)
                                        uiHeartbeatProducerTime = param.uiProducerTime;
                                }
                            }
                        }
                    }
                    //Check for bus cycle time
                    Int64 iCycleTime = 0;
                    IDeviceObject16 devMgr16 = con as IDeviceObject16;
                    if(devMgr16 != null)
                    {
                        devMgr16.GetBusTask(out iCycleTime);
                    }
                    // The bus cycle from GetBusTask is divided by 1000 before use. A device
                    // without IDeviceObject16 leaves it at 0, which skips the rounding.
                    iCycleTime /= 1000;

                    // Rounds to the nearest cycle multiple with integer division: time 10 and
                    // cycle 4 give (10 + 2) / 4 = 3, and 3 × 4 = 12. A value that is already a
                    // multiple is kept.
                    if(iCycleTime != 0 && (uiHeartbeatProducerTime % iCycleTime) != 0)
                    {
                        //Round to next full cycletime value
                        uiHeartbeatProducerTime = (uint)(((uiHeartbeatProducerTime + iCycleTime / 2) / iCycleTime) * iCycleTime);
                    }

                    try
                    {
                        // Clamping keeps the assignment inside the control range, so a rounded
                        // result of 70000 becomes the Maximum of 65535; the catch swallows
                        // anything else the assignment throws.
                        if (uiHeartbeatProducerTime < _numHeartbeatProducerTime.Minimum)
                        {
                            _numHeartbeatProducerTime.Value = _numHeartbeatProducerTime.Minimum;
                        }
                        else if (uiHeartbeatProducerTime > _numHeartbeatProducerTime.Maximum)
                        {
                            _numHeartbeatProducerTime.Value = _numHeartbeatProducerTime.Maximum;
                        }
                        else
                        {
                            _numHeartbeatProducerTime.Value = uiHeartbeatProducerTime;
                        }
                    }
                    catch
                    {
                    }

                    _numHeartbeatProducerTime.Minimum = 1;
                }
            }
            else
            {
                _numHeartbeatProducerTime.Minimum = 0;
                if (_numHeartbeatProducerTime.IsWritable())
                    _numHeartbeatProducerTime.Value = 0;
            }
            SetProjectChange();
            UpdateHeartbeatNodeguarding();
        }

        /// <summary>
        /// Outside reloads, writes the node ID into the connector and sets _bNodeIDChanged, so
        /// Save(true) writes even without other edits. It then updates channel 1 of the SDO list
        /// and lets CobIdHelper adjust the COB-IDs, passing the EMCY enable state, before
        /// revalidating. It indexes entry 0 of the channel list, which LoadSDOChannelConfig
        /// creates.
        /// </summary>
        private void _numNodeId_ValueChanged(object sender, EventArgs e)
        {
            IConnector con = SetProjectChange();
            if (con == null)
                return;
            _bNodeIDChanged = true;
            if (con.HostParameterSet.Contains(CANConstants.CAN_DEVICE_NODEID))
            {
                con.HostParameterSet.GetParameter(CANConstants.CAN_DEVICE_NODEID).Value = _numNodeId.Value.ToString();
            }
            _lChannelPropertiesList[0].usNodeID = (UInt16)_numNodeId.Value;
            CobIdHelper.CheckAndChangeCobIds((uint)_numNodeId.Value, false, _ckbEnableEmergency.Checked, con);
            _check.CheckData();
        }

        /// <summary>
        /// Writes the producer time into the connector as the control's decimal text and
        /// revalidates; nothing is written while reloading.
        /// </summary>
        private void _numHeartbeatProducerTime_ValueChanged(object sender, EventArgs e)
        {
            IConnector con = SetProjectChange();
            if (con == null)
                return;
            if (con.HostParameterSet.Contains(CANConstants.CAN_DEVICE_HEARTBEATPRODUCERTIME))
            {
                con.HostParameterSet.GetParameter(CANConstants.CAN_DEVICE_HEARTBEATPRODUCERTIME).Value = _numHeartbeatProducerTime.Value.ToString();
            }

            _check.CheckData();
        }

        /// <summary>
        /// Same pattern for the guard time sub-element of node guarding. The life time factor has
        /// no such handler; its inline delegate only marks the page changed.
        /// </summary>
        private void _numGuardTime_ValueChanged(object sender, EventArgs e)
        {
            IConnector con = SetProjectChange();
            if (con == null)
                return;
            if (con.HostParameterSet.Contains(CANConstants.CAN_DEVICE_NODEGUARDING))
            {
                con.HostParameterSet.GetParameter(CANConstants.CAN_DEVICE_NODEGUARDING).SubElements[CANConstants.CAN_NODEGUARDING_GUARDTIME].Value = _numGuardTime.Value.ToString();
            }

            _check.CheckData();
        }

        /// <summary>
        /// Only marks the page changed; the auto-config flag itself is written and evaluated in
        /// Save.
        /// </summary>
        private void _cbAutoConfig_CheckedChanged(object sender, EventArgs e)
        {
            SetProjectChange();
        }

        /// <summary>
        /// Opens the channel dialog with the current list, the node IDs _check reports free under
        /// the CAN manager, and the conflicting IDs by name. The list is replaced only on OK. The
        /// table is written when the dialog reports a change or the loaded table was flagged
        /// invalid, so confirming without edits still rewrites it. The caption is refreshed in
        /// every case.
        /// </summary>
        private void _btSDOChannelProperties_Click(object sender, EventArgs e)
        {
            IDeviceObject conMaster = CANHelper.GetCanOpenManagerDevice(ConnectorEditorFrame.GetAssociatedDeviceObject(false));
            List<byte> lFreeNodeIDs = _check.GetFreeNodeIDs(conMaster);
            SortedList<string, uint> ConflictedNodeIDsByName = _check.ConflictedNodeIdsByName;

            bool bChanged = false;

            using (SDOChannelForm form = new SDOChannelForm())
            {
                form.SetFormData(_lChannelPropertiesList, lFreeNodeIDs, ConflictedNodeIDsByName);

                if (form.ShowDialog(this) == DialogResult.OK)
                {
                    _lChannelPropertiesList = form.GetFormData(out bChanged);
                }
            }

            if (bChanged || _bSDOChannelPropertiesInvalid)
            {
                IConnector con = SetProjectChange();
                if (con != null)
                {
                    SaveSDOChannelConfig(con);
                }

                _check.CheckData();
            }
            UpdateSDOChannel();
        }

        /// <summary>
        /// Collects the CAN manager's own heartbeat settings to show beside the consumer list, lets
        /// the user edit the list, and on OK writes every entry back to the connector.
        /// </summary>
        private void _btHeartbeatProperties_Click(object sender, EventArgs e)
        {
            bool bEnabled = false;
            UInt16 usMyHeartbeatTime = 0;
            UInt16 usMyNodeID = 0;
            UInt16 usConfiguredNodeID = 0;
            Int32 heartbeatTimeMaster = 0;
            bool bChanged = false;

            IDeviceObject conMaster = CANHelper.GetCanOpenManagerDevice(ConnectorEditorFrame.GetAssociatedDeviceObject(false));
            if (conMaster != null)
            {
                IConnector canConnector = CANHelper.GetCANManagerConnector(conMaster);
                if (canConnector != null)
                {
                    if (canConnector.HostParameterSet.Contains(CANConstants.CAN_HEARTBEATENABLE))
                    {
                        IParameter param = canConnector.HostParameterSet.GetParameter(CANConstants.CAN_HEARTBEATENABLE);
                        if (!string.IsNullOrEmpty(param.Value))
                        {
                            Boolean.TryParse(param.Value, out bEnabled);
                        }
                    }

                    if (canConnector.HostParameterSet.Contains(CANConstants.CAN_HEARRTBEATNODEID))
                    {
                        IParameter param = canConnector.HostParameterSet.GetParameter(CANConstants.CAN_HEARRTBEATNODEID);
                        if (!string.IsNullOrEmpty(param.Value))
                        {
                            UInt16.TryParse(param.Value, out usMyNodeID);
                        }
                    }

                    if (canConnector.HostParameterSet.Contains(CANConstants.CAN_HEARRTBEATTIME))
                    {
                        IParameter param = canConnector.HostParameterSet.GetParameter(CANConstants.CAN_HEARRTBEATTIME);
                        if (!string.IsNullOrEmpty(param.Value))
                        {
                            UInt16.TryParse(param.Value, out usMyHeartbeatTime);
                        }
                    }


                    if (canConnector.HostParameterSet.Contains(CANConstants.CAN_HEARRTBEATRATIO))
                    {
                        IParameter param = canConnector.HostParameterSet.GetParameter(CANConstants.CAN_HEARRTBEATRATIO);
                        if (!string.IsNullOrEmpty(param.Value))
                        {
                            UInt16.TryParse(param.Value, out usConfiguredNodeID);
                        }
                    }

                }
                Int64 iCycleTime = CANHelper.GetBusTaskCycleTime(conMaster as IDeviceObject2) / 1000;
                // The master time is the heartbeat time multiplied by the value read from
                // CAN_HEARRTBEATRATIO and divided by 100, then rounded to the bus cycle. Time 200
                // and ratio 125 give 250; with a cycle of 20, 250 % 20 = 10, so (250 + 10) / 20 =
                // 13, and 13 × 20 = 260.
                heartbeatTimeMaster = (usMyHeartbeatTime * usConfiguredNodeID) / 100;

                if (iCycleTime != 0 && heartbeatTimeMaster % iCycleTime != 0)
                {
                    //Round to next full cycletime value
                    heartbeatTimeMaster = (Int32)((heartbeatTimeMaster + iCycleTime / 2) / iCycleTime) * (Int32)iCycleTime;
                }

            }

            using (HeartbeatPropertiesForm form = new HeartbeatPropertiesForm())
            {
                // When the manager's heartbeat is disabled, the node ID and master time are passed
                // as 0.
                form.SetFormData(_heartbeatConsumer, bEnabled ? usMyNodeID : (UInt16)0, bEnabled ? heartbeatTimeMaster : 0);
                if (form.ShowDialog(this) == DialogResult.OK)
                {
                    _heartbeatConsumer = form.GetFormData();
                    bChanged = true;
                    SetProjectChange();
                }
            }
            UpdateHeartbeatNodeguarding();
            if (bChanged)
            {
                IConnector con = SetProjectChange();
                if (con != null)
                {
                    IParameterSet2 paraset2 = null;
                    IStringTable stringTable = null;
                    try
                    {
                        paraset2 = (IParameterSet2)con.HostParameterSet;
                        stringTable = paraset2.StringTable;
                    }
                    catch
                    {

                    }
                    IParameterSection2 paranewsub = null;

                    // New consumer parameters go under CAN-Parameter, Heartbeating,
                    // Heartbeat-Consuming, with each level created when missing. Existing entries
                    // at base + i × 16 are reused; additional entries are added with a struct type
                    // from localTypes only when this section chain exists.
                    IParameterSection2 paranewCAN = GetOrCreateSection(paraset2, null, "CAN-Parameter");
                    if (paranewCAN != null)
                    {
                        IParameterSection2 paranewHeart = GetOrCreateSection(paraset2, paranewCAN, "Heartbeating");
                        if (paranewHeart != null)
                        {
                            paranewsub = GetOrCreateSection(paraset2, paranewHeart, "Heartbeat-Consuming");
                        }
                    }

                    for (int i = 0; i < _heartbeatConsumer.Count; ++i)
                    {
                        HeartbeatProperties item = (HeartbeatProperties)_heartbeatConsumer[i];
                        IParameter param = null;
                        if (con.HostParameterSet.Contains(CANConstants.CAN_DEVICE_HEARTBEATCONSUMER1 + i * 16))
                        {
                            param = con.HostParameterSet.GetParameter(CANConstants.CAN_DEVICE_HEARTBEATCONSUMER1 + i * 16);
                        }
                        else if (paranewsub != null)
                        {
                            IStringRef strComment = stringTable.CreateStringRef("", "", "");
                            string stPrefix = "Heartbeat-Consuming" + i.ToString();
                            IStringRef strName = stringTable.CreateStringRef("", "", stPrefix);
                            param = paraset2.AddParameter(CANConstants.CAN_DEVICE_HEARTBEATCONSUMER1 + i * 16, strName, strComment, AccessRight.read, AccessRight.read,
                                                                    ChannelType.Default, "localTypes:" + CANConstants.CAN_STRUCT_HEARTBEAT, paranewsub);
                        }
                        if (param != null)
                        {
                            // A disabled entry is stored with node ID 0 but keeps its time, while
                            // LoadConfig later derives the enabled state from a non-zero time, not
                            // from the node ID.
                            UInt32 uiNodeId = item.usNodeID;
                            if (!item.bEnabled)
                                uiNodeId = 0;
                            param.SubElements[CANConstants.CAN_HEARTBEAT_CONSUMING_NODE_ID].Value = uiNodeId.ToString();
                            param.SubElements[CANConstants.CAN_HEARTBEAT_CONSUMING_HEARTBEATTIME].Value = item.usHeartbeatTime.ToString();
                        }
                    }
                }
                _check.CheckData();
            }
            // Clearing _bReload here drops any pending reload request.
            _bReload = false;
        }
        /// <summary>
        /// Expert mode is on when either the checkbox or the editor's ExpertPDOSettings flag is
        /// set. Collapsed group boxes and hidden checkboxes hide the advanced settings without
        /// changing their values.
        /// </summary>
        private void ShowExpertSettings()
        {
            bool bShow = _ckbExpert.Checked;
            if (Editor != null)
            {
                if (!bShow)
                    bShow = Editor.ExpertPDOSettings;
            }
            _grEmergency.Collapsed = !bShow;
            _grGuarding.Collapsed = !bShow;
            _grCheckStartup.Collapsed = !bShow;
            _grpTIME.Collapsed = !bShow;

            _ckbOptionalDevice.Visible = bShow;
            _ckbResetNode.Visible = bShow;
            _cbResetSubIndex.Visible = bShow;
            _ckkNoInit.Visible = bShow;
            _btSDOChannelProperties.Visible = bShow;
            UpdateHeartbeatNodeguarding();
            UpdateSDOChannel();
        }

        /// <summary>
        /// Stores the choice in the editor and in an expert-settings parameter, which is created
        /// with download disabled when missing. It then asks the frame to rebuild its pages when
        /// the frame implements IParameterSetEditorFrame2. The parameter is written as "True" or
        /// "False", which LoadConfig reads back with Boolean.TryParse.
        /// </summary>
        private void _ckbExpert_CheckedChanged(object sender, EventArgs e)
        {
            if (Editor != null)
            {
                Editor.ExpertPDOSettings = _ckbExpert.Checked;
                IConnector con = SetProjectChange();

                if (con != null)
                {
                    IParameter param;
                    if (con.HostParameterSet.Contains(CANConstants.CAN_DEVICE_EXPERTSETTINGS))
                    {
                        param = con.HostParameterSet.GetParameter(CANConstants.CAN_DEVICE_EXPERTSETTINGS);
                    }
                    else
                    {
                        param = con.HostParameterSet.AddParameter(CANConstants.CAN_DEVICE_EXPERTSETTINGS, CANConstants.CAN_PARAMETER_EXPERTSETTINGS, default(AccessRight), default(AccessRight), ChannelType.Default, "std:BOOL") as IParameter4;
                        ((IParameter4)param)?.SetDownload(false);
                    }
                    if (param != null)
                        param.Value = _ckbExpert.Checked.ToString();

                    IParameterSetEditorFrame2 frmParam2 = ConnectorEditorFrame as IParameterSetEditorFrame2;
                    if (frmParam2 != null)
                        frmParam2.UpdatePages(Editor);
                }
            }

            ShowExpertSettings();

            _bReload = false;
        }

        /// <summary>
        /// Switches the device's sync type between producing and consuming and revalidates. It then
        /// checks the CAN manager: if the manager's sync type is DISABLED, it is set to
        /// SYNC_CONSUMING through a ModifiableDeviceObjectFromEditor and committed with SetObject.
        /// Errors in the manager part are swallowed.
        /// </summary>
        private void _ckbSyncProducer_CheckedChanged(object sender, EventArgs e)
        {
            IConnector con = SetProjectChange();
            if (con == null)
                return;
            SyncParameters configParam;
            if (CANConfigurationManager.Instance.ReadSyncParameter(con.GetDeviceObject(), out configParam))
            {
                // Sync setting
                if (_ckbSyncProducer.Checked)
                    configParam.eSyncType = SyncType.SYNC_PRODUCING;
                else
                    configParam.eSyncType = SyncType.SYNC_CONSUMING;

                CANConfigurationManager.Instance.SetSyncParameter(con.GetDeviceObject(), configParam);
            }

            _check.CheckData();

            IDeviceObject conManager = CANHelper.GetCanOpenManagerDevice(con?.GetDeviceObject());
            if (conManager == null)
                return;

            // modify sync
            try
            {
                using (ModifiableDeviceObjectFromEditor moddev = new ModifiableDeviceObjectFromEditor(conManager.MetaObject.ProjectHandle, conManager.MetaObject.ObjectGuid, null))
                {
                    SyncParameters syncParam;
                    if (!CANConfigurationManager.Instance.ReadSyncParameter(moddev.Device, out syncParam))
                        return;
                    if (syncParam.eSyncType == SyncType.DISABLED)
                    {
                        syncParam.eSyncType = SyncType.SYNC_CONSUMING;
                        CANConfigurationManager.Instance.SetSyncParameter(moddev.Device, syncParam);
                        moddev.SetObject(true, true);
                    }
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Each of the three startup-check handlers sets the Download flag of its parameter; the
        /// cast to IParameter4 and the null-conditional call skip a parameter that does not provide
        /// that interface.
        /// </summary>
        private void _ckbVendor_CheckedChanged(object sender, EventArgs e)
        {
            IConnector con = SetProjectChange();
            if (con == null)
                return;
            IParameter4 parameter = con.HostParameterSet.GetParameter(PARAMID_VENDORID) as IParameter4;
            parameter?.SetDownload(_ckbVendor.Checked);
        }

        private void _ckbProductNumber_CheckedChanged(object sender, EventArgs e)
        {
            IConnector con = SetProjectChange();
            if (con == null)
                return;
            IParameter4 parameter = con.HostParameterSet.GetParameter(PARAMID_PRODUCTCODE) as IParameter4;
            parameter?.SetDownload(_ckbProductNumber.Checked);
        }

        private void _ckbRevisionNumber_CheckedChanged(object sender, EventArgs e)
        {
            IConnector con = SetProjectChange();
            if (con == null)
                return;
            IParameter4 parameter = con.HostParameterSet.GetParameter(PARAMID_REVISIONNUMBER) as IParameter4;
            parameter?.SetDownload(_ckbRevisionNumber.Checked);
        }

        /// <summary>
        /// Stores the selected reset subindex, creating a read/write USINT parameter in the
        /// CAN-Parameter section when the connector has none. The number is parsed from the item
        /// text after the CheckboxResetSubIndex prefix, so prefix + "003" is stored as "3". Without
        /// the section or a string table, nothing is written.
        /// </summary>
        private void _cbResetIndex_SelectedIndexChanged(object sender, EventArgs e)
        {
            IConnector con = SetProjectChange();
            if (con == null)
                return;
            IParameter param = null;
            if (con.HostParameterSet.Contains(CANConstants.CAN_DEVICE_RESETNODE_SUBINDEX))
                param = con.HostParameterSet.GetParameter(CANConstants.CAN_DEVICE_RESETNODE_SUBINDEX);
            else
            {
                IParameterSet2 paraset2 = null;
                IStringTable stringTable = null;
                try
                {
                    paraset2 = (IParameterSet2)con.HostParameterSet;
                    stringTable = paraset2.StringTable;
                }
                catch
                {
                }
                IParameterSection2 paranewCAN = GetOrCreateSection(paraset2, null, "CAN-Parameter");
                if (paranewCAN != null && stringTable != null)
                {
                    IStringRef strComment = stringTable.CreateStringRef("", "", "SubIndex for reset node");
                    IStringRef strName = stringTable.CreateStringRef("", "", "ResetSubIndex");
                    try
                    {
                        param = paraset2.AddParameter(CANConstants.CAN_DEVICE_RESETNODE_SUBINDEX, strName, strComment, AccessRight.write | AccessRight.read, AccessRight.write | AccessRight.read,
                                                                ChannelType.Default, "std:USINT", paranewCAN);
                    }
                    catch
                    {
                    }
                }
            }
            if (param != null)
            {
                string stValue = _cbResetSubIndex.SelectedItem as string;
                if (stValue != null)
                {
                    int iValue;
                    int.TryParse(stValue.Substring(Strings.CheckboxResetSubIndex.Length), out iValue);
                    param.Value = iValue.ToString();
                }
            }
        }

        /// <summary>
        /// The subindex list is usable only while resetting is checked. Only the change flag is set
        /// here; the reset flag itself is written in Save.
        /// </summary>
        private void _ckbResetNode_CheckedChanged(object sender, EventArgs e)
        {
            _cbResetSubIndex.Enabled = _ckbResetNode.Checked;

            SetProjectChange();
        }

        /// <summary>
        /// Producing and consuming exclude each other through Enabled, and the COB-ID stays
        /// editable while either is checked. The producing-enable sub-element is written as TRUE or
        /// FALSE when present.
        /// </summary>
        private void _chkTIMEProducing_CheckedChanged(object sender, EventArgs e)
        {
            _ckbTIMEConsuming.Enabled = !_ckbTIMEProducing.Checked;
            _numTIMECOBID.Enabled = _ckbTIMEProducing.Checked || _ckbTIMEConsuming.Checked;
            IConnector con = SetProjectChange();
            if (con == null)
                return;
            if (con.HostParameterSet.Contains(CANConstants.CAN_DEVICE_TIMESTAMP))
            {
                IParameter param = con.HostParameterSet.GetParameter(CANConstants.CAN_DEVICE_TIMESTAMP);
                if (param.SubElements.Contains(CANConstants.CAN_TIMESTAMP_TIME_PRODUCING_ENABLE))
                    param.SubElements[CANConstants.CAN_TIMESTAMP_TIME_PRODUCING_ENABLE].Value = (_ckbTIMEProducing.Checked ? "TRUE" : "FALSE");
            }
            _check.CheckData();
        }

        /// <summary>
        /// Mirror of the producing handler for the consuming flag.
        /// </summary>
        private void _chkTIMECONSUMING_CheckedChanged(object sender, EventArgs e)
        {
            _ckbTIMEProducing.Enabled = !_ckbTIMEConsuming.Checked;
            _numTIMECOBID.Enabled = _ckbTIMEProducing.Checked || _ckbTIMEConsuming.Checked;
            IConnector con = SetProjectChange();
            if (con == null)
                return;
            if (con.HostParameterSet.Contains(CANConstants.CAN_DEVICE_TIMESTAMP))
            {
                IParameter param = con.HostParameterSet.GetParameter(CANConstants.CAN_DEVICE_TIMESTAMP);
                if (param.SubElements.Contains(CANConstants.CAN_TIMESTAMP_TIME_CONSUMING_ENABLE))
                    param.SubElements[CANConstants.CAN_TIMESTAMP_TIME_CONSUMING_ENABLE].Value = (_ckbTIMEConsuming.Checked ? "TRUE" : "FALSE");
            }
            _check.CheckData();
        }

        /// <summary>
        /// Writes the COB-ID as decimal text, so 0x100 shown in the hexadecimal control is stored
        /// as "256"; no revalidation follows.
        /// </summary>
        private void _numTIMECOBID_ValueChanged(object sender, EventArgs e)
        {
            IConnector con = SetProjectChange();
            if (con == null)
                return;
            if (con.HostParameterSet.Contains(CANConstants.CAN_DEVICE_TIMESTAMP))
            {
                IParameter param = con.HostParameterSet.GetParameter(CANConstants.CAN_DEVICE_TIMESTAMP);
                if (param.SubElements.Contains(CANConstants.CAN_TIMESTAMP_TIME_PRODUCING_COBID))
                    param.SubElements[CANConstants.CAN_TIMESTAMP_TIME_PRODUCING_COBID].Value = _numTIMECOBID.Value.ToString();
            }
        }

        /// <summary>
        /// Fixed key for this page type, independent of the connector shown.
        /// </summary>
        public string PageIdentifier
        {
            get { return "CANRemotePage"; }
        }

        /// <summary>
        /// Returns a new list on each call that contains only the expert checkbox.
        /// </summary>
        public IList<Control> OnlineModeExcludeList
        {
            get 
            {
                List<Control> list = new List<Control>();
                list.Add(_ckbExpert);
                return list;
            }
        }

        public bool IsOnline { get; set; }

        /// <summary>
        /// The page reports no online mode of its own; the node ID lock is driven by the PLC and
        /// DTM flags instead.
        /// </summary>
        public bool HasOnlineMode 
        {
            get
            {
                return false;
            }
        }

        bool _bIsHidden = true;
        /// <summary>
        /// Showing the page performs the deferred reload requested through _bReload, but only while
        /// offline. While IsOnline is true the flag stays set, and the reload waits for a later
        /// show.
        /// </summary>
        public bool IsHidden
        {
            get
            {
                return _bIsHidden;
            }
            set
            {
                _bIsHidden = value;
                if (_bIsHidden == false && _bReload == true)
                {
                    if (!IsOnline)
                    {
                        Reload();
                        _bReload = false;
                    }
                }
            }
        }

        /// <summary>
        /// Parameter IDs of the vendor, product and revision startup-check entries used by
        /// UpdateStartupChecks and the three checkbox handlers.
        /// </summary>
        private const long PARAMID_VENDORID = 285310992L;
        private const long PARAMID_PRODUCTCODE = 285311008L;
        private const long PARAMID_REVISIONNUMBER = 285311024L;

        /// <summary>
        /// _bReload requests a deferred reload and is set by frame parameter changes and by invalid
        /// EMCY text. _bReloadActive is true only inside Reload and silences SetProjectChange.
        /// </summary>
        bool _bReload = false;
        bool _bReloadActive = false;


        /// <summary>
        /// Support flags from the device's supported-functions parameter; each keeps its last value
        /// when a later load finds its sub-element empty.
        /// </summary>
        bool _bNodeguardingSupported = false;
        bool _bEmcySupported = false;
        bool _bHeartBeatProducingSupported = false;
        bool _bHeartBeatConsumingSupported = false;
        bool _bMultipleSDOChannelsSupported = false;
        bool _bTIMESupported = false;
        /// <summary>
        /// _bChanged and _bNodeIDChanged tell Save(true) that there is something to write; Save
        /// clears both in finally.
        /// </summary>
        bool _bNodeIDChanged = false;
        bool _bChanged = false;
        /// <summary>
        /// Set by LoadSDOChannelConfig when the stored SDO table disagrees with the EDS access
        /// rights.
        /// </summary>
        bool _bSDOChannelPropertiesInvalid = false;
        /// <summary>
        /// GUID of the root object above the device, found once by IsPlcOnline and reused
        /// afterwards.
        /// </summary>
        Guid _guidPlc = Guid.Empty;

        /// <summary>
        /// Heartbeat consumer entries as HeartbeatProperties, indexed like the consumer parameters,
        /// with entry i at base + i × 16. The dialog replaces the whole list.
        /// </summary>
        ArrayList _heartbeatConsumer = new ArrayList();
        /// <summary>
        /// SDO channels, where entry 0 is channel 1 of the device itself. The list is rebuilt by
        /// LoadSDOChannelConfig and replaced by the SDO dialog.
        /// </summary>
        List<SDOChannelProperties> _lChannelPropertiesList = new List<SDOChannelProperties>();

        #region GUI-Members
        private ExpandableGroupBox _grGeneral;
        private Label label1;
        private CheckBox _ckkNoInit;
        private CheckBox _ckbOptionalDevice;
        private CheckBox _ckbResetNode;
        private ExpandableGroupBox _grGuarding;
        private CheckBox _ckbEnableEmergency;
        private Label label5;
        private TextBox _tbEmergency;
        private ExpandableGroupBox _grEmergency;
        private CheckBox _cbAutoConfig;
        private System.Windows.Forms.ErrorProvider _errorProvider;
        private NumericUpDown _numNodeId;
        private PELTELOR.ElreVia.DeviceEditorCANbus.Controls.HighQualitySmoothPictureBox pictureBox1;
        private CheckBox _ckbExpert;
        private CheckBox _ckbSyncProducer;
        private Button _btSDOChannelProperties;
        private ExpandableGroupBox _grCheckStartup;
        private ExpandableGroupBox _grpTIME;
        private NumericUpDown _numTIMECOBID;
        private Label label7;
        private CheckBox _ckbTIMEProducing;
        private Label label4;
        private CheckBox _ckbTIMEConsuming;
        private CheckBox _ckbProductNumber;
        private CheckBox _ckbVendor;
        private CheckBox _ckbRevisionNumber;
        private Button _btHeartbeatProperties;
        private Panel _pnlNodeguarding;
        private NumericUpDown _numLifeTimeFactor;
        private Label label3;
        private NumericUpDown _numGuardTime;
        private Label label2;
        private CheckBox _ckbEnableNodeguard;
        private Panel _pnlHeartbeat;
        private NumericUpDown _numHeartbeatProducerTime;
        private Label label6;
        private CheckBox _ckbEnableHeartbeatGeneration;
        private TableLayoutPanel tableLayoutPanel1;
        private Panel panel1;
        private ToolTip _toolTip;
        private IContainer components;
        private ComboBox _cbResetSubIndex;
        /// <summary>
        /// Set once any 0x1011 subindex has been found; it decides whether the reset checkbox and
        /// the subindex list can be enabled.
        /// </summary>
        private bool _bResetAvailable = false;
        private IConnectorEditorFrame _ParentFrame;
        /// <summary>
        /// _bPlcOnline and _bDtmOnline together lock the node ID through UpdateControlStates.
        /// </summary>
        private bool _bPlcOnline = false;
        private bool _bDtmOnline = false;
        /// <summary>
        /// Validation helper used through CheckData after writes, and for the free and conflicting
        /// node IDs shown in the SDO dialog.
        /// </summary>
        private readonly CheckCANbusSettings _check = new CheckCANbusSettings();
        #endregion

        /// <summary>
        /// Owner drawing is switched on at load, so DrawItem can show a tooltip for the highlighted
        /// entry while the list is open.
        /// </summary>
        private void RemoteDeviceEditorPage_Load(object sender, EventArgs e)
        {
            _cbResetSubIndex.DrawMode = DrawMode.OwnerDrawFixed;
            _cbResetSubIndex.DrawItem += new DrawItemEventHandler(_cbResetSubIndex_DrawItem);
        }

        /// <summary>
        /// Draws each item as plain text in the item's fore color. While the list is dropped down,
        /// the selected item also shows a tooltip at its lower-right corner, looked up from the
        /// combo box's Text.
        /// </summary>
        void _cbResetSubIndex_DrawItem(object sender, DrawItemEventArgs e)
        {
            if (e.Index < 0)
                return;
            string stText = _cbResetSubIndex.GetItemText(_cbResetSubIndex.Items[e.Index]);
            e.DrawBackground();

            using (SolidBrush skinBrush = new SolidBrush(e.ForeColor))
            {
                e.Graphics.DrawString(stText, e.Font, skinBrush, e.Bounds);
            }

            if (((e.State & DrawItemState.Selected) == DrawItemState.Selected) && _cbResetSubIndex.DroppedDown)
            {
                string stTooltip1 = GetResetSubIndexTooltip(_cbResetSubIndex.Text);

                if (!String.IsNullOrEmpty(stTooltip1))
                {
                    _toolTip.Show(stTooltip1, _cbResetSubIndex, e.Bounds.Right, e.Bounds.Bottom);
                }
            }

            e.DrawFocusRectangle();
        }

        /// <summary>
        /// The tooltip is hidden when the list closes, when focus leaves and when the mouse leaves
        /// the combo box.
        /// </summary>
        private void _cbResetSubIndex_DropDownClosed(object sender, EventArgs e)
        {
            _toolTip.Hide(_cbResetSubIndex);
        }

        private void _cbResetSubIndex_Leave(object sender, EventArgs e)
        {
            _toolTip.Hide(_cbResetSubIndex);
        }

        /// <summary>
        /// Hover shows the tooltip of the current selection to the right of the closed combo box;
        /// while the list is open, DrawItem shows it instead.
        /// </summary>
        private void _cbResetSubIndex_MouseHover(object sender, EventArgs e)
        {
            if (!_cbResetSubIndex.DroppedDown)
            {
                string stTooltip1 = GetResetSubIndexTooltip(_cbResetSubIndex.Text);

                if (!String.IsNullOrEmpty(stTooltip1))
                {
                    _toolTip.Show(stTooltip1, _cbResetSubIndex, _cbResetSubIndex.Width, 0);
                }
            }
        }

        private void _cbResetSubIndex_MouseLeave(object sender, EventArgs e)
        {
            _toolTip.Hide(_cbResetSubIndex);
        }

        /// <summary>
        /// Gets the tooltip fpr ResetSubIndex.
        /// </summary>
        /// <param name="stValue">The stValue.</param>
        string GetResetSubIndexTooltip(string stValue)
        {
            // Parses the number after the CheckboxResetSubIndex prefix. Subindexes 1, 2 and 3 have
            // their own texts, and any other number gets the default text. Empty text, or a suffix
            // that is not a number, returns an empty string, which callers treat as no tooltip.
            string stTooltip = string.Empty;
            int iValue;
            if (!String.IsNullOrEmpty(stValue) && int.TryParse(stValue.Substring(Strings.CheckboxResetSubIndex.Length), out iValue))
            {
                switch (iValue)
                {
                    case 1:
                        stTooltip = Strings.ResetSubTooltip1;
                        break;
                    case 2:
                        stTooltip = Strings.ResetSubTooltip2;
                        break;
                    case 3:
                        stTooltip = Strings.ResetSubTooltip3;
                        break;
                    default:
                        stTooltip = Strings.ResetSubTooltipDefault;
                        break;
                }
            }
            return stTooltip;
        }

        /// <summary>
        /// Shared EnabledChanged handler; it passes the control whose Enabled state changed to the
        /// UpdateEnableFlag extension.
        /// </summary>
        private void OnEnabledChanged(object sender, EventArgs e)
        {
            if(sender is Control)
            {
                ((Control)sender).UpdateEnableFlag();
            }
        }
    }
}

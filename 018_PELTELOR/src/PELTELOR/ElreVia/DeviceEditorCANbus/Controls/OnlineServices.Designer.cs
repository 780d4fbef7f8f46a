using System;
using System.Windows.Forms;
using System.Diagnostics;
using System.Resources;
using System.Xml.Serialization;
using Microsoft.Win32;
using Microsoft.CSharp;
using Microsoft.VisualBasic;
using PELTELOR.ElreVia;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Multiprojects;
using PELTELOR.ElreVia.Core.Texts;
using PELTELOR.ElreVia.Core.Projects;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Core.Utilities;
using PELTELOR.ElreVia.Core.TextSubst;
using PELTELOR.ElreVia.ControlsContrib;
using PELTELOR.ElreVia.Controls;
using PELTELOR.ElreVia.FdtIntegration;
using global::PELTELOR.ElreVia.FdtCommunicationManager;
using PELTELOR.ElreVia.CANopenCommon;
using PELTELOR.ElreVia.CANopenCommon.Controls;
using PELTELOR.ElreVia.LibManObject;

namespace PELTELOR.ElreVia.DeviceEditorCANbus.Controls
{
    public class OnlineServices : UserControl
    {

        CANopenOnlineService _onlineService = null;
        private readonly uint _uiNetworkID;

        // Master object, which is also the associated device object, that means it’s the root device object of a CANopen device like a ducer
        private readonly IDeviceObject _master;
        private readonly IOnlineDevice _onlineDevice;
        private readonly CANopenStatusPageAdditionalControl _editor;
        private readonly object _connectObject = new object();
        private bool _bShared = true;

        public OnlineServices(CANopenStatusPageAdditionalControl editor)
        {
            _editor = editor;
            InitializeComponent();

            //assumption: the editor is a connectoreditorframe
            IDeviceObject associatedDevObj = editor.ConnectorEditorFrame.GetAssociatedDeviceObject(false);  //not online environment
            _master = CANHelper.GetCANBusDevice(associatedDevObj);
            _onlineDevice = this.GetOnlineDevice(_master);

            //get network ID over CAN bus.Use library service here
            _uiNetworkID = CANopenFDTService.GetCANNetworkIdFrom(associatedDevObj, _master);

            IConnector con = CANHelper.GetRemoteDeviceConnector(associatedDevObj);
            if (con != null && con.HostParameterSet.Contains(CANConstants.CAN_SDOCHANNEL_CONFIGLENGTH) && LibrarySupportsSecondSdoChannel(_master))
            {
                uint uiChannelToUse = GetSdoChannelToUse(con);
                _uiNetworkID = SetSdoChannelToNetworkID(_uiNetworkID, uiChannelToUse);
            }
        }

        protected override void OnHandleCreated(EventArgs e)
        {
            base.OnHandleCreated(e);

            this._numSdoIndex.Maximum = 0xFFFF;
            this._numSdoIndex.Minimum = 0;
            this._numSdoIndex.Increment = 1;

            this._numSdoSubIndex.Maximum = 0xFF;
            this._numSdoSubIndex.Minimum = 0;

            this._numBitLength.Minimum = 8;
            this._numBitLength.Maximum = 32;
            this._numBitLength.Increment = 8;
        }

        protected override void OnHandleDestroyed(EventArgs e)
        {
            base.OnHandleDestroyed(e);
            if (_onlineDevice != null && _onlineDevice.IsConnected)
            {
                this.Disconnect();
            }

        }

        private IOnlineDevice GetOnlineDevice(IDeviceObject masterDevice)
        {
            if (masterDevice != null)
            {
                if (masterDevice.MetaObject.ParentObjectGuid == Guid.Empty)
                {
                    return APEnvironment.OnlineMgr.GetOnlineDevice(masterDevice.MetaObject.ObjectGuid);
                }
                else
                {
                    // We need the device online state directly. So ask for online devices of the project.
                    // ask the meta object stub to improve performance
                    IMetaObjectStub metaStub = APEnvironment.ObjectMgr.GetMetaObjectStub(masterDevice.MetaObject.ProjectHandle, masterDevice.MetaObject.ParentObjectGuid);
                    while (metaStub.ParentObjectGuid != Guid.Empty)
                    {
                        metaStub = APEnvironment.ObjectMgr.GetMetaObjectStub(metaStub.ProjectHandle, metaStub.ParentObjectGuid);
                    }
                    return APEnvironment.OnlineMgr.GetOnlineDevice(metaStub.ObjectGuid);
                }
            }
            return null;
        }

        private void Connect()
        {
            System.Diagnostics.Debug.Assert(_onlineDevice != null, "Online device for CANopen Online Service is null");
            if (_onlineDevice.IsConnected)
            {
                return;
            }

            IOnlineDevice3 od3 = _onlineDevice as IOnlineDevice3;
            if (od3 != null)
            {
                // Try shared connect
                try
                {
                    if (!od3.IsConnected)
                    {
                        od3.SharedConnect(_connectObject);
                        _bShared = true;
                    }

                    // not connected => try simple connect
                    if (!od3.IsConnected)
                    {
                        _bShared = false;
                        od3.Connect();
                    }
                }
                catch
                {
                }
            }
        }

        private void Disconnect()
        {
            System.Diagnostics.Debug.Assert(_onlineDevice != null, "Online device for CANopen Online Service is null");
            if (!_onlineDevice.IsConnected)
            {
                return;
            }
            if (_connectObject != null)
            {
                IOnlineDevice3 od3 = _onlineDevice as IOnlineDevice3;
                if (od3 != null)
                {
                    od3.SharedDisconnect(_connectObject);
                }
            }
            else
            {
                if (!_bShared)
                {
                    _onlineDevice.Disconnect();
                }
            }

        }


        /// <summary>
        /// Get the device object associated with this OnlineServices control
        /// </summary>
        private IDeviceObject GetDevice
        {
            get
            {
                return _editor.ConnectorEditorFrame.GetAssociatedDeviceObject(false);
            }
        }


        /// <summary>
        /// Analyze selected connector to obtain node ID of the slave device.
        /// </summary>
        /// <returns>The id.</returns>
        private byte GetNodeId()
        {
            byte byNodeId = 0;

            // NodeID resolves
            IConverterFromIEC cfi = APEnvironment.LanguageModelMgr.GetConverterFromIEC();
            TypeClass tcValueClass;
            object oValueObject;

            IConnector con = CANHelper.GetRemoteDeviceConnector(this.GetDevice);
            // It’s a CANopen device connector, get the NodeId
            if (con != null && con.HostParameterSet.Contains(CANConstants.CAN_DEVICE_NODEID))
            {
                String sValue = con.HostParameterSet.GetParameter(CANConstants.CAN_DEVICE_NODEID).Value;
                if (sValue != null && !sValue.Equals(""))
                {
                    try
                    {
                        cfi.GetInteger(sValue, out oValueObject, out tcValueClass);
                        byNodeId = Convert.ToByte(oValueObject);
                    }
                    catch
                    {
                    }
                }
            }

            return (byte)byNodeId;
        }


        /// <summary>
        /// Get the SDO channel to use.
        /// </summary>
        /// 
        /// <returns>0 for using the standard SDO which is also compatible with older libraries or
        /// channel >=  1 to use secondary SDO channels.</returns>
        internal static uint GetSdoChannelToUse(IConnector con)
        {
            if (!con.HostParameterSet.Contains(CANConstants.CAN_SDOCHANNEL_CONFIGLENGTH))
            {
                return 0;
            }

            try
            {
                int iValueLength = 0;
                byte[] acValue = null;

                iValueLength = Convert.ToInt32(con.HostParameterSet.GetParameter(CANConstants.CAN_SDOCHANNEL_CONFIGLENGTH).Value);
                if (iValueLength >= 4)
                {
                    return 0;
                }

                IParameter oConfigurationParameter = con.HostParameterSet.GetParameter(CANConstants.CAN_SDOCHANNEL_CONFIG);
                if (oConfigurationParameter != null)
                {
                    acValue = ConvertHelper.ConvertStringToArray(oConfigurationParameter.Value, iValueLength);
                    if ((acValue != null))
                    {
                        for (uint uiChannelIndex = 0; uiChannelIndex < iValueLength; uiChannelIndex++)
                        {
                            if (uiChannelIndex < acValue.Length && acValue[uiChannelIndex] != 0)
                            {
                                return uiChannelIndex + 1;
                            }
                        }
                    }
                }
                return 0;
            }
            catch (Exception ex)
            {
                Debug.WriteLine("Failed to get the SDO channel to use: " + ex.Message);
            }

            return 0;
        }


        /// <summary>
        /// Check if the library of the given device supports more than one SDO channel.
        /// </summary>
        /// 
        /// <param name="deviceObject">The device object to check.</param>
        /// 
        /// <returns>Returns true, if the library supports a variable number of channels.</returns>
        internal static bool LibrarySupportsSecondSdoChannel(IDeviceObject deviceObject)
        {
            if (deviceObject != null)
            {
                string requiredLibrary = CANConstants.REQUIREDLIB_FDT_CANOPEN_DRIVER + ", * ("
                    + CANConstants.REQUIREDLIB_VENDOR_3S + ")";

                IManagedLibraryRepository usedRepository;
                IManagedLibrary usedLibrary = APEnvironment.ManagedLibraryMgr.FindLibrary(requiredLibrary, out usedRepository);
                if (usedLibrary != null && usedLibrary.Version >= CANConstants.REQUIREDLIB_FDT_CANOPEN_DRIVER_VERSION)
                {
                    return true;
                }
            }

            return false;
        }


        /// <summary>
        /// Calculate an updated network ID using the given SDO channel.
        /// </summary>
        /// 
        /// <returns>channel 0 for using the standard SDO which is also compatible with older libraries or
        /// channel >= 1 to use secondary SDO channels.</returns>
        internal static uint SetSdoChannelToNetworkID(uint uiNetworkID, uint uiSdoChannelToUse)
        {
            if (uiSdoChannelToUse > 0 && uiNetworkID < 64)
            {
                return uiNetworkID + (uiSdoChannelToUse << 6);
            }

            return uiNetworkID;
        }


        private void SendNMTservice(CanOpenNmtTypes nmtservice)
        {
            byte byNodeId = GetNodeId();
            if (_master != null)
            {
                try
                {
                    if (_onlineService == null)
                    {
                        _onlineService = new CANopenOnlineService(_master, _uiNetworkID, _onlineDevice);
                    }

                    Connect();
                    _onlineService.CANopenNMTService(byNodeId, Guid.NewGuid(), nmtservice,
                    new AsyncCallback(this.SdoServiceFinished));

                }
                catch (Exception ex)
                {
                    System.Diagnostics.Debug.WriteLine(ex.Message);
                }
            }
        }


        /// <summary>
        /// The delegate method to notify the finished asynchronous SDO service
        /// </summary>
        /// <param name="result"></param>
        public void SdoServiceFinished(IAsyncResult result)
        {
            if (APEnvironment.FrameForm.InvokeRequired)
            {
                APEnvironment.Engine.InvokeInPrimaryThread(new FinishInPrimaryDelegate(this.FinishInPrimary), new object[] { result }, false);
            }
            else
            {
                this.FinishInPrimary(result);
            }
        }

        public delegate void FinishInPrimaryDelegate(IAsyncResult result);

        private void FinishInPrimary(IAsyncResult result)
        {
            if (result != null)
            {
                IFdtService srv = result.AsyncState as IFdtService;
                if (srv != null)
                {
                    // check for errors
                    if (srv.ServiceResult == FdtServiceResults.UnknownService)
                    {
                        APEnvironment.Engine.MessageService.Error(Strings.Error_Unkown_service);
                        return;
                    }

                    if (srv.ServiceResult == FdtServiceResults.LicenseMissing)
                    {
                        APEnvironment.Engine.MessageService.Error(Strings.Error_NoLicense);
                        return;
                    }

                    if (srv.ServiceResult == FdtServiceResults.FdtIsBlocked)
                    {
                        APEnvironment.Engine.MessageService.Error(Strings.Error_FDT_Blocked);
                        return;
                    }

                    if (srv.ServiceResult == FdtServiceResults.FdtIsBusy)
                    {
                        APEnvironment.Engine.MessageService.Error(Strings.Error_FDT_Busy);
                        return;
                    }

                    if (srv.ServiceResult == FdtServiceResults.Success)
                    {
                        CANopenSDOService sdosrv = srv.FieldbusService as CANopenSDOService;
                        if (sdosrv != null)
                        {
                            if (sdosrv.sdoCommand == CANopenSdoCommands.SDOREADRESPONSE)
                            {
                                if (sdosrv.byData.Length > 0)
                                {
                                    if (sdosrv.byData.Length <= 4)
                                    {
                                        ulong ulValue = 0;
                                        for (int i = sdosrv.byData.Length - 1; i >= 0; i--)
                                        {
                                            ulValue <<= 8;
                                            ulValue |= sdosrv.byData[i];
                                        }
                                        _tbSDOResult.Text = ulValue + "= 16#" + ulValue.ToString("X");
                                    }
                                    else
                                    {   //'>4' bytes are always octet_strings -> return hex string
                                        _tbSDOResult.Text = ConvertHelper.ToBinHexString(sdosrv.byData);
                                    }
                                }
                            }

                            if (sdosrv.sdoCommand == CANopenSdoCommands.SDOWRITERESPONSE) //SDO Write Done message"
                            {
                                _tbSDOResult.Text = Strings.Error_SDOWrite_OK;
                            }

                            if (sdosrv.sdoCommand == CANopenSdoCommands.SDOERROR)
                            {
                                ulong ulValue = 0;
                                if (sdosrv.byData != null && sdosrv.byData.Length > 0)
                                {
                                    for (int i = sdosrv.byData.Length - 1; i >= 0; i--)
                                    {
                                        ulValue <<= 8;
                                        ulValue |= sdosrv.byData[i];
                                    }
                                }

                                if (ulValue == CANConstants.SDO_PROTOCOL_TIMEOUT || ulValue == 0)
                                {
                                    _tbSDOResult.Text = String.Format(Strings.Error_SDOErrorTimeout, ulValue.ToString("X"));
                                }
                                else
                                {
                                    _tbSDOResult.Text = String.Format(Strings.Error_SDOError, ulValue.ToString("X"));
                                }
                            }
                        }
                    }
                }
            }
            else
            {
                _tbSDOResult.Text = Strings.Error_NoConnection;
            }
        }


        private bool IsOnlineBusAccessAllowed()
        {
            bool bCheckOk = false;

            try
            {
                IMetaObject idcObject = APEnvironment.ObjectMgr.GetObjectToRead(_editor.ConnectorEditorFrame.Editor.ProjectHandle, _editor.ConnectorEditorFrame.Editor.ObjectGuid);
                IDeviceObject deviceObject = PELTELOR.ElreVia.CANopenCommon.DeviceObjectHelper.GetDeviceObject(idcObject);
                if (deviceObject == null)
                {
                    return bCheckOk;
                }

                foreach (IConnector con in deviceObject.Connectors)
                {
                    if (con.ConnectorRole == ConnectorRole.Child && con.ModuleType == CANConstants.REMOTE_DEVICE)
                    {
                        if (con.HostParameterSet.Contains(CANConstants.CAN_DEVICE_EXPERTSETTINGS))
                        {
                            string strValue = con.HostParameterSet.GetParameter(CANConstants.CAN_DEVICE_EXPERTSETTINGS).Value;
                            if (!string.IsNullOrEmpty(strValue) && !bool.TryParse(strValue, out bCheckOk))
                            {
                                bCheckOk = false;
                            }
                        }

                        break;
                    }
                }

                if (bCheckOk)
                {
                    IFdtIntegration4 fdtIntegration = APEnvironment.FdtIntegrationOrNull;
                    if (fdtIntegration != null && fdtIntegration.IsObjectDtmEnabled(deviceObject.MetaObject.ProjectHandle, deviceObject.MetaObject.ObjectGuid))
                    {

                        string strDtmState = fdtIntegration.GetDtmStateString(deviceObject.MetaObject.ProjectHandle, deviceObject.MetaObject.ObjectGuid);
                        if (strDtmState == DtmState.GotOnlineAccess.ToString()
                            || strDtmState == DtmState.TakenOnlineAccess.ToString()
                            || strDtmState == DtmState.OnlineAccessBlocked.ToString()
                            || strDtmState == DtmState.OnlineAccessRestricted.ToString()
                            || strDtmState == DtmState.TakenOnlineProjectAccess.ToString())
                        {
                            _tbSDOResult.Text = Strings.ErrorOnlineServicesNotPossibleDtmIsOnline;
                            bCheckOk = false;
                        }
                    }

                }
                else
                {
                    _tbSDOResult.Text = Strings.ErrorOnlineServicesNotPossibleNoExpertMode;
                }

                return bCheckOk;

            }
            catch { }
            return bCheckOk;
        }

        private void _btStart_Click(object sender, EventArgs e)
        {
            if (this.IsOnlineBusAccessAllowed())
            {
                this.SendNMTservice(CanOpenNmtTypes.STARTNODE);
            }
        }

        private void _btStop_Click(object sender, EventArgs e)
        {
            if (this.IsOnlineBusAccessAllowed())
            {
                this.SendNMTservice(CanOpenNmtTypes.STOPNODE);
            }
        }

        private void _btPreOp_Click(object sender, EventArgs e)
        {
            if (this.IsOnlineBusAccessAllowed())
            {
                this.SendNMTservice(CanOpenNmtTypes.ENTERPREOPERATIONAL);
            }
        }

        private void _btResetNode_Click(object sender, EventArgs e)
        {
            if (this.IsOnlineBusAccessAllowed())
            {
                this.SendNMTservice(CanOpenNmtTypes.RESETNODE);
            }
        }

        private void _btResetCom_Click(object sender, EventArgs e)
        {
            if (this.IsOnlineBusAccessAllowed())
            {
                this.SendNMTservice(CanOpenNmtTypes.RESETCOMMUNICATION);
            }
        }

        private void _btReadSdo_Click(object sender, EventArgs e)
        {
            if (!this.IsOnlineBusAccessAllowed())
            {
                return;
            }

            _tbSDOResult.Text = string.Empty;

            try
            {
                ushort uiIndex = (ushort)_numSdoIndex.Value;
                byte bySubIndex = (byte)_numSdoSubIndex.Value;
                byte byNodeId = GetNodeId();
                if (_master != null)
                {
                    if (_onlineService == null)
                    {
                        _onlineService = new CANopenOnlineService(_master, _uiNetworkID, _onlineDevice);
                    }

                    try
                    {
                        Connect();
                        _onlineService.CANopenSdoRead(byNodeId, Guid.NewGuid(), 0, 0, uiIndex, bySubIndex, new AsyncCallback(this.SdoServiceFinished));
                    }
                    catch (SystemException ex)
                    {
                        APEnvironment.Engine.MessageService.Error(ex.Message);
                    }
                    catch
                    {
                    }
                }
            }
            catch
            {
            }
        }

        private void _btWriteSdo_Click(object sender, EventArgs e)
        {
            if (!this.IsOnlineBusAccessAllowed())
            {
                return;
            }

            _tbSDOResult.Text = string.Empty;

            try
            {
                ushort uiIndex = (ushort)_numSdoIndex.Value;
                byte bySubIndex = (byte)_numSdoSubIndex.Value;

                byte byLength = (byte)(this._numBitLength.Value / 8);
                byte[] aValue = new byte[byLength];
                uint uiValue = (uint)this._numSdoDataHex.Value;
                for (int i = 0; i < byLength; i++)
                {
                    aValue[i] = (byte)(uiValue & (uint)0xFF);
                    uiValue >>= 8;
                }

                byte byNodeId = GetNodeId();
                if (_master != null)
                {
                    if (_onlineService == null)
                    {
                        _onlineService = new CANopenOnlineService(_master, _uiNetworkID, _onlineDevice);
                    }

                    try
                    {
                        Connect();
                        _onlineService.CANopenSdoWrite(byNodeId, Guid.NewGuid(), 0, 0, uiIndex, bySubIndex, aValue, new AsyncCallback(this.SdoServiceFinished));
                    }
                    catch (SystemException ex)
                    {
                        APEnvironment.Engine.MessageService.Error(ex.Message);
                    }
                    catch
                    {

                    }
                }
            }
            catch
            {

            }
        }

        private void _numSdoDataDec_ValueChanged(object sender, EventArgs e)
        {
            if (this._numSdoDataDec.Value != this._numSdoDataHex.Value)
            {
                this._numSdoDataHex.Value = this._numSdoDataDec.Value;
            }
        }

        private void _numSdoDataHex_ValueChanged(object sender, EventArgs e)
        {
            if (this._numSdoDataDec.Value != this._numSdoDataHex.Value)
            {
                this._numSdoDataDec.Value = this._numSdoDataHex.Value;
            }
        }

        private void _numBitLength_ValueChanged(object sender, EventArgs e)
        {
            byte byLength = (byte)this._numBitLength.Value;
            if (byLength < 8)
            {
                byLength = 8;
            }
            if (byLength > 32)
            {
                byLength = 32;
            }

            byLength = (byte)(byLength / 8 * 8);

            uint max = 0xFFFFFFFF >> (32 - byLength);

            this._numSdoDataHex.Maximum = max;
            this._numSdoDataHex.Minimum = 0;
            this._numSdoDataHex.Increment = 0x100;
            this._numSdoDataDec.Maximum = max;
            this._numSdoDataDec.Minimum = 0;
            this._numSdoDataDec.Increment = 100;

            this._numBitLength.Value = (decimal)byLength;
        }

        private void OnVisibleChanged(object sender, EventArgs e)
        {
            if (_tbSDOResult.Text == Strings.ErrorOnlineServicesNotPossibleNoExpertMode)
            {
                _tbSDOResult.Text = string.Empty;
            }

            APEnvironment.Engine.EditorManager.SaveEditor(_editor.ConnectorEditorFrame.Editor, true);

            UpdateControlStates(IsOnlineBusAccessAllowed());
        }

        private void UpdateControlStates(bool bEnabled)
        {
            _numBitLength.Enabled = bEnabled;
            _numSdoDataDec.Enabled = bEnabled;
            _numSdoDataHex.Enabled = bEnabled;
            _numSdoSubIndex.Enabled = bEnabled;
            _numSdoIndex.Enabled = bEnabled;
            _btPreOp.Enabled = bEnabled;
            _btReadSdo.Enabled = bEnabled;
            _btResetCom.Enabled = bEnabled;
            _btResetNode.Enabled = bEnabled;
            _btStart.Enabled = bEnabled;
            _btStop.Enabled = bEnabled;
            _btWriteSdo.Enabled = bEnabled;
            _tbSDOResult.Enabled = bEnabled;
        }

        #region Component Designer generated code

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(OnlineServices));
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this._btResetCom = new System.Windows.Forms.Button();
            this._btResetNode = new System.Windows.Forms.Button();
            this._btPreOp = new System.Windows.Forms.Button();
            this._btStop = new System.Windows.Forms.Button();
            this._btStart = new System.Windows.Forms.Button();
            this.groupBox3 = new System.Windows.Forms.GroupBox();
            this.label9 = new System.Windows.Forms.Label();
            this._numBitLength = new PELTELOR.ElreVia.CANopenCommon.Controls.NumericalHexControl();
            this._numSdoDataHex = new PELTELOR.ElreVia.CANopenCommon.Controls.NumericalHexControl();
            this.label8 = new System.Windows.Forms.Label();
            this.label7 = new System.Windows.Forms.Label();
            this._numSdoDataDec = new System.Windows.Forms.NumericUpDown();
            this.label3 = new System.Windows.Forms.Label();
            this._tbSDOResult = new System.Windows.Forms.TextBox();
            this.label2 = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this._numSdoSubIndex = new PELTELOR.ElreVia.CANopenCommon.Controls.NumericalHexControl();
            this._numSdoIndex = new PELTELOR.ElreVia.CANopenCommon.Controls.NumericalHexControl();
            this._btReadSdo = new System.Windows.Forms.Button();
            this._btWriteSdo = new System.Windows.Forms.Button();
            this.panel1 = new System.Windows.Forms.Panel();
            this.groupBox1.SuspendLayout();
            this.groupBox3.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this._numBitLength)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._numSdoDataHex)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._numSdoDataDec)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._numSdoSubIndex)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._numSdoIndex)).BeginInit();
            this.panel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // groupBox1
            // 
            resources.ApplyResources(this.groupBox1, "groupBox1");
            this.groupBox1.Controls.Add(this._btResetCom);
            this.groupBox1.Controls.Add(this._btResetNode);
            this.groupBox1.Controls.Add(this._btPreOp);
            this.groupBox1.Controls.Add(this._btStop);
            this.groupBox1.Controls.Add(this._btStart);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.TabStop = false;
            // 
            // _btResetCom
            // 
            resources.ApplyResources(this._btResetCom, "_btResetCom");
            this._btResetCom.Name = "_btResetCom";
            this._btResetCom.UseVisualStyleBackColor = true;
            this._btResetCom.Click += new System.EventHandler(this._btResetCom_Click);
            // 
            // _btResetNode
            // 
            resources.ApplyResources(this._btResetNode, "_btResetNode");
            this._btResetNode.Name = "_btResetNode";
            this._btResetNode.UseVisualStyleBackColor = true;
            this._btResetNode.Click += new System.EventHandler(this._btResetNode_Click);
            // 
            // _btPreOp
            // 
            resources.ApplyResources(this._btPreOp, "_btPreOp");
            this._btPreOp.Name = "_btPreOp";
            this._btPreOp.UseVisualStyleBackColor = true;
            this._btPreOp.Click += new System.EventHandler(this._btPreOp_Click);
            // 
            // _btStop
            // 
            resources.ApplyResources(this._btStop, "_btStop");
            this._btStop.Name = "_btStop";
            this._btStop.UseVisualStyleBackColor = true;
            this._btStop.Click += new System.EventHandler(this._btStop_Click);
            // 
            // _btStart
            // 
            resources.ApplyResources(this._btStart, "_btStart");
            this._btStart.Name = "_btStart";
            this._btStart.UseVisualStyleBackColor = true;
            this._btStart.Click += new System.EventHandler(this._btStart_Click);
            // 
            // groupBox3
            // 
            resources.ApplyResources(this.groupBox3, "groupBox3");
            this.groupBox3.Controls.Add(this.label9);
            this.groupBox3.Controls.Add(this._numBitLength);
            this.groupBox3.Controls.Add(this._numSdoDataHex);
            this.groupBox3.Controls.Add(this.label8);
            this.groupBox3.Controls.Add(this.label7);
            this.groupBox3.Controls.Add(this._numSdoDataDec);
            this.groupBox3.Controls.Add(this.label3);
            this.groupBox3.Controls.Add(this._tbSDOResult);
            this.groupBox3.Controls.Add(this.label2);
            this.groupBox3.Controls.Add(this.label1);
            this.groupBox3.Controls.Add(this._numSdoSubIndex);
            this.groupBox3.Controls.Add(this._numSdoIndex);
            this.groupBox3.Controls.Add(this._btReadSdo);
            this.groupBox3.Controls.Add(this._btWriteSdo);
            this.groupBox3.Name = "groupBox3";
            this.groupBox3.TabStop = false;
            // 
            // label9
            // 
            resources.ApplyResources(this.label9, "label9");
            this.label9.Name = "label9";
            // 
            // _numBitLength
            // 
            resources.ApplyResources(this._numBitLength, "_numBitLength");
            this._numBitLength.Name = "_numBitLength";
            this._numBitLength.ValueChanged += new System.EventHandler(this._numBitLength_ValueChanged);
            // 
            // _numSdoDataHex
            // 
            this._numSdoDataHex.Hexadecimal = true;
            resources.ApplyResources(this._numSdoDataHex, "_numSdoDataHex");
            this._numSdoDataHex.Name = "_numSdoDataHex";
            this._numSdoDataHex.ValueChanged += new System.EventHandler(this._numSdoDataHex_ValueChanged);
            // 
            // label8
            // 
            resources.ApplyResources(this.label8, "label8");
            this.label8.Name = "label8";
            // 
            // label7
            // 
            resources.ApplyResources(this.label7, "label7");
            this.label7.Name = "label7";
            // 
            // _numSdoDataDec
            // 
            resources.ApplyResources(this._numSdoDataDec, "_numSdoDataDec");
            this._numSdoDataDec.Name = "_numSdoDataDec";
            this._numSdoDataDec.ValueChanged += new System.EventHandler(this._numSdoDataDec_ValueChanged);
            // 
            // label3
            // 
            resources.ApplyResources(this.label3, "label3");
            this.label3.Name = "label3";
            // 
            // _tbSDOResult
            // 
            resources.ApplyResources(this._tbSDOResult, "_tbSDOResult");
            this._tbSDOResult.Name = "_tbSDOResult";
            this._tbSDOResult.ReadOnly = true;
            // 
            // label2
            // 
            resources.ApplyResources(this.label2, "label2");
            this.label2.Name = "label2";
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // _numSdoSubIndex
            // 
            this._numSdoSubIndex.Hexadecimal = true;
            resources.ApplyResources(this._numSdoSubIndex, "_numSdoSubIndex");
            this._numSdoSubIndex.Name = "_numSdoSubIndex";
            // 
            // _numSdoIndex
            // 
            this._numSdoIndex.Hexadecimal = true;
            resources.ApplyResources(this._numSdoIndex, "_numSdoIndex");
            this._numSdoIndex.Name = "_numSdoIndex";
            this._numSdoIndex.Value = new decimal(new int[] {
            4096,
            0,
            0,
            0});
            // 
            // _btReadSdo
            // 
            resources.ApplyResources(this._btReadSdo, "_btReadSdo");
            this._btReadSdo.Name = "_btReadSdo";
            this._btReadSdo.UseVisualStyleBackColor = true;
            this._btReadSdo.Click += new System.EventHandler(this._btReadSdo_Click);
            // 
            // _btWriteSdo
            // 
            resources.ApplyResources(this._btWriteSdo, "_btWriteSdo");
            this._btWriteSdo.Name = "_btWriteSdo";
            this._btWriteSdo.UseVisualStyleBackColor = true;
            this._btWriteSdo.Click += new System.EventHandler(this._btWriteSdo_Click);
            // 
            // panel1
            // 
            this.panel1.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.panel1.Controls.Add(this.groupBox1);
            this.panel1.Controls.Add(this.groupBox3);
            resources.ApplyResources(this.panel1, "panel1");
            this.panel1.Name = "panel1";
            // 
            // OnlineServices
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
            resources.ApplyResources(this, "$this");
            this.Controls.Add(this.panel1);
            this.Name = "OnlineServices";
            this.VisibleChanged += new System.EventHandler(this.OnVisibleChanged);
            this.groupBox1.ResumeLayout(false);
            this.groupBox3.ResumeLayout(false);
            this.groupBox3.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this._numBitLength)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._numSdoDataHex)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._numSdoDataDec)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._numSdoSubIndex)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._numSdoIndex)).EndInit();
            this.panel1.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion

        private System.ComponentModel.IContainer components;
        private GroupBox groupBox1;
        private Button _btStart;
        private Button _btStop;
        private Button _btPreOp;
        private Button _btResetNode;
        private Button _btResetCom;
        private GroupBox groupBox3;
        private Button _btReadSdo;
        private Button _btWriteSdo;
        private Label label2;
        private Label label1;
        private NumericalHexControl _numSdoSubIndex;
        private NumericalHexControl _numSdoIndex;
        private Label label3;
        private TextBox _tbSDOResult;
        private Label label8;
        private Label label7;
        private NumericUpDown _numSdoDataDec;
        private Panel panel1;
        private NumericalHexControl _numSdoDataHex;
        private Label label9;
        private NumericalHexControl _numBitLength;
    }
}

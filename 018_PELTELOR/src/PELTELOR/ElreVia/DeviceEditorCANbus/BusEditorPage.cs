/*
 * A WinForms editor page that shows and edits a CAN bus connector's host parameters: baud rate,
 * network ID and, for DTM devices with FDT communication, an SDO block flag. Reload reads values
 * from the connector returned by GetConnector(ConnectorId, false) and fills the controls, with
 * _bReloadActive set so that the change events it triggers write nothing back. User edits go
 * through SetProjectChange, which fetches the connector with GetConnector(ConnectorId, true) and
 * writes the new value into its parameter set. A ParameterChanged event from the frame only sets
 * _bReload, and the actual Reload runs later, when IsHidden is set to false.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.DeviceEditor;
using PELTELOR.ElreVia.DeviceEditorCANbus.AdapterForElrevia320;
using PELTELOR.ElreVia.DeviceEditorCANbus.Extensions;
using PELTELOR.ElreVia.DeviceObject;

namespace PELTELOR.ElreVia.DeviceEditorCANbus
{
    #region CanEditorPage

    [AssociatedOnlineHelpTopic("core_canbus_configuration_editor.chm::/_can_edt_canbus_general.htm")]
    [AssociatedOnlineHelpTopic("core_canbus_configuration_editor.chm::/canbus_node.htm")]
    public partial class BusEditorPage : UserControl, IEditorPage, IEditorPageAppearance3, IEditorPageAppearance2, IEditorPageAppearance, IVisibleEditor
    {
        /// <summary>
        /// Frame that supplies connectors and raises ParameterChanged; assigning it moves the event
        /// subscription.
        /// </summary>
        private IConnectorEditorFrame _ParentFrame;
        /// <summary>
        /// Set when the frame reports a parameter change or a baud rate entry fails; consumed by
        /// the IsHidden setter, which then reloads.
        /// </summary>
        private bool _bReload;
        /// <summary>
        /// True while Reload fills controls, so that control events fired by that filling do not
        /// write values back to the project.
        /// </summary>
        private bool _bReloadActive;
        /// <summary>
        /// Makes the FDT group's initial collapse state apply only on the first ReloadDtm.
        /// </summary>
        private bool _bFirstReloadDone;
        /// <summary>
        /// Text of the combo entry that stands for baud rate 0; compared against SelectedItem when
        /// the choice is written back.
        /// </summary>
        private readonly string _strUseCurrentSetting = Strings.UseCurrentSetting;
        private readonly CheckCANbusSettings _check = new CheckCANbusSettings();
        private bool _bIsOnline;
        /// <summary>
        /// The page starts hidden, so a change reported before the first show is reloaded when it
        /// is shown.
        /// </summary>
        private bool _bIsHidden = true;

        public BusEditorPage()
        {
            InitializeComponent();
        }

        #region IParameterSetEditorPage Members

        public IConnectorEditorFrame ConnectorEditorFrame
        {
            get { return _ParentFrame; }
            set
            {
                // Detaches the handler from the previous frame when the value is null or a
                // different frame, so a replaced frame no longer marks this page for reload.
                if (value == null || !Object.Equals(_ParentFrame, value))
                {
                    if (_ParentFrame != null)
                        _ParentFrame.ParameterChanged -= _ehParameterChanged;
                }
                _ParentFrame = value;
                if (_ParentFrame != null)
                {
                    _ParentFrame.ParameterChanged += _ehParameterChanged;
                }
            }
        }

        public int ConnectorId { get; set; }

        private void _ehParameterChanged(object sender, ParameterChangedEventArgs e){
            _bReload = true;
        }

        /// <summary>
        /// Returns null while Reload is active, which makes every change handler skip its write; if
        /// no connector is found, the whole editor is reloaded instead.
        /// </summary>
        private IConnector SetProjectChange()
        {
            if (_bReloadActive)
                return null;
            
            var connector = ConnectorEditorFrame?.GetConnector(ConnectorId, true);
            if (connector == null)
                ConnectorEditorFrame?.Editor.Reload();

            return connector;
        }
        public void Reload()
        {
            
            IConnector con = ConnectorEditorFrame?.GetConnector(ConnectorId, false);
            if (con == null) return;
            // Widens the combo box to fit the use-current-setting text plus 5 pixels, for example
            // text 120 px wide against a 100 px box gives 125 px.
            Size textSize = TextRenderer.MeasureText(_strUseCurrentSetting, _cbbBaudrate.Font);
            textSize.Width += 5;
            if (_cbbBaudrate.Width < textSize.Width)
                _cbbBaudrate.Width = textSize.Width; //UseCurrentSetting is longer than the combobox
            
            _bReloadActive = true;
            ReloadBaudrate(con);
            
             // The net ID controls are shown only when the connector has the net ID parameter;
             // otherwise both are hidden.
             if (con.HostParameterSet.Contains(CANConstants.CAN_CANBUS_NETID))
             {
                 _lblNetId.Visible = true;
                 _numNetID.Visible = true;

                 // Defaults to 0..63 before the parameter's own range is applied; if converting a
                 // bound throws, the bounds already set stay.
                 _numNetID.Minimum = 0;
                 _numNetID.Maximum = 63;
                 _numNetID.Increment = 1;

                 IParameter net = con.HostParameterSet.GetParameter(CANConstants.CAN_CANBUS_NETID);
                 if (net.IsRangeType)
                 {
                     try
                     {
                         var lmConverter = APEnvironment.LanguageModelMgr.GetConverterFromIEC();
                         object lower;
                         TypeClass tcl;
                         lmConverter.GetInteger(net.MinValue, out lower, out tcl);
                         _numNetID.Minimum = Convert.ToUInt32(lower);

                         object upper;
                         lmConverter.GetInteger(net.MaxValue, out upper, out tcl);
                         _numNetID.Maximum = Convert.ToUInt32(upper);
                     }
                     catch
                     {
                     }
                 }
                 
                 // Enables the control only if the parameter is writable, and only while offline.
                 SetAccessRight(net, _numNetID);
                 
                 string strBaud = net.Value;
                 if (!String.IsNullOrEmpty(strBaud))
                 {
                     uint iBaud;
                     // A value that does not parse leaves iBaud at 0; a value outside
                     // Minimum..Maximum makes the assignment throw, and the catch falls back to
                     // Minimum, so 70 with Maximum 63 shows the minimum.
                     UInt32.TryParse(strBaud, out iBaud);
                     try
                     {
                         _numNetID.Value = iBaud;
                     }
                     catch
                     {
                         _numNetID.Value = _numNetID.Minimum;
                     }
                 }
             }
             else
             {
                 _lblNetId.Visible = false;
                 _numNetID.Visible = false;
            }

            // Done before _bReloadActive is cleared because ReloadDtm sets the SDO checkbox, whose
            // handler must not write back.
            ReloadDtm(con);
            
            _bReloadActive = false;
        }

        /// <summary>
        /// Fills the baud rate choices and selects the current value; a supported value of 0 is
        /// offered as the use-current-setting entry rather than as a number.
        /// </summary>
        private void ReloadBaudrate(IConnector con)
        {
            uint normalBaudrate = 0;
            bool bFindoutZero = true;
            
            if (con.HostParameterSet.Contains(CANConstants.CAN_SUPPORTED_BAUDRATES))
            {
                // Example: a supported list {0, 125, 250} yields items "125" and "250", and
                // bFindoutZero stays true so the use-current-setting entry is appended.
                var baudratesList = con.ReadArrayParam<uint>(CANConstants.CAN_SUPPORTED_BAUDRATES);
                _cbbBaudrate.Items.Clear();
                if (!baudratesList.Contains(0))
                    bFindoutZero = false;
                else
                    baudratesList.Remove(0);

                _cbbBaudrate.Items.AddRange(baudratesList.Select(item => item.ToString()).ToArray());
            }
            
            // When there is no supported-baudrate list, bFindoutZero remains true and the entry is
            // still added to the designer's items.
            if(bFindoutZero && !_cbbBaudrate.Items.Contains(_strUseCurrentSetting))
                _cbbBaudrate.Items.Add(_strUseCurrentSetting);

            if (!con.HostParameterSet.Contains(CANConstants.CAN_CANBUS_BAUDRATE))
                return;

            IParameter baudrate = con.HostParameterSet.GetParameter(CANConstants.CAN_CANBUS_BAUDRATE);
            SetAccessRight(baudrate, _cbbBaudrate);
            string strBaud = baudrate.Value;
            if (string.IsNullOrEmpty(strBaud))
                return;
            try
            {
                AccessRight ar = baudrate.GetAccessRight(false);
                object optBaudrate;

                TypeClass tcl;
                var converter = APEnvironment.LanguageModelMgr.GetConverterFromIEC(); 
                converter.GetInteger(strBaud, out optBaudrate, out tcl); 
                normalBaudrate = Convert.ToUInt32(optBaudrate);
                // A baud rate of 0 that cannot be written is shown as a label saying it is given
                // by the device setting, and the combo box is hidden.
                if ((normalBaudrate == 0) && ((ar & AccessRight.write) == 0))
                {
                    _cbbBaudrate.Visible = false;
                    _lbBaudrate.Text = Strings.GivenByDeviceSetting;
                    _lbBaudrate.Visible = true;
                }
                else
                {
                    _lbBaudrate.Visible = false;
                    _cbbBaudrate.Visible = true;
                }

                // A value of 0 selects the use-current-setting entry only when the list offered
                // that entry; otherwise the number is shown as text, including "0".
                if( normalBaudrate != 0 || !bFindoutZero)
                    _cbbBaudrate.Text = normalBaudrate.ToString();
                else
                    _cbbBaudrate.SelectedItem = _strUseCurrentSetting;
            }
            catch
            {
            }
        }
        
        private void ReloadDtm(IConnector con)
        {
            bool isDtm;
            // The FDT group is shown only for DTM devices and only when FDT communication exists;
            // for other devices DisableFdt runs.
            if (isDtm = IsDtm(con))
            {
                if (APEnvironment.ExistsFdtCommunication)
                    EnableFdt(con);
                else
                    isDtm = false;
            }
            else
            {
                DisableFdt(con);
            }
            _grbFDT.Visible = isDtm;
            if (!_bFirstReloadDone)
            {
                // On the first reload the group starts collapsed exactly when block SDO access is
                // unchecked.
                _grbFDT.Collapsed = !_ckbBlockSdo.Checked;
                _bFirstReloadDone = true;
            }
        }

        /// <summary>
        /// Whether the bus's device is integrated through a DTM.
        /// </summary>
        private static bool IsDtm(IConnector con)
        {
            return CANHelper.IsDTMDevice(con.GetDeviceObject());
        }

        private void EnableFdt(IConnector con)
        {
            IParameter param;
            // If the parameter is missing, it is created on the connector fetched with true as a
            // BOOL, read-only by default and read/write allowed.
            if (con.HostParameterSet.Contains(CANConstants.CAN_CANBUS_FDTBLOCKACCESS) == false)
            {
                IConnector projectConnector = ConnectorEditorFrame.GetConnector(ConnectorId, true);
                if (projectConnector == null)
                    return;
                param = projectConnector.HostParameterSet.AddParameter(CANConstants.CAN_CANBUS_FDTBLOCKACCESS,
                                                                       "BlockFDTSDO",
                                                                       AccessRight.read, AccessRight.read | AccessRight.write,
                                                                       ChannelType.bmFlags, "std:BOOL");
                
            }
            else
            {
                param = con.HostParameterSet.GetParameter(CANConstants.CAN_CANBUS_FDTBLOCKACCESS);
            }

            if (param != null)
            {
                SetAccessRight(param, _ckbBlockSdo);
                
                string strValue = param.Value;
                if (!String.IsNullOrEmpty(strValue))
                {
                    bool bValue;
                    // Boolean.TryParse ignores case, so the "TRUE"/"FALSE" text written by the
                    // checkbox handler reads back correctly; any other text gives false.
                    Boolean.TryParse(strValue, out bValue);
                    _ckbBlockSdo.Checked = bValue;
                }
            }
        }

        /// <summary>
        /// For a non-DTM device, clears the download flag of an existing FDT block parameter on the
        /// connector fetched with true; nothing happens if the flag is already off.
        /// </summary>
        private void DisableFdt(IConnector con)
        {
            bool projectConnectorSet = false;
            if (con.HostParameterSet.Contains(CANConstants.CAN_CANBUS_FDTBLOCKACCESS))
            {
                IParameter param = con.HostParameterSet.GetParameter(CANConstants.CAN_CANBUS_FDTBLOCKACCESS);
                if (!param.Download)
                    return;
                // The flag is changed only when both the read parameter and the one on the
                // connector fetched with true are IParameter5.
                IParameter5 paramOffline = param as IParameter5;
                if (paramOffline != null)
                {
                    con = ConnectorEditorFrame.GetConnector(ConnectorId, true);
                    if (con != null)
                    {
                        paramOffline = con.HostParameterSet.GetParameter(CANConstants.CAN_CANBUS_FDTBLOCKACCESS) as IParameter5;
                        if (paramOffline != null)
                        {
                            projectConnectorSet = true;
                        }
                    }
                }
                if(projectConnectorSet)
                    paramOffline.SetDownload(false);
            }
        }

        /// <summary>
        /// While online, Enabled is left as it is, so online mode decides the control state.
        /// </summary>
        public void SetAccessRight(IParameter param, Control ctrl)
        {
            AccessRight ar = param.GetAccessRight(false);
            if (!_bIsOnline)
                ctrl.Enabled = (ar & AccessRight.write) != 0;
        }
        #endregion


        /// <summary>
        /// Writes the chosen baud rate to the connector fetched with true: the use-current-setting
        /// entry writes 0, any other text must parse as an unsigned integer.
        /// </summary>
        private void _cbbBaudrate_SelectedValueChanged(object sender, EventArgs e)
        {
            bool bError = false;
            IConnector projectConnector = SetProjectChange();
            if ((projectConnector != null) && projectConnector.HostParameterSet.Contains(CANConstants.CAN_CANBUS_BAUDRATE))
            {
                try
                {
                    uint iBaud;
                    if ((string)_cbbBaudrate.SelectedItem == _strUseCurrentSetting)
                        iBaud = 0;
                    else if (!UInt32.TryParse(_cbbBaudrate.Text, out iBaud))
                    {
                        bError = true;
                    }
                    if (!bError)
                    {
                        projectConnector.HostParameterSet.GetParameter(CANConstants.CAN_CANBUS_BAUDRATE).Value = iBaud.ToString();
                        _errorProvider1.SetError(_cbbBaudrate, null);
                        // Runs the CAN bus settings check after each accepted baud rate.
                        _check.CheckData();
                    }
                }
                catch
                {
                    bError = true;
                }
            }
            if (bError)
            {
                _errorProvider1.SetError(_cbbBaudrate, Strings.Error_Value);
                // Marks the page for reload so the next show restores the stored value over the
                // rejected entry.
                _bReload = true;
                return;
            }
            else
            {
                _errorProvider1.SetError(_cbbBaudrate, null);
            }
        }

        private void _cbbBaudrate_TextChanged(object sender, EventArgs e)
        {
            // Typing into the combo box writes each intermediate text, so typing "125" writes 1,
            // 12 and then 125.
            _cbbBaudrate_SelectedValueChanged(sender, e);
        }

        #region IEditorPage Members

        public Control Control {
            get { return this; }
        }

        public Icon Icon {
            get { return null; }
        }

        public string PageName {
            get { return Strings.BusEditorPageName; }
        }

       #endregion
        
        /// <summary>
        /// Writes the checkbox state as "TRUE" or "FALSE" to the FDT block parameter on the
        /// connector fetched with true; a lookup error shows a message and nothing is written.
        /// </summary>
        private void _ckbBlockSdo_CheckedChanged(object sender, EventArgs e)
        {
            IConnector projectConnector = SetProjectChange();
            if (projectConnector == null)
                return;

            IParameter5 paramOffline = null;
            try
            {
                if (projectConnector.HostParameterSet.Contains(CANConstants.CAN_CANBUS_FDTBLOCKACCESS))
                {
                    paramOffline = projectConnector.HostParameterSet.GetParameter(CANConstants.CAN_CANBUS_FDTBLOCKACCESS) as IParameter5;
                }
            }
            catch (Exception err)
            {
                APEnvironment.Engine.Frame.MessageService.Error(Strings.ErrorSavingParams);
                Debug.Write(err.Message);
            }
            if (paramOffline != null)
                paramOffline.Value = _ckbBlockSdo.Checked.ToString().ToUpperInvariant();
        }

        protected override void OnHandleCreated(EventArgs e)
        {
            base.OnHandleCreated(e);
        }

        protected override void OnHandleDestroyed(EventArgs e)
        {
            // Clearing the frame detaches the ParameterChanged handler before the handle goes
            // away.
            ConnectorEditorFrame = null;
            base.OnHandleDestroyed(e);
        }

        private void _numNetID_ValueChanged(object sender, EventArgs e)
        {
            IConnector projectConnector = SetProjectChange();
            if ((projectConnector != null) && projectConnector.HostParameterSet.Contains(CANConstants.CAN_CANBUS_NETID))
            {
                // Writes the decimal value as text, for example 5 becomes "5".
                projectConnector.HostParameterSet.GetParameter(CANConstants.CAN_CANBUS_NETID).Value = _numNetID.Value.ToString();
            }
        }

        public string PageIdentifier
        {
            get
            {
                return "CANBusPage";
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
                _bIsHidden = value;
                // Deferred reload: a change reported while hidden is applied only when the page
                // becomes visible, then the flag is cleared.
                if (_bIsHidden == false && _bReload == true)
                {
                    Reload();
                    _bReload = false;
                }
            }
        }

        private void _cbbBaudrate_KeyPress(object sender, KeyPressEventArgs e)
        {
            // Drops typed characters other than digits and control keys such as Backspace.
            e.Handled = !(Char.IsDigit(e.KeyChar) || Char.IsControl(e.KeyChar)); // allow only digits and control chars
        }

        /// <summary>
        /// Returns a new empty list on each access.
        /// </summary>
        public IList<Control> OnlineModeExcludeList => new List<Control>();

        public bool IsOnline {
            get { return _bIsOnline; }
            set {
                _bIsOnline = value;
                // Online, the checkbox is disabled whatever its access right; offline it is
                // re-enabled here until the next SetAccessRight call.
                _ckbBlockSdo.Enabled = !_bIsOnline;
            }
        }

        public bool HasOnlineMode => false;
    }
    #endregion
}

/*
 * Shows and edits the shared redundancy settings: standby wait time, redundancy task name, the
 * Profibus and EtherCAT flags, and one EtherCAT adapter MAC address for each PLC. Reload copies
 * the values from the object the page returns for GetMetaObject(false) into the controls. While it
 * does so, _bInReload makes every change handler return at once. Each handler compares its control
 * with that object and asks the page for an object with true only when the value differs, then
 * assigns the new value there. The browse buttons fill a masked text box from an adapter dialog,
 * and the box's text-changed handler then stores the address.
 */
using System;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceEditor;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Redundancy.Properties;
using PELTELOR.ElreVia.PlcLogicObject;

namespace PELTELOR.ElreVia.Redundancy
{
    /// <summary>
    /// Common settings tab page for both plc1 and plc2
    /// </summary>
    public partial class RedundancySettingsTab : UserControl, IRedundancySettingsTab, IRedundancySettingsTabAppearance
    {
        /// <summary>
        /// Source of the objects this tab reads and writes; the code reads with false and calls
        /// with true only just before assigning a changed value.
        /// </summary>
        private IRedundancySettingsPage _settingsPage;
        /// <summary>
        /// True only while Reload runs, so that control events raised by filling the controls are
        /// not taken as user edits.
        /// </summary>
        private bool _bInReload;

        public RedundancySettingsTab(IRedundancySettingsPage settingsPage)
		{
            InitializeComponent();
            _settingsPage = settingsPage;

            // A tooltip set on a NumericUpDown is not shown while the pointer is over its inner
            // edit box or spin buttons, so the text is set on each child control.
            foreach (Control c in _standbyWaitTimeNumericUpDown.Controls)
            {
                _toolTipStandbyWaitTime.SetToolTip(c, Resources.ToolTipTextStandbyWaitTime);
            }
        }

        public string PageIdentifier
        {
            get { return ("CommonRedundancySettingsTab"); }
        }

        public bool HasOnlineMode
        {
            get { return true; }
        }

        public string PageName
        {
            get { return Resources.CommonSettingsTabName; }
        }

        public System.Drawing.Icon Icon
        {
            get { return null; }
        }

        public Control Control
        {
            get { return this; }
        }

        public void Reload()
        {
            // Raised before any control is touched; the finally block clears it even if reading a
            // setting throws.
            _bInReload = true;
            try{
                IMetaObject metaObject = _settingsPage.GetMetaObject(false);
                // With no meta object, or one that is not a redundancy object, the controls keep
                // whatever they showed before.
                if (metaObject != null && metaObject.Object is IRedundancyObject)
                {
                    IRedundancyObject obj = metaObject.Object as IRedundancyObject;

                    _standbyWaitTimeNumericUpDown.Text = obj.Settings.StandbyWaitTime.ToString();
                    _redTaskTextBox.Text = obj.Settings.RedundancyTaskName;
                    _profibusCheckBox.Checked = obj.Settings.Profibus;
                    _ethercatCheckBox.Checked = obj.Settings.Ethercat;
                    _sourceAddressEthercatPlc1MaskedTextBox.Text = obj.Settings.EthercatNICSettingPlc1;
                    _sourceAddressEthercatPlc2MaskedTextBox.Text = obj.Settings.EthercatNICSettingPlc2;

                    // The EtherCAT handler returns early during reload, so the enabled state of
                    // the EtherCAT controls has to be set here to match the stored flag.
                    _ethercatSettingsLabel.Enabled = obj.Settings.Ethercat;
                    _sourceAddressEthercatPlc1Label.Enabled = obj.Settings.Ethercat;
                    _sourceAddressEthercatPlc1MaskedTextBox.Enabled = obj.Settings.Ethercat;
                    _sourceAddressEthercatPlc2Label.Enabled = obj.Settings.Ethercat;
                    _sourceAddressEthercatPlc2MaskedTextBox.Enabled = obj.Settings.Ethercat;
                    _browseAdapterPlc1Button.Enabled = obj.Settings.Ethercat;
                    _browseAdapterPlc2Button.Enabled = obj.Settings.Ethercat;
                }
            }
            finally
            {
                _bInReload = false;
            }
        }


        /// <summary>
        /// Empty, and bCommit is ignored, because each handler writes its change straight into the
        /// object returned for true.
        /// </summary>
        public void Save(bool bCommit)
        {
        }


        private void OnRedundancyTaskTextBoxTextChanged(object sender, EventArgs e)
        {
            if (_bInReload)
                return;

            IMetaObject metaObject = _settingsPage.GetMetaObject(false);
            if (!(metaObject.Object is IRedundancyObject)) { return; }
            IRedundancyObject refObj = metaObject.Object as IRedundancyObject;

            // When the text already matches, no object is requested for writing.
            if (!refObj.Settings.RedundancyTaskName.Equals(_redTaskTextBox.Text))
            {
                metaObject = _settingsPage.GetMetaObject(true);
                if (metaObject == null) { return; }

                IRedundancyObject rObj = metaObject.Object as IRedundancyObject;
                if (rObj == null)
                {
                    // If the object returned for writing is not a redundancy object, the box goes
                    // back to the stored name.
                    _redTaskTextBox.Text = refObj.Settings.RedundancyTaskName;
                    return;
                }
                rObj.Settings.RedundancyTaskName = _redTaskTextBox.Text;
            }
        }

        private void OnStandbyWaitTimeValueChanged(object sender, EventArgs e)
        {
            if (_bInReload)
                return;

            IMetaObject metaObject = _settingsPage.GetMetaObject(false);
            if (!(metaObject.Object is IRedundancyObject)) { return; }
            IRedundancyObject refObj = metaObject.Object as IRedundancyObject;

            // Compares the stored uint with the control's decimal value, for example 30 against
            // 30m.
            if (refObj.Settings.StandbyWaitTime != _standbyWaitTimeNumericUpDown.Value)
            {
                metaObject = _settingsPage.GetMetaObject(true);
                if (metaObject == null) { return; }

                IRedundancyObject rObj = metaObject.Object as IRedundancyObject;
                if (rObj == null)
                {
                    // Assigning Value raises this handler again; the control now equals the stored
                    // value, so that second call writes nothing.
                    _standbyWaitTimeNumericUpDown.Value = refObj.Settings.StandbyWaitTime;
                    return;
                }
                // The designer limits Value to 10 through 1000, so the conversion to uint never
                // overflows and drops no fraction.
                rObj.Settings.StandbyWaitTime = Convert.ToUInt32(_standbyWaitTimeNumericUpDown.Value);
            }
        }

        private void OnKeyPress(object sender, KeyPressEventArgs e)
        {
            // Lets through control keys such as backspace, plus digits; marking any other key as
            // handled stops it from being entered.
            if (!char.IsControl(e.KeyChar) && !char.IsDigit(e.KeyChar))
                e.Handled = true;
        }

        private void OnSourceAddressEthercatMaskedTextBoxKeyPress(object sender, KeyPressEventArgs e)
        {
            // Lets through only digits and the letters a to f in either case, which are the
            // characters of a hexadecimal number.
            if (!char.IsDigit(e.KeyChar) && e.KeyChar != 'a' && e.KeyChar != 'A' &&
                e.KeyChar != 'b' && e.KeyChar != 'B' &&
                e.KeyChar != 'c' && e.KeyChar != 'C' &&
                e.KeyChar != 'd' && e.KeyChar != 'D' &&
                e.KeyChar != 'e' && e.KeyChar != 'E' &&
                e.KeyChar != 'f' && e.KeyChar != 'F')
                e.Handled = true;
        }

        private void OnProfibusCheckBoxCheckedChanged(object sender, EventArgs e)
        {
            if (_bInReload)
                return;

            IMetaObject metaObject = _settingsPage.GetMetaObject(false);
            if (!(metaObject.Object is IRedundancyObject)) { return; }
            IRedundancyObject rObj = metaObject.Object as IRedundancyObject;

            if (_profibusCheckBox.Checked != rObj.Settings.Profibus)
            {
                metaObject = _settingsPage.GetMetaObject(true);
                if (metaObject == null) { return; }

                (metaObject.Object as IRedundancyObject).Settings.Profibus = _profibusCheckBox.Checked;
            }
        }

        /// <summary>
        /// The EtherCAT controls are enabled or disabled before any object lookup, so the page
        /// follows the check box even when no value is written.
        /// </summary>
        private void OnEthercatCheckBoxCheckedChanged(object sender, EventArgs e)
        {
            if (_bInReload)
                return;

            _ethercatSettingsLabel.Enabled = _ethercatCheckBox.Checked;
            _sourceAddressEthercatPlc1Label.Enabled = _ethercatCheckBox.Checked;
            _sourceAddressEthercatPlc1MaskedTextBox.Enabled = _ethercatCheckBox.Checked;
            _sourceAddressEthercatPlc2Label.Enabled = _ethercatCheckBox.Checked;
            _sourceAddressEthercatPlc2MaskedTextBox.Enabled = _ethercatCheckBox.Checked;
            _browseAdapterPlc1Button.Enabled = _ethercatCheckBox.Checked;
            _browseAdapterPlc2Button.Enabled = _ethercatCheckBox.Checked;

            IMetaObject metaObject = _settingsPage.GetMetaObject(false);
            if (!(metaObject.Object is IRedundancyObject)) { return; }
            IRedundancyObject rObj = metaObject.Object as IRedundancyObject;

            if (_ethercatCheckBox.Checked != rObj.Settings.Ethercat)
            {
                metaObject = _settingsPage.GetMetaObject(true);
                if (metaObject == null) { return; }

                (metaObject.Object as IRedundancyObject).Settings.Ethercat = _ethercatCheckBox.Checked;
            }
        }

        private void OnSourceAddressEthercatPlc1TextChanged(object sender, EventArgs e)
        {
            if (_bInReload)
                return;

            IMetaObject metaObject = _settingsPage.GetMetaObject(false);
            if (!(metaObject.Object is IRedundancyObject)) { return; }
            IRedundancyObject refObj = metaObject.Object as IRedundancyObject;

            if (_sourceAddressEthercatPlc1MaskedTextBox.Text != refObj.Settings.EthercatNICSettingPlc1)
            {
                metaObject = _settingsPage.GetMetaObject(true);
                if (metaObject == null) { return; }

                IRedundancyObject rObj = metaObject.Object as IRedundancyObject;
                if (rObj == null)
                {
                    _sourceAddressEthercatPlc1MaskedTextBox.Text = refObj.Settings.EthercatNICSettingPlc1;
                    return;
                }
                // Dashes from the mask literals are removed before the value is stored, so "AA-BB"
                // is stored as "AABB".
                rObj.Settings.EthercatNICSettingPlc1 = _sourceAddressEthercatPlc1MaskedTextBox.Text.Replace("-", String.Empty);
            }
        }

        private void OnSourceAddressEthercatPlc2TextChanged(object sender, EventArgs e)
        {
            if (_bInReload)
                return;

            // Unlike the PLC1 handler, this one asks the page for the redundancy object directly
            // rather than through a meta object.
            IRedundancyObject refObj = _settingsPage.GetRedundancyObject(false);
            if (_sourceAddressEthercatPlc2MaskedTextBox.Text != refObj.Settings.EthercatNICSettingPlc2)
            {
                IRedundancyObject rObj = _settingsPage.GetRedundancyObject(true);
                if (rObj == null)
                {
                    _sourceAddressEthercatPlc2MaskedTextBox.Text = refObj.Settings.EthercatNICSettingPlc2;
                    return;
                }
                rObj.Settings.EthercatNICSettingPlc2 = _sourceAddressEthercatPlc2MaskedTextBox.Text.Replace("-", String.Empty);
            }
        }

        private void OnBrowseAdapterPlc1ButtonClick(object sender, EventArgs e)
        {
            // Setting Text raises OnSourceAddressEthercatPlc1TextChanged, which stores the chosen
            // address.
            _sourceAddressEthercatPlc1MaskedTextBox.Text = BrowseMacAddress(true, _sourceAddressEthercatPlc1MaskedTextBox.Text);
        }

        private void OnBrowseAdapterPlc2ButtonClick(object sender, EventArgs e)
        {
            _sourceAddressEthercatPlc2MaskedTextBox.Text = BrowseMacAddress(false, _sourceAddressEthercatPlc2MaskedTextBox.Text);
        }

        private string BrowseMacAddress(bool bPlc1, string stCurrSetMac)
        {
            // The current address is returned unchanged unless the user confirms a selected
            // adapter.
            string result = stCurrSetMac;
            try
            {
                SelectNetworkAdapterDialog dlg = new SelectNetworkAdapterDialog();
                IMetaObject myObject = _settingsPage.GetMetaObject(false);
                IMetaObject deviceObject = null;
                if (bPlc1)
                {
                    // For PLC1 the code climbs the parent chain from this object. At the first
                    // ancestor whose type is an IPlcLogicObject, it reads that ancestor's parent
                    // as the device. If the chain ends without one, no device is found and no
                    // dialog opens.
                    IMetaObjectStub child = APEnvironment.ObjectMgr.GetMetaObjectStub(myObject.ProjectHandle, myObject.ObjectGuid);
                    while (child.ParentObjectGuid != Guid.Empty)
                    {
                        child = APEnvironment.ObjectMgr.GetMetaObjectStub(myObject.ProjectHandle, child.ParentObjectGuid);
                        if (typeof(IPlcLogicObject).IsAssignableFrom(child.ObjectType))
                        {
                            deviceObject = APEnvironment.ObjectMgr.GetObjectToRead(myObject.ProjectHandle, child.ParentObjectGuid);
                            break;
                        }
                    }
                }
                else
                {
                    // For PLC2 the device is the one the settings page supplies.
                    deviceObject = _settingsPage.GetDeviceObject(false).MetaObject;
                }
                if (deviceObject != null && deviceObject.Object is IDeviceObject)
                {
                    IOnlineDevice onlineDevice = APEnvironment.OnlineMgr.CreateOnlineDevice(deviceObject.ObjectGuid);
                    if (onlineDevice != null)
                    {
                        foreach (NetworkAdapter adapter in SettingsHelper.GetAdapters(onlineDevice))
                        {
                            dlg.AddAdapter(adapter);
                        }

                        // The address is taken only when the dialog ends with OK and an adapter is
                        // selected.
                        if (dlg.ShowDialog(this) == DialogResult.OK && dlg.GetSelectedAdapter() != null)
                        {
                            result = dlg.GetSelectedAdapter().MacAddress;
                        }
                    }
                }
            }
            catch (DeviceNotConnectedException dnce)
            {
                // Every failure is shown through the message service, and the method then returns
                // the address it was given. For EndOfBufferException a resource text is shown
                // instead of the exception message.
                APEnvironment.MessageService.Error(dnce.Message, "ErrorBrowseMacAddress");
            }
            catch (InvalidOnlineConfigException ioce)
            {
                APEnvironment.MessageService.Error(ioce.Message, "ErrorBrowseMacAddress");
            }
            catch (EndOfBufferException)
            {
                APEnvironment.MessageService.Error(Resources.ErrorGettingAdapters, "ErrorBrowseMacAddress");
            }
            catch (Exception e)
            {
                APEnvironment.MessageService.Error(e.Message, "ErrorBrowseMacAddress");
            }
            return result;
        }
    }


}

/*
 * An editor page that shows and edits three settings of host parameter 1003 on one connector:
 * whether the vendor ID check is on, whether the device ID check is on, and a cycle time. Reload
 * fills the controls from the connector and from the device description, and Save writes them back
 * only when committing. Changes in the frame are not applied at once: the ParameterChanged handler
 * sets _bReload, and the next Paint runs Reload. While Reload is running, _bReloadActive keeps the
 * control events from calling back into the frame.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Diagnostics;

using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.DeviceEditor;
using PELTELOR.ElreVia.Controls;
using PELTELOR.ElreVia.Ethercat;


namespace PELTELOR.ElreVia.Ethercat.EL6224
{
    /// <summary>
    /// Editor page to change EL6224 settings
    /// </summary>
    [AssociatedOnlineHelpTopic("EtherCAT_IOLink_Terminal_EL6224.chm::/EL6224_settings.htm")]
    public partial class EL6224SettingsPage : UserControl, IEditorPage, IEditorPageAppearance
    {
        /// <summary>
        /// Starts as the generic name and is replaced by the order-number form once DoGroupBox
        /// finds the device description.
        /// </summary>
        private string _stPageName = Strings.EL6224SettingsPageName;
        private IConnectorEditorFrame _ParentFrame = null;
        /// <summary>
        /// Set by _ehParameterChanged and cleared by the Paint handler, which then reloads.
        /// </summary>
        private bool _bReload = false;
        /// <summary>
        /// True only while Reload runs; SetProjectChange does nothing while it is set.
        /// </summary>
        private bool _bReloadActive = false;

        #region IEditorPage Members
        /// <summary>
        /// Constructor
        /// </summary>
        public EL6224SettingsPage()
        {
            InitializeComponent();
        }

        /// <summary>
        /// page identifier
        /// </summary>
        public string PageIdentifier
        {
            get
            {
                return "EL6224SettingsPage";
            }
        }

        /// <summary>
        /// page icon
        /// </summary>
        public Icon Icon
        {
            get
            {
                return null;
            }
        }

        /// <summary>
        /// page name
        /// </summary>
        public string PageName
        {
            get
            {
                return _stPageName;
            }
        }

        public Control Control
        {
            get
            {
                return this;
            }
        }

        /// <summary>
        /// <see cref="IEditorPage.ConnectorEditorFrame"/>
        /// </summary>
        public IConnectorEditorFrame ConnectorEditorFrame
        {
            get
            {
                return _ParentFrame;
            }
            set
            {
                // Passing null while a frame is held only detaches the handler. Any other value is
                // stored and, if non-null, subscribed to.
                if(value == null && _ParentFrame != null)
                {
                    _ParentFrame.ParameterChanged -= new ParameterChangedEventHandler(_ehParameterChanged);
                }
                else
                {
                    _ParentFrame = value;
                    if(_ParentFrame != null)
                    {
                        _ParentFrame.ParameterChanged += new ParameterChangedEventHandler(_ehParameterChanged);
                    }
                }
            }
        }

        public int ConnectorId
        {
            get;
            set;
        } = 0;

        internal EL6224ConnectorEditor Editor
        {
            get; set;
        } = null;

        /// <summary>
        /// reloads the page
        /// </summary>
        public void Reload()
        {
            try
            {
                _bReloadActive = true;
                // Limits and step are reset on every reload before the stored cycle time is read,
                // so the minimum can afterwards be raised from the parameter default.
                _numCycleTime.Minimum = 0;
                _numCycleTime.Maximum = 537.600m;
                _numCycleTime.Increment = 0.1m;

                // The false argument is the read form; Save and SetProjectChange pass true.
                IConnector ico = ConnectorEditorFrame.GetConnector(ConnectorId, false);
                DoCheckBoxes(ico);
                DoGroupBox(ico);

            }
            catch(Exception ex)
            {
                System.Diagnostics.Trace.TraceError(ex.Message);
            }
            finally
            {
                _bReloadActive = false;
            }
        }

        /// <summary>
        /// Reads host parameter 1003; a check box is set or cleared here, and a
        /// nonzero ID means the check is on.
        /// </summary>
        private void DoCheckBoxes(IConnector con)
        {
            // Without parameter 1003 the controls keep their current state.
            if(!con.HostParameterSet.Contains(1003))
                return;
            IParameter parIO=con.HostParameterSet.GetParameter(1003);
            string stValue = parIO.SubElements["VendorID"]?.Value;
            if(!string.IsNullOrEmpty(stValue))
            {
                // Text that does not parse leaves iValue at 0, so the box ends up unchecked.
                int.TryParse(stValue, out int iValue);
                _ckbCheckVendor.Checked = iValue != 0;
            }
            stValue = parIO.SubElements["DeviceID"]?.Value;
            if(!string.IsNullOrEmpty(stValue))
            {
                int.TryParse(stValue, out int iValue);
                _ckbDeviceID.Checked = iValue != 0;
            }

            stValue = parIO.SubElements["CycleTime"]?.Value;
            if(!string.IsNullOrEmpty(stValue))
            {
                int.TryParse(stValue, out int iValue);
                // The stored number is the displayed value times 1000, so "3200" is shown as 3.2.
                // Setting Value here can raise ValueChanged, which runs
                // _numCycleTime_ValueChanged.
                _numCycleTime.Value = (decimal)iValue/1000;
            }
            stValue = parIO.SubElements["CycleTime"]?.DefaultValue;
            if(!string.IsNullOrEmpty(stValue))
            {
                int.TryParse(stValue, out int iValue);
                // The default cycle time becomes the lowest selectable value.
                _numCycleTime.Minimum = (decimal)iValue / 1000;
            }
        }

        private void DoGroupBox(IConnector con)
        {
            // A missing link anywhere from the connector's device object up to the parent's device
            // description leaves the page name unchanged.
            IMetaObject metaObj = con.GetDeviceObject().MetaObject;
            if(metaObj == null)
                return;
            if(!APEnvironment.ObjectMgr.ExistsObject(metaObj.ProjectHandle, metaObj.ParentObjectGuid))
                return;

            IMetaObject objInfo = APEnvironment.ObjectMgr.GetObjectToRead(metaObj.ProjectHandle, metaObj.ParentObjectGuid);
            if(objInfo == null)
                return;

            IDeviceObject devObject = objInfo.Object as IDeviceObject;
            if(devObject == null)
                return;

            IDeviceDescription devOption = APEnvironment.DeviceRepository.GetDevice(devObject.DeviceIdentification);
            if(devOption != null)
            {
                // The parent device's order number goes into both the page name and the group box
                // caption.
                _stPageName = string.Format(Strings.xx6224SettingsPageNameFormat, devOption.DeviceInfo.OrderNumber);
                _groupboxSettings.Text = _stPageName;
            }
        }

        /// <summary>
        /// saves the page
        /// </summary>
        /// <param name="bCommit">commit it, not only refresh visualization</param>
        public void Save(bool bCommit)
        {
            // A refresh without commit writes nothing.
            if(!bCommit)
                return;
            IParameter parIO = ConnectorEditorFrame.GetConnector(ConnectorId, true)?.HostParameterSet.GetParameter(1003);
            if(parIO == null)
                return;
            if(parIO.SubElements.Contains("VendorID"))
            {
                IDataElement de = parIO.SubElements["VendorID"];
                if(_ckbCheckVendor.Checked)
                {
                    // Checked restores the element's default ID and unchecked writes "0";
                    // DoCheckBoxes reads any nonzero value back as checked.
                    de.Value = de.DefaultValue;
                }
                else
                {
                    de.Value = "0";
                }
            }
            if(parIO.SubElements.Contains("DeviceID"))
            {
                IDataElement de = parIO.SubElements["DeviceID"];
                if(_ckbDeviceID.Checked)
                {
                    de.Value = de.DefaultValue;
                }
                else
                {
                    de.Value = "0";
                }
            }
            if(parIO.SubElements.Contains("CycleTime"))
            {
                // The displayed value is scaled by 1000 and truncated to an int, so 3.2 is stored
                // as "3200".
                parIO.SubElements["CycleTime"].Value = ((int)(_numCycleTime.Value * 1000)).ToString();
            }
        }
        #endregion

        #region event handlers

        private void _numCycleTime_ValueChanged(object sender, EventArgs e)
        {
            // The value is converted to a byte and back through EL6224Helper, so the control holds
            // only what that round trip returns. Assigning it raises ValueChanged again only when
            // the result differs from the current value.
            byte byValue = EL6224Helper.ConvertCycleTimeToByte(_numCycleTime.Value);
            _numCycleTime.Value = EL6224Helper.ConvertByteToCycleTime(byValue);

            // The step grows with the value: below 6.4 it is 0.1, at 40 it is 1.6, and at 140 it
            // is 6.4.
            if(_numCycleTime.Value >= 134.4m)
            {
                _numCycleTime.Increment = 6.4m;
            }
            else if(_numCycleTime.Value >= 32.0m)
            {
                _numCycleTime.Increment = 1.6m;
            }
            else if(_numCycleTime.Value >= 6.4m)
            {
                _numCycleTime.Increment = 0.4m;
            }
            else
            {
                _numCycleTime.Increment = 0.1m;
            }
            SetProjectChange();

        }

        private void _ckbCheckVendor_CheckedChanged(object sender, EventArgs e)
        {
            SetProjectChange();
        }
        private void checkBox2_CheckedChanged(object sender, EventArgs e)
        {
            SetProjectChange();
        }

        private void SetProjectChange()
        {
            // Control events caused by Reload filling the page are ignored here.
            if(_bReloadActive)
                return;
            // Requests the connector in the same form Save uses before writing, and discards the
            // result.
            ConnectorEditorFrame.GetConnector(ConnectorId, true);
        } 
        #endregion

        private void _ehParameterChanged(object sender, ParameterChangedEventArgs e)
        {
            _bReload = true;
        }



        private void EL6224SettingsPage_Paint(object sender, PaintEventArgs e)
        {
            // Runs the reload deferred by _ehParameterChanged. The flag is cleared first, so a
            // repeated paint does not reload again.
            if(_bReload)
            {
                _bReload = false;
                Reload();
            }
        }
    }

}

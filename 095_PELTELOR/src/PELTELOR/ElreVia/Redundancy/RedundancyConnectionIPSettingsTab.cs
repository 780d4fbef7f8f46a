/*
 * A WinForms tab that shows and edits the IP addresses of two PLCs and a port for each of up to
 * two redundancy links. Reload copies the settings of the redundancy object from
 * GetRedundancyObject(false) into the controls while the _bInReload flag is set, so the change
 * handlers that fire during filling return early. Each handler compares the control's value with
 * the current settings. Only when they differ does it ask the settings page for a writable meta
 * object (GetMetaObject(true)) and write the new value there. Save does nothing, because edits
 * reach the object through these handlers as they happen.
 */
using System;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.DeviceEditor;

namespace PELTELOR.ElreVia.Redundancy
{
    public partial class RedundancyConnectionIPSettingsTab : UserControl, IRedundancySettingsTab, IRedundancySettingsTabAppearance
    {
        /// <summary>
        /// Identifier returned by PageIdentifier for every instance of this tab.
        /// </summary>
        internal static string PAGE_IDENTIFIER = "RedundancyLinkSettingsTab";

        /// <summary>
        /// Settings page that supplies the redundancy object for reading, and the meta object
        /// either as is or, with true, for writing.
        /// </summary>
        private IRedundancySettingsPage _settingsPage;
        /// <summary>
        /// True only while Reload fills the controls. Setting a TextBox's Text raises TextChanged,
        /// and the handlers check this flag so values just loaded are not written back to the
        /// object.
        /// </summary>
        private bool _bInReload;

        public RedundancyConnectionIPSettingsTab(IRedundancySettingsPage settingsPage)
            :base()
        {
            InitializeComponent();
            _settingsPage = settingsPage;

            // Same visibility and title choice as Reload. With one link the second group is hidden
            // and the first group gets the plain title; with two links the first group gets the
            // first-link title.
            if (_settingsPage.GetRedundancyObject(false).Settings.UseSecondLink)
            {
                _secondRedundancyLinkGroupBox.Visible = true;
                _firstRedundancyLinkGroupBox.Text = Properties.Resources.GroupBoxNameFirstRedLink;
            }
            else
            {
                _secondRedundancyLinkGroupBox.Visible = false;
                _firstRedundancyLinkGroupBox.Text = Properties.Resources.GroupBoxNameRedLink;
            }
        }

        #region IRedundancySettingsTab Members

        public string PageIdentifier
        {
            get { return PAGE_IDENTIFIER; }
        }

        public bool HasOnlineMode
        {
            get { return true; }
        }

        #endregion

        #region IEditorPage Members

        public string PageName
        {
            get { return Properties.Resources.RedundancyConnectionIPSettingsTabName; }
        }

        public System.Drawing.Icon Icon
        {
            get { return null; }
        }

        public System.Windows.Forms.Control Control
        {
            get { return this; }
        }

        public void Reload()
        {
            // Set before any control is touched. The finally block clears it even if reading the
            // settings throws, otherwise every later edit would be ignored.
            _bInReload = true;
            try
            {
                IRedundancyObject redObject = _settingsPage.GetRedundancyObject(false);

                // visibility of link 2
                if (redObject.Settings.UseSecondLink)
                {
                    _secondRedundancyLinkGroupBox.Visible = true;
                    _firstRedundancyLinkGroupBox.Text = Properties.Resources.GroupBoxNameFirstRedLink;
                }
                else
                {
                    _secondRedundancyLinkGroupBox.Visible = false;
                    _firstRedundancyLinkGroupBox.Text = Properties.Resources.GroupBoxNameRedLink;
                }

                // link 1
                if (redObject.Settings.IpAddressPlc1FirstLink != string.Empty)
                {
                    _ipAddressPlc1FirstLinkControl.Text = redObject.Settings.IpAddressPlc1FirstLink;
                }
                else
                {
                    _ipAddressPlc1FirstLinkControl.Text = "0.0.0.0";
                }
                if (redObject.Settings.IpAddressPlc2FirstLink != string.Empty)
                {
                    _ipAddressPlc2FirstLinkControl.Text = redObject.Settings.IpAddressPlc2FirstLink;
                }
                else
                {
                    _ipAddressPlc2FirstLinkControl.Text = "0.0.0.0";
                }
                // The port is shown as its decimal text, e.g. 502 becomes "502". That text is
                // later parsed back as a ushort by the port handler.
                _portFirstLinkTextBox.Text = redObject.Settings.PortFirstLink.ToString();


                // link 2
                if (redObject.Settings.IpAddressPlc1SecondLink != string.Empty)
                {
                    _ipAddressPlc1SecondLinkControl.Text = redObject.Settings.IpAddressPlc1SecondLink;
                }
                else
                {
                    _ipAddressPlc1SecondLinkControl.Text = "0.0.0.0";
                }
                if (redObject.Settings.IpAddressPlc2SecondLink != string.Empty)
                {
                    _ipAddressPlc2SecondLinkControl.Text = redObject.Settings.IpAddressPlc2SecondLink;
                }
                else
                {
                    _ipAddressPlc2SecondLinkControl.Text = "0.0.0.0";
                }
                _portSecondLinkTextBox.Text = redObject.Settings.PortSecondLink.ToString();
                 
            }
            finally { _bInReload = false; }
        }

        /// <summary>
        /// Nothing is written here; the change handlers below write each edit to the object
        /// immediately.
        /// </summary>
        public void Save(bool bCommit)
        {
            
        }

        #endregion

        /// <summary>
        /// Writes the first link's PLC 1 address to the object. The other five handlers follow the
        /// same steps: skip during reload, compare with the stored value, request a writable
        /// object, then write or roll back.
        /// </summary>
        private void OnIpAddressPlc1FirstLinkFieldChanged(object sender, FieldChangedEventArgs e)
        {
            if (_bInReload)
                return;
            IMetaObject metaObject = _settingsPage.GetMetaObject(false);
            // Returns without writing if the current object is not a redundancy object.
            if (!(metaObject.Object is IRedundancyObject))
                return;
            IRedundancyObject redObject = metaObject.Object as IRedundancyObject;
            // Comparing first means a writable object is requested only on a real change. For
            // example, retyping the stored address leaves the object untouched.
            if (redObject.Settings.IpAddressPlc1FirstLink != _ipAddressPlc1FirstLinkControl.Text.Trim())
            {
                // Passing true asks for a writable meta object. When it returns null, nothing is
                // stored and the control keeps the text the user typed.
                metaObject = _settingsPage.GetMetaObject(true);
                if (metaObject == null)
                    return;
                IRedundancyObject redObject2 = metaObject.Object as IRedundancyObject;
                // The writable object is not a redundancy object, so the control is reset to the
                // stored value. That reset raises the event again, but the values now match and
                // the handler does nothing.
                if (redObject2 == null)
                {
                    _ipAddressPlc1FirstLinkControl.Text = redObject.Settings.IpAddressPlc1FirstLink;
                    return;
                }
                redObject2.Settings.IpAddressPlc1FirstLink = _ipAddressPlc1FirstLinkControl.Text;
            }
        }

        /// <summary>
        /// Same steps as the PLC 1 handler, for the first link's PLC 2 address. The trimmed text is
        /// what gets stored.
        /// </summary>
        private void OnIpAddressPlc2FirstLinkFieldChanged(object sender, FieldChangedEventArgs e)
        {
            if (_bInReload)
                return;
            IMetaObject metaObject = _settingsPage.GetMetaObject(false);
            if (!(metaObject.Object is IRedundancyObject))
                return;
            IRedundancyObject redObject = metaObject.Object as IRedundancyObject;
            if (redObject.Settings.IpAddressPlc2FirstLink != _ipAddressPlc2FirstLinkControl.Text.Trim())
            {
                metaObject = _settingsPage.GetMetaObject(true);
                if (metaObject == null)
                    return;
                IRedundancyObject redObject2 = metaObject.Object as IRedundancyObject;
                if (redObject2 == null)
                {
                    _ipAddressPlc2FirstLinkControl.Text = redObject.Settings.IpAddressPlc2FirstLink;
                    return;
                }
                redObject2.Settings.IpAddressPlc2FirstLink = _ipAddressPlc2FirstLinkControl.Text.Trim();
            }
        }

        /// <summary>
        /// Port handler for the first link. Text that is not a whole number from 0 to 65535, such
        /// as "", "abc" or "70000", fails ushort.TryParse and leaves the object unchanged.
        /// </summary>
        private void OnPortFirstLinkTextBoxTextChanged(object sender, EventArgs e)
        {
            if (_bInReload)
                return;
            IMetaObject metaObject = _settingsPage.GetMetaObject(false);
            if (!(metaObject.Object is IRedundancyObject))
                return;
            IRedundancyObject redObject = metaObject.Object as IRedundancyObject;
            ushort port;
            if (!ushort.TryParse(_portFirstLinkTextBox.Text.Trim(), out port))
                return;
            // A parsed value equal to the stored one, e.g. "0502" read as 502 against 502, needs
            // no writable object.
            if (!redObject.Settings.PortFirstLink.Equals(port))
            {
                metaObject = _settingsPage.GetMetaObject(true);
                if (metaObject == null)
                    return;
                IRedundancyObject redObject2 = metaObject.Object as IRedundancyObject;
                if (redObject2 == null)
                {
                    // Rolls the text back to the stored port when the writable object is not a
                    // redundancy object.
                    _portFirstLinkTextBox.Text = redObject.Settings.PortFirstLink.ToString();
                    return;
                }
                redObject2.Settings.PortFirstLink = port;
            }
        }

        /// <summary>
        /// Same steps for the second link's PLC 1 address. These handlers run even while the second
        /// group is hidden; only their values differ.
        /// </summary>
        private void OnIpAddressPlc1SecondLinkFieldChanged(object sender, FieldChangedEventArgs e)
        {
            if (_bInReload)
                return;
            IMetaObject metaObject = _settingsPage.GetMetaObject(false);
            if (!(metaObject.Object is IRedundancyObject))
                return;
            IRedundancyObject redObject = metaObject.Object as IRedundancyObject;
            if (redObject.Settings.IpAddressPlc1SecondLink != _ipAddressPlc1SecondLinkControl.Text.Trim())
            {
                metaObject = _settingsPage.GetMetaObject(true);
                if (metaObject == null)
                    return;
                IRedundancyObject redObject2 = metaObject.Object as IRedundancyObject;
                if (redObject2 == null)
                {
                    _ipAddressPlc1SecondLinkControl.Text = redObject.Settings.IpAddressPlc1SecondLink;
                    return;
                }
                redObject2.Settings.IpAddressPlc1SecondLink = _ipAddressPlc1SecondLinkControl.Text.Trim();
            }
        }

        /// <summary>
        /// Same steps for the second link's PLC 2 address, storing the trimmed text.
        /// </summary>
        private void OnIpAddressPlc2SecondLinkFieldChanged(object sender, FieldChangedEventArgs e)
        {
            if (_bInReload)
                return;
            IMetaObject metaObject = _settingsPage.GetMetaObject(false);
            if (!(metaObject.Object is IRedundancyObject))
                return;
            IRedundancyObject redObject = metaObject.Object as IRedundancyObject;
            if (redObject.Settings.IpAddressPlc2SecondLink != _ipAddressPlc2SecondLinkControl.Text.Trim())
            {
                metaObject = _settingsPage.GetMetaObject(true);
                if (metaObject == null)
                    return;
                IRedundancyObject redObject2 = metaObject.Object as IRedundancyObject;
                if (redObject2 == null)
                {
                    _ipAddressPlc2SecondLinkControl.Text = redObject.Settings.IpAddressPlc2SecondLink;
                    return;
                }
                redObject2.Settings.IpAddressPlc2SecondLink = _ipAddressPlc2SecondLinkControl.Text.Trim();
            }
        }  

        /// <summary>
        /// Port handler for the second link, with the same parse, compare and rollback steps as the
        /// first link's port.
        /// </summary>
        private void OnPortSecondLinkTextBoxTextChanged(object sender, EventArgs e)
        {
            if (_bInReload)
                return;
            IMetaObject metaObject = _settingsPage.GetMetaObject(false);
            if (!(metaObject.Object is IRedundancyObject))
                return;
            IRedundancyObject redObject = metaObject.Object as IRedundancyObject;
            ushort port;
            if (!ushort.TryParse(_portSecondLinkTextBox.Text.Trim(), out port))
                return;
            if (!redObject.Settings.PortSecondLink.Equals(port))
            { 
                metaObject = _settingsPage.GetMetaObject(true);
                if (metaObject == null)
                    return;
                IRedundancyObject redObject2 = metaObject.Object as IRedundancyObject;
                if (redObject2 == null)
                {
                    _portSecondLinkTextBox.Text = redObject.Settings.PortSecondLink.ToString();
                    return;
                }
                redObject2.Settings.PortSecondLink = port;
            }
        }
    }
}

/*
 * A WinForms tab that edits the two PLC MAC addresses for the first Ethernet redundancy link.
 * Reload copies both addresses from the redundancy object's settings into masked text boxes, with
 * _bInReload set so the TextChanged handlers ignore those assignments. After that, each edit is
 * compared against the stored value using a read-only meta object. Only a real difference makes
 * the handler ask the settings page for a writable meta object and store the trimmed text, which
 * is why Save is empty. The browse buttons find a device, list its network adapters online and put
 * the chosen MAC into a box, so the write runs through the same TextChanged path.
 */
using PELTELOR.ElreVia.Redundancy.Properties;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.DeviceCommunicationEditor;
using PELTELOR.ElreVia.PlcLogicObject;
using PELTELOR.ElreVia.DeviceEditor;

namespace PELTELOR.ElreVia.Redundancy
{      
    public class RedundancyConnectionEthSettingsTab : UserControl, IRedundancySettingsTab, IRedundancySettingsTabAppearance
    {
        /// <summary>
        /// The settings page supplies every object accessor the handlers and BrowseMacAddress rely
        /// on.
        /// </summary>
        public RedundancyConnectionEthSettingsTab(IRedundancySettingsPage settingsPage)
        {
            InitializeComponent();
            _settingsPage = settingsPage;
        }

        internal static string PAGE_IDENTIFIER = "RedundancyConnectionEthSettingsTab";

        /// <summary>
        /// True only while Reload assigns box text. Setting Text raises TextChanged synchronously,
        /// and without this flag Reload would write its own values back into the object.
        /// </summary>
        private bool _bInReload = false;
        private IRedundancySettingsPage _settingsPage;

        public string PageIdentifier { get { return PAGE_IDENTIFIER; } }
        public bool HasOnlineMode { get { return true; } }

        public string PageName { get { return Resources.RedundancyConnectionEthernetSettingsTabName; } }
        public Icon Icon { get { return null; } }

        public Control Control { get { return this; } }

        public void Reload()
        {
            // The flag is reset in finally, so an exception from GetRedundancyObject or the
            // settings cannot leave the handlers permanently disabled.
            _bInReload = true;
            try
            {
                IRedundancyObject redObj = _settingsPage.GetRedundancyObject(false);
                if (redObj.Settings is IRedundancySettings2)
                {
                    // An empty stored address is shown as the all-zero address in mask form rather
                    // than as a blank mask.
                    if (((IRedundancySettings2)redObj.Settings).MacAddressPlc1 != string.Empty)
                        _macAddressPlc1FirstLinkMaskedTextBox.Text = ((IRedundancySettings2)redObj.Settings).MacAddressPlc1;
                    else
                        _macAddressPlc1FirstLinkMaskedTextBox.Text = "00-00-00-00-00-00";
                    if (((IRedundancySettings2)redObj.Settings).MacAddressPlc2 != string.Empty)
                        _macAddressPlc2FirstLinkMaskedTextBox.Text = ((IRedundancySettings2)redObj.Settings).MacAddressPlc2;
                    else
                        _macAddressPlc2FirstLinkMaskedTextBox.Text = "00-00-00-00-00-00";
                }
                else
                {
                    // Settings that are not IRedundancySettings2 carry no MAC fields, so both
                    // boxes fall back to the zero address.
                    _macAddressPlc1FirstLinkMaskedTextBox.Text = "00-00-00-00-00-00";
                    _macAddressPlc2FirstLinkMaskedTextBox.Text = "00-00-00-00-00-00";
                }
            }
            finally { _bInReload = false; }
        }

        /// <summary>
        /// Intentionally empty, and bCommit is ignored: edits have already been written by the
        /// TextChanged handlers.
        /// </summary>
        public void Save(bool bCommit)
        {
        }

        private void OnMacAddressPlc1FirstLinkTextChanged(object sender, EventArgs e)
        {
            if (_bInReload)
                return;

            // Reading first means a writable object is requested only when the text really differs
            // from the stored value.
            IMetaObject metaObject = _settingsPage.GetMetaObject(false);
            if (!(metaObject.Object is IRedundancyObject))
                return;

            IRedundancyObject redObj = metaObject.Object as IRedundancyObject;
            // The box's TextMaskFormat includes prompt and literal characters, so the trimmed text
            // is compared in that form. If stored "00-11-22-33-44-55" equals the trimmed text,
            // nothing is written.
            if (redObj.Settings is IRedundancySettings2 && ((IRedundancySettings2)redObj.Settings).MacAddressPlc1 != _macAddressPlc1FirstLinkMaskedTextBox.Text.Trim())
            {
                // A null writable object leaves the box showing the new text with nothing stored.
                metaObject = _settingsPage.GetMetaObject(true);
                if (metaObject == null)
                    return;

                IRedundancyObject redundancyObject = metaObject.Object as IRedundancyObject;
                if (redundancyObject == null)
                {
                    // Reverting re-enters this handler. The stored value now equals the trimmed
                    // text, so the handler stops without writing.
                    _macAddressPlc1FirstLinkMaskedTextBox.Text = ((IRedundancySettings2)redObj.Settings).MacAddressPlc1;
                    return;
                }

                ((IRedundancySettings2)redundancyObject.Settings).MacAddressPlc1 = _macAddressPlc1FirstLinkMaskedTextBox.Text.Trim();
            }
        }

        private void OnBrowseAdapterPlc1FirstLinkButtonClick(object sender, EventArgs e)
        {
            // If the dialog is cancelled or fails, the current text comes back and the stored
            // value stays the same. A chosen MAC reaches the object via
            // OnMacAddressPlc1FirstLinkTextChanged.
            _macAddressPlc1FirstLinkMaskedTextBox.Text = BrowseMacAddress(true, _macAddressPlc1FirstLinkMaskedTextBox.Text);
        }

        /// <summary>
        /// Same compare-then-write flow as the PLC1 handler, applied to MacAddressPlc2.
        /// </summary>
        private void OnMacAddressPlc2FirstLinkTextChanged(object sender, EventArgs e)
        {
            if (_bInReload)
                return;

            IMetaObject metaObject = _settingsPage.GetMetaObject(false);
            if (!(metaObject.Object is IRedundancyObject))
                return;

            IRedundancyObject redObj = metaObject.Object as IRedundancyObject;
            if (redObj.Settings is IRedundancySettings2 && ((IRedundancySettings2)redObj.Settings).MacAddressPlc2 != _macAddressPlc2FirstLinkMaskedTextBox.Text.Trim())
            {
                metaObject = _settingsPage.GetMetaObject(true);
                if (metaObject == null)
                    return;

                IRedundancyObject redundancyObject = metaObject.Object as IRedundancyObject;
                if (redundancyObject == null)
                {
                    _macAddressPlc2FirstLinkMaskedTextBox.Text = ((IRedundancySettings2)redObj.Settings).MacAddressPlc2;
                    return;
                }

                ((IRedundancySettings2)redundancyObject.Settings).MacAddressPlc2 = _macAddressPlc2FirstLinkMaskedTextBox.Text.Trim();
            }
        }

        private void OnBrowseAdapterPlc2FirstLinkButtonClick(object sender, EventArgs e)
        {
            _macAddressPlc2FirstLinkMaskedTextBox.Text = BrowseMacAddress(false, _macAddressPlc2FirstLinkMaskedTextBox.Text);
        }

        /// <summary>
        /// Returns stCurrSetMac unless the user confirms an adapter. bPlc1 chooses how the device
        /// to query is located.
        /// </summary>
        private string BrowseMacAddress(bool bPlc1, string stCurrSetMac)
        {
            string macAddr = stCurrSetMac;

            try
            {
                SelectNetworkAdapterDialog dlg = new SelectNetworkAdapterDialog();

                IMetaObject metaObject = _settingsPage.GetMetaObject(false);
                IMetaObject metaObjectWithDeviceObject = null;
                // PLC2 takes the settings page's device object. PLC1 is resolved by walking up the
                // object tree below.
                if (bPlc1)
                {
                    // Climbs parent links until an ancestor implements IPlcLogicObject, then reads
                    // that ancestor's parent as the device. Reaching the root without a match
                    // leaves metaObjectWithDeviceObject null, so no dialog is shown.
                    IMetaObjectStub plcLogicObject = APEnvironment.ObjectMgr.GetMetaObjectStub(metaObject.ProjectHandle, metaObject.ObjectGuid);

                    while (plcLogicObject.ParentObjectGuid != Guid.Empty)
                    {
                        plcLogicObject = APEnvironment.ObjectMgr.GetMetaObjectStub(metaObject.ProjectHandle, plcLogicObject.ParentObjectGuid);

                        Type type = plcLogicObject.ObjectType;
                        if (typeof(IPlcLogicObject).IsAssignableFrom(type))
                        {
                            metaObjectWithDeviceObject = APEnvironment.ObjectMgr.GetObjectToRead(metaObject.ProjectHandle, plcLogicObject.ParentObjectGuid);
                            break;
                        }
                    }
                }
                else
                    metaObjectWithDeviceObject = _settingsPage.GetDeviceObject(false).MetaObject;

                // Only device objects can be turned into an online device whose adapters are
                // listed.
                if (metaObjectWithDeviceObject != null && metaObjectWithDeviceObject.Object is IDeviceObject)
                {
                    IOnlineDevice dev = APEnvironment.OnlineMgr.CreateOnlineDevice(metaObjectWithDeviceObject.ObjectGuid);
                    if (dev != null)
                    {
                        foreach (NetworkAdapter a in SettingsHelper.GetAdapters(dev))
                        {
                            dlg.AddAdapter(a);
                        }

                        // macAddr changes only on OK with an adapter actually selected.
                        if (dlg.ShowDialog(this) == DialogResult.OK)
                            if (dlg.GetSelectedAdapter() != null)
                                macAddr = dlg.GetSelectedAdapter().MacAddress;
                    }
                }
            }
            catch (DeviceNotConnectedException ex)
            {
                // Every failure is reported under the same "ErrorGettingAdapters" key, and the
                // method still returns the unchanged address.
                APEnvironment.MessageService.Error(ex.Message, "ErrorGettingAdapters");
            }
            catch (InvalidOnlineConfigException ex)
            {
                APEnvironment.MessageService.Error(ex.Message, "ErrorGettingAdapters");
            }
            catch (EndOfBufferException)
            {
                // This case shows the resource text instead of the exception message.
                APEnvironment.MessageService.Error(Resources.ErrorGettingAdapters, "ErrorGettingAdapters");
            }
            catch (Exception ex)
            {
                APEnvironment.MessageService.Error(ex.Message, "ErrorGettingAdapters");
            }

            return macAddr;
        }

        private IContainer components = null;
        private GroupBox _firstRedundancyLinkGroupBox;
        private Button _browseAdapterPlc2FirstLinkButton;
        private Button _browseAdapterPlc1FirstLinkButton;
        private Label _macAddressPlc1FirstLinkLabel;
        private MaskedTextBox _macAddressPlc1FirstLinkMaskedTextBox;
        private Label _macAddressPlc2FirstLinkLabel;
        private MaskedTextBox _macAddressPlc2FirstLinkMaskedTextBox;

        /// <summary>
        /// The components container is disposed only on an explicit dispose, and base.Dispose
        /// always runs.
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
        /// Builds the layout from resources and wires the click and TextChanged handlers.
        /// IncludePromptAndLiterals makes Text carry the mask's separators and prompt characters,
        /// which is the form the handlers compare and store.
        /// </summary>
        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(RedundancyConnectionEthSettingsTab));
            this._firstRedundancyLinkGroupBox = new GroupBox();
            this._browseAdapterPlc2FirstLinkButton = new Button();
            this._browseAdapterPlc1FirstLinkButton = new Button();
            this._macAddressPlc1FirstLinkLabel = new Label();
            this._macAddressPlc1FirstLinkMaskedTextBox = new MaskedTextBox();
            this._macAddressPlc2FirstLinkLabel = new Label();
            this._macAddressPlc2FirstLinkMaskedTextBox = new MaskedTextBox();
            this._firstRedundancyLinkGroupBox.SuspendLayout();
            this.SuspendLayout();
            // 
            // _firstRedundancyLinkGroupBox
            // 
            this._firstRedundancyLinkGroupBox.Controls.Add(this._browseAdapterPlc2FirstLinkButton);
            this._firstRedundancyLinkGroupBox.Controls.Add(this._browseAdapterPlc1FirstLinkButton);
            this._firstRedundancyLinkGroupBox.Controls.Add(this._macAddressPlc1FirstLinkLabel);
            this._firstRedundancyLinkGroupBox.Controls.Add(this._macAddressPlc1FirstLinkMaskedTextBox);
            this._firstRedundancyLinkGroupBox.Controls.Add(this._macAddressPlc2FirstLinkLabel);
            this._firstRedundancyLinkGroupBox.Controls.Add(this._macAddressPlc2FirstLinkMaskedTextBox);
            resources.ApplyResources(this._firstRedundancyLinkGroupBox, "_firstRedundancyLinkGroupBox");
            this._firstRedundancyLinkGroupBox.Name = "_firstRedundancyLinkGroupBox";
            this._firstRedundancyLinkGroupBox.TabStop = false;
            // 
            // _browseAdapterPlc2FirstLinkButton
            // 
            resources.ApplyResources(this._browseAdapterPlc2FirstLinkButton, "_browseAdapterPlc2FirstLinkButton");
            this._browseAdapterPlc2FirstLinkButton.Name = "_browseAdapterPlc2FirstLinkButton";
            this._browseAdapterPlc2FirstLinkButton.UseVisualStyleBackColor = true;
            this._browseAdapterPlc2FirstLinkButton.Click += new EventHandler(this.OnBrowseAdapterPlc2FirstLinkButtonClick);
            // 
            // _browseAdapterPlc1FirstLinkButton
            // 
            resources.ApplyResources(this._browseAdapterPlc1FirstLinkButton, "_browseAdapterPlc1FirstLinkButton");
            this._browseAdapterPlc1FirstLinkButton.Name = "_browseAdapterPlc1FirstLinkButton";
            this._browseAdapterPlc1FirstLinkButton.UseVisualStyleBackColor = true;
            this._browseAdapterPlc1FirstLinkButton.Click += new EventHandler(this.OnBrowseAdapterPlc1FirstLinkButtonClick);
            // 
            // _macAddressPlc1FirstLinkLabel
            // 
            resources.ApplyResources(this._macAddressPlc1FirstLinkLabel, "_macAddressPlc1FirstLinkLabel");
            this._macAddressPlc1FirstLinkLabel.Name = "_macAddressPlc1FirstLinkLabel";
            // 
            // _macAddressPlc1FirstLinkMaskedTextBox
            // 
            this._macAddressPlc1FirstLinkMaskedTextBox.AsciiOnly = true;
            this._macAddressPlc1FirstLinkMaskedTextBox.CutCopyMaskFormat = MaskFormat.IncludePromptAndLiterals;
            resources.ApplyResources(this._macAddressPlc1FirstLinkMaskedTextBox, "_macAddressPlc1FirstLinkMaskedTextBox");
            this._macAddressPlc1FirstLinkMaskedTextBox.Name = "_macAddressPlc1FirstLinkMaskedTextBox";
            this._macAddressPlc1FirstLinkMaskedTextBox.TextMaskFormat = MaskFormat.IncludePromptAndLiterals;
            this._macAddressPlc1FirstLinkMaskedTextBox.TextChanged += new EventHandler(this.OnMacAddressPlc1FirstLinkTextChanged);
            // 
            // _macAddressPlc2FirstLinkLabel
            // 
            resources.ApplyResources(this._macAddressPlc2FirstLinkLabel, "_macAddressPlc2FirstLinkLabel");
            this._macAddressPlc2FirstLinkLabel.Name = "_macAddressPlc2FirstLinkLabel";
            // 
            // _macAddressPlc2FirstLinkMaskedTextBox
            // 
            this._macAddressPlc2FirstLinkMaskedTextBox.AsciiOnly = true;
            this._macAddressPlc2FirstLinkMaskedTextBox.CutCopyMaskFormat = MaskFormat.IncludePromptAndLiterals;
            resources.ApplyResources(this._macAddressPlc2FirstLinkMaskedTextBox, "_macAddressPlc2FirstLinkMaskedTextBox");
            this._macAddressPlc2FirstLinkMaskedTextBox.Name = "_macAddressPlc2FirstLinkMaskedTextBox";
            this._macAddressPlc2FirstLinkMaskedTextBox.TextMaskFormat = MaskFormat.IncludePromptAndLiterals;
            this._macAddressPlc2FirstLinkMaskedTextBox.TextChanged += new EventHandler(this.OnMacAddressPlc2FirstLinkTextChanged);
            // 
            // RedundancyConnectionEthSettingsTab
            // 
            this.AutoScaleMode = AutoScaleMode.Inherit;
            resources.ApplyResources(this, "$this");
            this.Controls.Add(this._firstRedundancyLinkGroupBox);
            this.Name = "RedundancyConnectionEthSettingsTab";
            this._firstRedundancyLinkGroupBox.ResumeLayout(false);
            this._firstRedundancyLinkGroupBox.PerformLayout();
            this.ResumeLayout(false);
        }
    }
}

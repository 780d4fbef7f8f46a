/*
 * Builds and runs a tabbed dialog in which each tab hosts one provider's version selection
 * control, then saves the versions chosen there. One of two Initialize overloads fills the tabs.
 * The flag-driven one creates only the providers whose flag bits are set and keeps a tab only when
 * its control reports a newer version. The boolean one creates every standard provider and every
 * custom provider, and filters by newer versions only for the automatic check. SaveControls,
 * reached from OK or called directly by the manager, saves the tabs in order and reports begin and
 * end stages through the manager. The tab at _nIndexOfLibraryProvider is saved after all the
 * others. SetAllToNewestVersion asks every control to choose its newest versions and summarises
 * the changes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.Diagnostics;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;

using PELTELOR.ElreVia.Controls;
using PELTELOR.ElreVia.Controls.Common;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.PackageManagement;

namespace PELTELOR.ElreVia.VersionCompatibilityManager
{
    /// <summary>
    /// The dialog to show the versions of the devices in the tree after the project was loaded and all missing
    /// packages were installed.
    /// </summary>
    [AssociatedOnlineHelpTopic("elrevia.chm::/_cds_cmd_project_environment.htm")]
    [AssociatedOnlineHelpTopic("core.filecommands.file.chm::/open_project.htm")]
    public class VersionCompatibilityDialog : Form
    {
        #region [Members]

        /// <summary>
        /// Key under which DialogHelper restores and stores the dialog's state and position.
        /// </summary>
        internal static Guid STATE_GUID = new Guid("{EBC68D7F-1A04-4E97-A442-C91D77FC14F8}");

        /// <summary>
        /// Set only by the boolean Initialize; when true, InitControls does not save the open
        /// editors. The flag-driven Initialize leaves it false.
        /// </summary>
        private bool _bAutomaticCheck = false;

        /// <summary>
        /// Receives the stage events raised while saving; it may be null, and every use below
        /// checks for that.
        /// </summary>
        private VersionCompatibilityManager _mgrOrNull;
        /// <summary>
        /// Type GUIDs of the standard providers, appended by LoadVersionSelectionProviders; the
        /// boolean Initialize creates one provider per entry, in this order.
        /// </summary>
        private List<Guid> _standardProviderGuids = new List<Guid>();
        /// <summary>
        /// Providers from the environment whose type GUID is not in _standardProviderGuids.
        /// </summary>
        private List<IVersionSelectionControlProvider> _customProviders = new List<IVersionSelectionControlProvider>();
        private TabControl _tabs = new TabControl();
        /// <summary>
        /// Tab index whose controls SaveControls saves after every other tab; -1 means no tab is
        /// deferred.
        /// </summary>
        private int _nIndexOfLibraryProvider = -1;
        private PlaceholderResolutionManager _placeholderManager;

        private System.ComponentModel.IContainer components = null;
        private Panel _panelContainer;
        private Button _okButton;
        private Button _cancelButton;
        private Panel _panel;
        private CheckBox _cbCheckForUpdatesOnLoad;
        private Button _btSetAllToNewestVersion;

        #endregion

        #region [Events]

        public VersionCompatibilityDialog()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Fills the standard GUID list first, because the custom list is computed from it. An
        /// environment provider whose TypeGuidAttribute GUID is in that list is left out, so a
        /// standard provider is not added a second time as a custom tab.
        /// </summary>
        private void LoadVersionSelectionProviders()
        {
            _standardProviderGuids.Add(APEnvironment.LibManVersionSelectionControlProviderTypeGuid);
            _standardProviderGuids.Add(APEnvironment.LMMVersionSelectionControlProviderTypeGuid);
            _standardProviderGuids.Add(APEnvironment.DeviceVersionSelectionControlProviderTypeGuid);
            _standardProviderGuids.Add(APEnvironment.VisuVersionSelectionControlProviderTypeGuid);
            _standardProviderGuids.Add(APEnvironment.VisuStylesVersionSelectionControlProviderTypeGuid);
            _standardProviderGuids.Add(APEnvironment.UnresolvedUnboundPlaceholderVersionSelectionControlProviderTypeGuid);
            _customProviders = APEnvironment.CreateVersionSelectionControlProviders().Where(provider => !_standardProviderGuids.Contains(TypeGuidAttribute.FromObject(provider).Guid)).ToList();
        }

        /// <summary>
        /// Flag-driven setup. Each set flag bit adds its provider in a fixed order: LMM, LibMan,
        /// visu, visu styles, device, unbound placeholder, then custom. The method returns true
        /// when at least one control reported a newer version and therefore got a tab. Example:
        /// with only the device bit set, one provider is created; if its control's
        /// NewVersionAvailable(true) returns false, no tab is added and the result is false.
        /// </summary>
        internal bool Initialize(VersionUpdateFlags flags, VersionCompatibilityManager mgr)
        {
            // Cleared first, so the box ends up ticked only when a requested provider was created
            // or the custom bit was set.
            _cbCheckForUpdatesOnLoad.Checked = false;
            bool bRes = false;
            _mgrOrNull = mgr;
            _placeholderManager = new PlaceholderResolutionManager(_mgrOrNull);
            LoadVersionSelectionProviders();
            List<IVersionSelectionControlProvider> providers = new List<IVersionSelectionControlProvider>();
            
            // create the LMM provider
            try
            {
                // A failure while creating the LMM provider is only written to debug output, and
                // the remaining providers are still tried.
                if (((flags & VersionUpdateFlags.LMMVersionSelection) == VersionUpdateFlags.LMMVersionSelection))
                {
                    providers.Add(APEnvironment.CreateLMMVersionSelectionControlProvider());
                    _cbCheckForUpdatesOnLoad.Checked= true;
                }
            }
            catch (Exception ex)
            {
                Debug.WriteLine("Failed to create the LMM Version Selection Control: " + ex.Message);
            }

            //create libman version selection provider
            if ((flags & VersionUpdateFlags.LibmanVersionSelection) == VersionUpdateFlags.LibmanVersionSelection)
            {
                IVersionSelectionControlProvider provider = APEnvironment.TryCreateLibManVersionSelectionControlProvider();
                if (provider != null)
                {
                    providers.Add(provider);
                    _cbCheckForUpdatesOnLoad.Checked = true;
                    // Raised from -1 when this provider is created; SaveControls treats the
                    // resulting value as the tab index to save last.
                    _nIndexOfLibraryProvider++;
                }
            }

            // create the visu version selection provider
            if ((flags & VersionUpdateFlags.VisuVersionSelection) == VersionUpdateFlags.VisuVersionSelection)
            {
                IVersionSelectionControlProvider provider = APEnvironment.TryCreateVisuVersionSelectionControlProvider();
                if (provider != null)
                {
                    providers.Add(provider);
                    _cbCheckForUpdatesOnLoad.Checked = true;
                }
            }

            // create the visu styles version selection provider
            if ((flags & VersionUpdateFlags.VisuStylesVersionSelection) == VersionUpdateFlags.VisuStylesVersionSelection)
            {
                IVersionSelectionControlProvider provider = APEnvironment.TryCreateVisuStylesVersionSelectionControlProvider();
                if (provider != null)
                {
                    providers.Add(provider);
                    _cbCheckForUpdatesOnLoad.Checked = true;
                }
            }
                        
            // create the device version selection provider
            if ((flags & VersionUpdateFlags.DeviceVersionSelection) == VersionUpdateFlags.DeviceVersionSelection)
            {
                IVersionSelectionControlProvider provider = APEnvironment.TryCreateDeviceVersionSelectionControlProvider();
                if (provider != null)
                {
                    providers.Add(provider);
                    _cbCheckForUpdatesOnLoad.Checked = true;
                }
            }
  
            // create the unknown place holder provider
            if ((flags & VersionUpdateFlags.UnboundPlaceholder) == VersionUpdateFlags.UnboundPlaceholder)
            {
                IVersionSelectionControlProvider provider = APEnvironment.TryCreateUnresolvedUnboundPlaceholderVersionSelectionControlProvider();
                if (provider != null)
                {
                    providers.Add(provider);
                    _cbCheckForUpdatesOnLoad.Checked = true;
                    // Raised the same way as for the LibMan provider, so with both created the
                    // value grows by two.
                    _nIndexOfLibraryProvider++;
                }
            }

            // add all custom providers
            if ((flags & VersionUpdateFlags.CustomVersionSelection) == VersionUpdateFlags.CustomVersionSelection)
            {
                // Adds every custom provider, already filtered by LoadVersionSelectionProviders.
                providers.AddRange(_customProviders);
                _cbCheckForUpdatesOnLoad.Checked = true;
            }

            // add all tabs for providers that provide information
            foreach (IVersionSelectionControlProvider provider in providers)
            {
                try
                {
                    // A provider whose control is not an IVersionSelectionControl gets no tab.
                    IVersionSelectionControl c = provider.GetControl() as IVersionSelectionControl;
                    if (c != null)
                    {
                        // Only controls that report a newer version get a tab, so tab order is the
                        // provider order above minus the providers without updates.
                        if (c.NewVersionAvailable(true))
                        {
                            TabPage page = new TabPage(provider.ProviderName);
                            page.Controls.Add((Control)c);
                            _tabs.TabPages.Add(page);
                            bRes = true;
                        }
                    }
                }
                catch (Exception ex)
                {
                    // In silent mode a failing provider is dropped without a message. Otherwise
                    // the error is shown, and the loop goes on with the next provider.
                    if ((flags & VersionUpdateFlags.SilentNewestVersionMode) != VersionUpdateFlags.SilentNewestVersionMode)
                    { 
                        string message = string.Format(Strings.ErrorProviderInitFailed, provider.ProviderName);
                        APEnvironment.Engine.MessageService.Error(message + " " + ex.Message);
                    }
                }
            }
            
            // The tab control is docked into the panel only when there is at least one tab, and
            // only then are the controls initialised.
            if (bRes)
            {
                _tabs.Dock = DockStyle.Fill;
                _panel.Controls.Add(_tabs);
                InitControls();
            }
            return bRes;
        }

        /// <summary>
        /// Setup for the on-load check or a manual call. Each created provider gets its own page
        /// holding its docked control. With bAutomaticCheck true, only pages whose control reports
        /// a newer version are shown; otherwise every created page is shown. Returns false when no
        /// tab remains.
        /// </summary>
        public bool Initialize(bool bAutomaticCheck, VersionCompatibilityManager mgr)
        {
            _bAutomaticCheck = bAutomaticCheck;
            _mgrOrNull = mgr;
            _placeholderManager = new PlaceholderResolutionManager(_mgrOrNull);
            // The check box starts from the stored option, and SaveControls writes it back.
            _cbCheckForUpdatesOnLoad.Checked = OptionsHelper.CheckForAllUpdatesOnLoad;

            List<TabPage> pages = new List<TabPage>();
            LoadVersionSelectionProviders();

            for (int i = 0; i < _standardProviderGuids.Count; i++)
            {
                try
                {
                    // A null provider adds no page. A provider that throws is only logged to debug
                    // output, and the remaining GUIDs are still tried.
                    IVersionSelectionControlProvider provider = APEnvironment.TryCreateVersionSelectionControlProvider(_standardProviderGuids[i]);
                    if (provider != null)
                    {
                        TabPage page = new TabPage(provider.ProviderName);
                        Control ctrl = provider.GetControl();
                        ctrl.Dock = DockStyle.Fill;
                        page.Controls.Add(ctrl);
                        pages.Add(page);
                    }
                }
                catch (Exception e)
                {
                    Debug.WriteLine("Failed to create version provider " + _standardProviderGuids[i].ToString() + ": " + e.Message);
                }
            }

            foreach (IVersionSelectionControlProvider provider in _customProviders)
            {
                try
                {
                    TabPage page = new TabPage(provider.ProviderName);
                    Control ctrl = provider.GetControl();
                    ctrl.Dock = DockStyle.Fill;
                    page.Controls.Add(ctrl);
                    pages.Add(page);
                }
                catch (Exception e)
                {
                    // Unlike failures of standard providers, failures of custom providers are
                    // shown to the user.
                    string message = string.Format(Strings.ErrorProviderInitFailed, provider.ProviderName);
                    APEnvironment.Engine.MessageService.Error(message + " " + e.Message);
                }
            }
            if (bAutomaticCheck)
            {
                foreach (TabPage page in pages)
                {
                    // Each page built above holds exactly one control, the provider's, at index 0.
                    if (((IVersionSelectionControl)page.Controls[0]).NewVersionAvailable(true))
                    {
                        if (page.Controls[0] is IVersionSelectionControl2 && (((IVersionSelectionControl2)page.Controls[0]).Provider == APEnvironment.LibManVersionSelectionControlProviderTypeGuid))
                        {
                            // Marks the LibMan page so SaveControls saves it after the others; the
                            // value is the page's position in pages.
                            _nIndexOfLibraryProvider = pages.IndexOf(page);
                        }
                        
                        _tabs.TabPages.Add(page);
                    }
                }
                if (_tabs.TabPages.Count == 0)
                    return false;
                else
                {
                    _tabs.Dock = DockStyle.Fill;
                    _panel.Controls.Add(_tabs);
                    InitControls();
                }
                return true;
            }
            else
            {
                // Without the automatic check, every created page is added, whether or not it has
                // updates.
                foreach (TabPage page in pages)
                {
                    _tabs.TabPages.Add(page);
                }
                if (_tabs.TabPages.Count == 0)
                    return false;
                else
                {
                    _tabs.Dock = DockStyle.Fill;
                    _panel.Controls.Add(_tabs);
                    InitControls();
                }
            }
            return true;
        }

        /// <summary>
        /// Initializes the controls
        /// </summary>
        internal void InitControls()
        {
            // Open editors are saved first, unless this is the automatic on-load check.
            if (!_bAutomaticCheck)
            {
                APEnvironment.Engine.EditorManager.SaveAllEditors(true);
            }
            
            // Each version selection control is initialised only after it sits in a tab, so this
            // runs after the tabs are filled.
            foreach (TabPage page in _tabs.TabPages)
            {
                foreach (Control ctrl in page.Controls)
                {
                    if (ctrl is IVersionSelectionControl)
                        ((IVersionSelectionControl)ctrl).Initialize();
                }
            }
        }
        #endregion

        #region [Control events]

        /// <summary>
        /// Disables every input so nothing can be changed or clicked again while saving, shows the
        /// wait cursor during SaveControls, then closes. The button's DialogResult is OK.
        /// </summary>
        private void _okButton_Click(object sender, EventArgs e)
        {
            _okButton.Enabled = false;
            _cancelButton.Enabled = false;
            _btSetAllToNewestVersion.Enabled = false;
            _cbCheckForUpdatesOnLoad.Enabled = false;
            _panel.Enabled = false;

            Cursor.Current = (Cursors.WaitCursor);
            SaveControls();
            Cursor.Current = (Cursors.Default);
            Close();
        }

        /// <summary>
        /// Saves the settings
        /// </summary>
        internal void SaveControls()
        {
            // The option is written before any save, so it is stored even if a save later fails.
            OptionsHelper.CheckForAllUpdatesOnLoad = _cbCheckForUpdatesOnLoad.Checked;

            // Errors are appended to this heading; if the text is unchanged at the end, nothing
            // failed and no message is shown.
            string strError = Strings.ErrorSavingTheFollowingItems;

            IProgressCallback progressCallback = null;

            try
            {
                bool bSavedDeviceStuff = true;
                // The lengthy operation and the Overall stage are closed in the outer finally,
                // even when saving throws.
                progressCallback = APEnvironment.Engine.StartLengthyOperation();

                if (_mgrOrNull != null)
                    _mgrOrNull.RaiseBeginStage(UpdateEnvironmentStage.Overall);
                
                for (int i = 0; i < _tabs.TabPages.Count; i++)
                {
                    // The deferred tab is skipped here and saved by the second pass below.
                    if (i == _nIndexOfLibraryProvider)
                    {
                        bSavedDeviceStuff = false; //defer saving until device and all other stuff was saved. Saving of placeholders is quit too expensive and thus to be done as late as possible
                        continue;
                    }
                    foreach (Control ctrl in _tabs.TabPages[i].Controls)
                    {
                        // The stage stays ExternalVersions, for which no event is raised. It
                        // changes only when a manager is set and the control is an
                        // IVersionSelectionControl2 from the LMM provider (Libraries) or the
                        // device provider (Devices).
                        UpdateEnvironmentStage nStage = UpdateEnvironmentStage.ExternalVersions;
                        if (ctrl is IVersionSelectionControl)
                        {
                            try
                            {
                                if (_mgrOrNull != null && ctrl is IVersionSelectionControl2)
                                {
                                    if (((IVersionSelectionControl2)ctrl).Provider == APEnvironment.LMMVersionSelectionControlProviderTypeGuid)
                                        nStage = UpdateEnvironmentStage.Libraries;
                                    else if (((IVersionSelectionControl2)ctrl).Provider == APEnvironment.DeviceVersionSelectionControlProviderTypeGuid)
                                        nStage = UpdateEnvironmentStage.Devices;
                                    if (nStage != UpdateEnvironmentStage.ExternalVersions)
                                        _mgrOrNull.RaiseBeginStage(nStage);
                                }
                                ((IVersionSelectionControl)ctrl).Save();
                            }
                            catch (Exception e)
                            {
                                // A failing control adds a line of the form tab text, colon,
                                // message, with the message's line breaks turned into spaces;
                                // saving continues with the next control.
                                strError += "\r\n" + _tabs.TabPages[i].Text + ": " + e.Message.Replace("\r\n", " ");
                            }
                            finally
                            {
                                // End is raised only for a stage whose begin was raised above,
                                // because both depend on the same two conditions.
                                if (_mgrOrNull != null && nStage != UpdateEnvironmentStage.ExternalVersions)
                                    _mgrOrNull.RaiseEndStage(nStage);
                            }
                        }
                    }
                }
                
                // place holder stuff has been saved last when devices and libraries were saved
                if (!bSavedDeviceStuff && _nIndexOfLibraryProvider > -1 && _nIndexOfLibraryProvider < _tabs.TabPages.Count)
                {
                    foreach (Control ctrl in _tabs.TabPages[_nIndexOfLibraryProvider].Controls)
                    {
                        if (ctrl is IVersionSelectionControl)
                        {
                            try
                            {
                                if (_mgrOrNull != null)
                                    _mgrOrNull.RaiseBeginStage(UpdateEnvironmentStage.Placeholders);
                                ((IVersionSelectionControl)ctrl).Save();
                                bSavedDeviceStuff = true;
                                break;
                            }
                            catch (Exception e)
                            {
                                strError += "\r\n" + _tabs.TabPages[_nIndexOfLibraryProvider].Text + ": " + e.Message.Replace("\r\n", " ");
                            }
                            finally
                            {
                                if (_mgrOrNull != null)
                                    _mgrOrNull.RaiseEndStage(UpdateEnvironmentStage.Placeholders);
                            }
                        }
                    }
                }
            }
            finally
            {
                if (_mgrOrNull != null)
                    _mgrOrNull.RaiseEndStage(UpdateEnvironmentStage.Overall);
                if (progressCallback != null)
                    progressCallback.Finish();
            }
            

            // Any appended error changes the text, so the single message lists every tab that
            // failed.
            if (strError != Strings.ErrorSavingTheFollowingItems)
            {
                APEnvironment.Engine.Frame.MessageService.Error(strError);
            }
        }

        private void _cancelButton_Click(object sender, EventArgs e)
        {
            Close();
        }

        private void _btSetAllToNewestVersion_Click(object sender, EventArgs e)
        {
            SetAllToNewestVersion(false);
        }

        /// <summary>
        /// Asks every control on every tab to pick its newest versions. Each returned dictionary
        /// maps an item to its new version and is listed under its tab's text, and a null
        /// dictionary adds nothing. In silent mode the summary goes only to debug output; otherwise
        /// it is shown to the user, or a no-changes notice when no dictionary came back.
        /// </summary>
        internal void SetAllToNewestVersion(bool bSilent)
        {
            string strMessage = Strings.UsingNewestVersions + "\r\n";
            bool bAnyMessage = false;
            foreach (TabPage page in _tabs.TabPages)
            {
                foreach (Control ctrl in page.Controls)
                {
                    if (ctrl is IVersionSelectionControl)
                    {
                        Dictionary<string, string> dict = ((IVersionSelectionControl)ctrl).SetAllItemsToNewestVersion();
                        if (dict != null)
                        {
                            bAnyMessage = true;
                            int nLines = 0;
                            strMessage += "\r\n" + page.Text + "\r\n  ";
                            foreach (KeyValuePair<string, string> pair in dict)
                            {
                                ++nLines;
                                // At most ten pairs are listed per tab. Example: a tab returning
                                // 12 pairs shows the first 10; the eleventh adds "..." in its
                                // place and ends that tab's list.
                                if (nLines > 10)
                                {
                                    strMessage += "...\r\n  ";
                                    break;
                                }
                                strMessage += pair.Key + " -> " + pair.Value + "\r\n  ";
                            }
                        }
                    }
                }
            }
            if (!bSilent)
            {
                if (bAnyMessage)
                {
                    APEnvironment.Engine.Frame.MessageService.Information(strMessage);
                }
                else
                {
                    APEnvironment.Engine.Frame.MessageService.Information(Strings.NoChanges);
                }
            }
            else
            {
                if (bAnyMessage)
                {
                    Debug.Write("[Project Environment] " + strMessage + "\r\n");
                }
                else
                {
                    Debug.WriteLine("[Project Environment] " + Strings.NoChanges + "\r\n");
                }
            }
        }
        #endregion

        #region [Designer]

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the fixed layout: texts and positions come from the resources, and OK and Cancel
        /// are the form's accept and cancel buttons with matching dialog results. _panel stays
        /// empty until Initialize docks the tab control into it.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(VersionCompatibilityDialog));
            this._okButton = new System.Windows.Forms.Button();
            this._cancelButton = new System.Windows.Forms.Button();
            this._panel = new System.Windows.Forms.Panel();
            this._cbCheckForUpdatesOnLoad = new System.Windows.Forms.CheckBox();
            this._btSetAllToNewestVersion = new System.Windows.Forms.Button();
            this._panelContainer = new System.Windows.Forms.Panel();
            this._panelContainer.SuspendLayout();
            this.SuspendLayout();
            // 
            // _okButton
            // 
            resources.ApplyResources(this._okButton, "_okButton");
            this._okButton.DialogResult = System.Windows.Forms.DialogResult.OK;
            this._okButton.Name = "_okButton";
            this._okButton.UseVisualStyleBackColor = true;
            this._okButton.Click += new System.EventHandler(this._okButton_Click);
            // 
            // _cancelButton
            // 
            resources.ApplyResources(this._cancelButton, "_cancelButton");
            this._cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this._cancelButton.Name = "_cancelButton";
            this._cancelButton.UseVisualStyleBackColor = true;
            this._cancelButton.Click += new System.EventHandler(this._cancelButton_Click);
            // 
            // _panel
            // 
            resources.ApplyResources(this._panel, "_panel");
            this._panel.Name = "_panel";
            // 
            // _cbCheckForUpdatesOnLoad
            // 
            resources.ApplyResources(this._cbCheckForUpdatesOnLoad, "_cbCheckForUpdatesOnLoad");
            this._cbCheckForUpdatesOnLoad.Name = "_cbCheckForUpdatesOnLoad";
            this._cbCheckForUpdatesOnLoad.UseVisualStyleBackColor = true;
            // 
            // _btSetAllToNewestVersion
            // 
            resources.ApplyResources(this._btSetAllToNewestVersion, "_btSetAllToNewestVersion");
            this._btSetAllToNewestVersion.Name = "_btSetAllToNewestVersion";
            this._btSetAllToNewestVersion.UseVisualStyleBackColor = true;
            this._btSetAllToNewestVersion.Click += new System.EventHandler(this._btSetAllToNewestVersion_Click);
            // 
            // _panelContainer
            // 
            this._panelContainer.Controls.Add(this._okButton);
            this._panelContainer.Controls.Add(this._cancelButton);
            this._panelContainer.Controls.Add(this._panel);
            this._panelContainer.Controls.Add(this._cbCheckForUpdatesOnLoad);
            this._panelContainer.Controls.Add(this._btSetAllToNewestVersion);
            resources.ApplyResources(this._panelContainer, "_panelContainer");
            this._panelContainer.Name = "_panelContainer";
            // 
            // VersionCompatibilityDialog
            // 
            this.AcceptButton = this._okButton;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this._cancelButton;
            this.Controls.Add(this._panelContainer);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "VersionCompatibilityDialog";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
            this._panelContainer.ResumeLayout(false);
            this._panelContainer.PerformLayout();
            this.ResumeLayout(false);
        }

        #endregion
    }
}

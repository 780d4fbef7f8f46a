/*
 * Implements the start page shown as an undocked view, with a WebView2 browser for a configured
 * news page, a list of recent projects with pin and delete buttons, links to the new-project,
 * open-project and upload commands, and two check boxes bound to startup options. The constructor
 * works out a persistent browser data folder. When the window handle is created, the view fills
 * its labels and check boxes, builds the recent-project rows and starts the browser reload, which
 * navigates to the news page. On a failed or missing page, the browser shows an embedded
 * no-connection page instead; the two load flags shared between OpenHomepage and the navigation
 * handler track that sequence. Recent-project rows are clones of hidden master controls and are
 * rebuilt on a 250 ms timer and on resize, and their children carry tag objects that the mouse
 * handlers use to find the row and pick-list index. The COM members provide client-site,
 * service-provider, proxy-authentication and document-host callbacks.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Threading.Tasks;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.Core.Options;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.FileCommands;
using PELTELOR.ElreVia.FileCommands.Properties;
using PELTELOR.ElreVia.Utilities;
using Microsoft.Web.WebView2.Core;
using Microsoft.Web.WebView2.WinForms;

namespace PELTELOR.ElreVia.BasicOperatingMode
{
    /// <summary>
    /// A user control registered as a view by its type GUID, with two help topics attached. It
    /// closes itself through the frame when a project is loaded and the matching option is on.
    /// </summary>
    [TypeGuid("{E67159C8-218E-4d57-B832-16CF6703FE56}")]
    [AssociatedOnlineHelpTopic("elrevia.chm::/_cds_cmd_start_page.htm")]
    [AssociatedOnlineHelpTopic("core.frame.view.chm::/start_page.htm")]
    public class StartPageView : UserControl, IView, ICloseViewOnClose, IOleClientSite, IServiceProvider, IAuthenticate,
                                 IDocHostUIHandler
    {
        /// <summary>
        /// Created once per process, so the temporary-folder fallback in GetBrowserUserOptionFolder
        /// gets a different name on each run.
        /// </summary>
        private static Guid s_myGuid = Guid.NewGuid();
        /// <summary>
        /// Set in OnHandleDestroyed so that late timer ticks stop rebuilding the recent-project
        /// rows.
        /// </summary>
        private bool _handleDestroyed;
        /// <summary>
        /// Path of a temporary file that OnHandleDestroyed deletes through AuthFile when it is not
        /// null.
        /// </summary>
        private string _stNoConnectionHtm;
        private WebView2 _webBrowser;

        /// <summary>
        /// Computed once in the constructor and passed to WebView2 as UserDataFolder on every
        /// reload.
        /// </summary>
        private readonly string _startPageBrowserUserOptionFolder;
        /// <summary>
        /// True once the tracked navigation has completed successfully; read by OpenHomepage right
        /// after it starts a navigation.
        /// </summary>
        private bool _bPageLoadSuccess;
        /// <summary>
        /// True while a navigation started by this class is pending, and the navigation handler
        /// acts only while it is set, so other completions are ignored.
        /// </summary>
        private bool _bPageLoading;
        private const int S_OK = 0;
        /// <summary>
        /// Unsigned because the IDocHostUIHandler methods below return uint.
        /// </summary>
        private const uint E_NOTIMPL = 0x80004001;
        private const int E_FAIL = -2147467259; // 0x80004005, from winerror.h
        private const int INET_E_DEFAULT_ACTION = -2146697199; // 0x800C0011, from urlmon.h

        // DOCHOSTUIINFO.dwFlags
        private const uint DOCHOSTUIFLAG_DIALOG = 0x00000001;
        /// <summary>
        /// GetHostInfo sets DOCHOSTUIFLAG_NO3DBORDER as the only flag.
        /// </summary>
        private const uint DOCHOSTUIFLAG_DISABLE_HELP_MENU = 0x00000002;
        private const uint DOCHOSTUIFLAG_NO3DBORDER = 0x00000004;
        private const uint DOCHOSTUIFLAG_SCROLL_NO = 0x00000008;
        private const uint DOCHOSTUIFLAG_DISABLE_SCRIPT_INACTIVE = 0x00000010;
        private const uint DOCHOSTUIFLAG_OPENNEWWIN = 0x00000020;
        private const uint DOCHOSTUIFLAG_DISABLE_OFFSCREEN = 0x00000040;
        private const uint DOCHOSTUIFLAG_FLAT_SCROLLBAR = 0x00000080;
        private const uint DOCHOSTUIFLAG_DIV_BLOCKDEFAULT = 0x00000100;
        private const uint DOCHOSTUIFLAG_ACTIVATE_CLIENTHIT_ONLY = 0x00000200;
        private const uint DOCHOSTUIFLAG_OVERRIDEBEHAVIORFACTORY = 0x00000400;
        private const uint DOCHOSTUIFLAG_CODEPAGELINKEDFONTS = 0x00000800;
        private const uint DOCHOSTUIFLAG_URL_ENCODING_DISABLE_UTF8 = 0x00001000;
        private const uint DOCHOSTUIFLAG_URL_ENCODING_ENABLE_UTF8 = 0x00002000;
        private const uint DOCHOSTUIFLAG_ENABLE_FORMS_AUTOCOMPLETE = 0x00004000;
        private const uint DOCHOSTUIFLAG_ENABLE_INPLACE_NAVIGATION = 0x00010000;
        private const uint DOCHOSTUIFLAG_IME_ENABLE_RECONVERSION = 0x00020000;
        private const uint DOCHOSTUIFLAG_THEME = 0x00040000;
        private const uint DOCHOSTUIFLAG_NOTHEME = 0x00080000;
        private const uint DOCHOSTUIFLAG_NOPICS = 0x00100000;
        private const uint DOCHOSTUIFLAG_NO3DOUTERBORDER = 0x00200000;
        private const uint DOCHOSTUIFLAG_DISABLE_EDIT_NS_FIXUP = 0x00400000;
        private const uint DOCHOSTUIFLAG_LOCAL_MACHINE_ACCESS_CHECK = 0x00800000;
        private const uint DOCHOSTUIFLAG_DISABLE_UNTRUSTEDPROTOCOL = 0x01000000;

        // DOCHOSTUIINFO.dwDoubleClick
        private const uint DOCHOSTUIDBLCLK_DEFAULT = 0; // Nothing happens. Default action. (WebBrowser does nothing.)
        private const uint DOCHOSTUIDBLCLK_SHOWPROPERTIES = 1; // Display an Object's property sheet.
        private const uint DOCHOSTUIDBLCLK_SHOWCODE = 2; // Display an the VBA editor with the event handler sourec code in focus.

        /// <summary>
        /// Owns the tool tip and the timer, so Dispose releases both.
        /// </summary>
        private System.ComponentModel.IContainer components;
        private Panel _bigPanel1;
        /// <summary>
        /// The master controls are a template for the recent-project rows: UpdatePickListItems
        /// copies their image, size mode, cursor and row-relative position into each clone.
        /// </summary>
        private LinkLabel _masterPickListItemLinkLabel;
        private PictureBox _masterDeletePickListItemPictureBox;
        private PictureBox _masterPinPickListItemPictureBox;
        private PictureBox _masterPickListItemIconPictureBox;
        private Panel _masterPickListItemPanel;
        /// <summary>
        /// Shows the full project path while the pointer rests on a row.
        /// </summary>
        private ToolTip _toolTip;
        /// <summary>
        /// Ticks every 250 ms and enabled from construction; each tick calls UpdatePickListItems,
        /// which rebuilds only when the pick list version changes.
        /// </summary>
        private Timer _timer;
        private CheckBox _showPageOnStartupCheckBox;
        private CheckBox _closePageAfterProjectLoadCheckBox;
        private Panel _bigPanel2;
        private Panel _panelWebView2;
        private Panel _topPanel;
        private PictureBox _iconPictureBox;
        private Label _versionLabel;

        /// <summary>
        /// Starts at -1 so that the first UpdatePickListItems call treats the list as changed,
        /// unless the list's version is also -1.
        /// </summary>
        private int _currentPickListVersion = -1;
        /// <summary>
        /// Row i here shows pick-list entry i; the mouse handlers index this list with the Index
        /// stored in each control's tag.
        /// </summary>
        private List<Panel> _pickListPanels = new List<Panel>();

        #region creation

        /// <summary>
        /// Builds the designer controls first, then resolves the browser data folder and creates
        /// it. CreateDirectory also creates any missing parent folders.
        /// </summary>
        public StartPageView()
        {
            InitializeComponent();

            _startPageBrowserUserOptionFolder = GetBrowserUserOptionFolder();

            if (!Directory.Exists(_startPageBrowserUserOptionFolder))
            {
                Directory.CreateDirectory(_startPageBrowserUserOptionFolder);
            }
        }

        /// <summary>
        /// Returns the browser data folder, ending in the fixed start-page GUID so the same folder
        /// is reused across runs. If the program root is under Program Files or Programs, the
        /// folder sits beside the user option folder and borrows the tail of its name. Otherwise it
        /// sits inside that folder. If the engine has no option file handler, or anything throws, a
        /// temporary folder named by s_myGuid is used.
        /// </summary>
        private string GetBrowserUserOptionFolder()
        {
            try
            {
                if (APEnvironment.Engine is IOptionFileHandler optionFileHandler)
                {
                    var UserOptionFolder = optionFileHandler.GetNativeOptionFilePath(Core.Options.OptionFileLocation.UserAppData, null);
                    var sSuffix = "";
                    string sNewPath;

                    var sRootFolder = ComponentManager.Singleton.RootFolder;

                    // These folder checks are to ensure that the test runner writes the
                    // WebViewOption folder into its working/User directory instead of the
                    // program files folder, which would fail due to lack of permissions.
                    if (sRootFolder.StartsWith(Environment.GetFolderPath(Environment.SpecialFolder.ProgramFiles), StringComparison.InvariantCultureIgnoreCase) ||
                        sRootFolder.StartsWith(Environment.GetFolderPath(Environment.SpecialFolder.ProgramFilesX86), StringComparison.InvariantCultureIgnoreCase) ||
                        sRootFolder.StartsWith(Environment.GetFolderPath(Environment.SpecialFolder.Programs), StringComparison.InvariantCultureIgnoreCase))
                    {
                        // Keeps the text after the first hyphen of the last path segment, for
                        // example "Options-4.1" gives "-4.1". If there is no hyphen, IndexOf
                        // returns -1, so the whole name is kept and "Options" gives "-Options".
                        sSuffix = Path.GetFileName(UserOptionFolder);
                        sSuffix = sSuffix.Substring(sSuffix.IndexOf("-") + 1);
                        sSuffix = "-" + sSuffix;
                        // Moves one level up, so the result is a sibling of the option folder such
                        // as "...\WebViewOptions-4.1\{guid}".
                        sNewPath = Path.GetDirectoryName(UserOptionFolder).ToString();
                    }
                    else
                    {
                        sNewPath = UserOptionFolder;
                    }

                    return Path.Combine(sNewPath, "WebViewOptions" + sSuffix, s_GuidStartPage.ToString());
                }
            }
            catch
            {
            }

            // Reached when the engine is not an IOptionFileHandler or when any step above throws.
            return APEnvironment.Engine.TemporaryFileService.GetTempFolder(s_myGuid.ToString());
        }

        #endregion

        #region IView members

        /// <summary>
        /// The view is its own control.
        /// </summary>
        public Control Control
        {
            get { return this; }
        }

        /// <summary>
        /// No extra panes are offered to the frame.
        /// </summary>
        public Control[] Panes
        {
            get { return null; }
        }

        public string Caption
        {
            get { return Resources.StartPageName; }
        }

        public string Description
        {
            get { return Resources.StartPageDescription; }
        }

        public Icon SmallIcon
        {
            get { return APEnvironment.Engine.ResourceManager.GetIcon(GetType(), "PELTELOR.ElreVia.FileCommands.Resources.StartPageSmall.ico"); }
        }

        /// <summary>
        /// The same icon serves both sizes.
        /// </summary>
        public Icon LargeIcon
        {
            get { return SmallIcon; }
        }

        /// <summary>
        /// The view handles no standard commands, so ExecuteStandardCommand is never routed useful
        /// work.
        /// </summary>
        public bool CanExecuteStandardCommand(Guid commandGuid)
        {
            return false;
        }

        public void ExecuteStandardCommand(Guid commandGuid)
        {
        }

        /// <summary>
        /// Both properties allow only the undocked position.
        /// </summary>
        public DockingPosition DefaultDockingPosition
        {
            get { return DockingPosition.Undocked; }
        }

        public DockingPosition PossibleDockingPositions
        {
            get { return DockingPosition.Undocked; }
        }
        #endregion

        #region html

        /// <summary>
        /// Replaces any existing browser with a new WebView2. It detaches and disposes the old
        /// instance, creates the new one with the stored data folder, waits for its core, applies
        /// settings, hooks the completion handler and then opens the news page. Any exception is
        /// swallowed, which can leave the panel without a working browser.
        /// </summary>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Minor Code Smell", "S3241:Methods should not return values that are never used", Justification = "Must be of type 'Task' due to 'await' inside.")]
        private async Task ReloadBrowserAsync()
        {
            try
            {
                // Remove control
                if (_webBrowser != null)
                {
                    // The old control is removed and its handler detached before disposal, so the
                    // old instance can no longer call _webBrowser_NavigationCompleted.
                    _panelWebView2.Controls.Remove(_webBrowser);
                    if (_webBrowser.CoreWebView2 != null)
                    {
                        _webBrowser.CoreWebView2.NavigationCompleted -= _webBrowser_NavigationCompleted;
                    }

                    _webBrowser.Dispose();
                }

                // Create properties
                var cwv2cp = new CoreWebView2CreationProperties
                {
                    BrowserExecutableFolder = null,
                    Language = null,
                    UserDataFolder = _startPageBrowserUserOptionFolder,
                };

                // Create WebView2 control
                _webBrowser = new WebView2();
                _panelWebView2.Controls.Add(_webBrowser);
                _panelWebView2.BackColor = Color.DarkGray;
                _webBrowser.Dock = DockStyle.Fill;
                _webBrowser.CreationProperties = cwv2cp; // Apply properties first, then ensure instance is created with properties
                // CoreWebView2 stays null until this await completes, so every setting and the
                // handler subscription must come after it.
                await _webBrowser.EnsureCoreWebView2Async(null); // Ensure webview is loaded to access CoreWebView2
                _webBrowser.CoreWebView2.Settings.IsScriptEnabled = true;
                _webBrowser.CoreWebView2.Settings.AreDefaultContextMenusEnabled = true;
                _webBrowser.CoreWebView2.Settings.AreDevToolsEnabled = true;
                _webBrowser.CoreWebView2.Settings.IsStatusBarEnabled = true;
                _webBrowser.CoreWebView2.Settings.IsZoomControlEnabled = true;
                _webBrowser.Anchor = ((AnchorStyles.Top | AnchorStyles.Bottom) | AnchorStyles.Left) | AnchorStyles.Right;
                _webBrowser.DefaultBackgroundColor = Color.White;
                _webBrowser.Name = "_webBrowser";
                _webBrowser.TabIndex = 1;
                _webBrowser.ZoomFactor = 1f;
                // Sized to the panel explicitly as well as docked, so it fills the panel even
                // before the next layout pass.
                _webBrowser.Size = _panelWebView2.Size;

                // Add handlers and open page
                _webBrowser.CoreWebView2.NavigationCompleted += _webBrowser_NavigationCompleted;
                // Gives the control a blank source before OpenHomepage navigates to the news page.
                _webBrowser.Source = new Uri("about:blank");
                OpenHomepage();
            }
            catch
            {
            }
        }

        /// <summary>
        /// Completion handler for navigations that this class starts, and also called directly with
        /// null arguments by OpenHomepage to force the fallback. A null argument or a failed
        /// navigation clears the loading flag and loads the embedded no-connection page as a
        /// string. The flags are set again before that string navigation, so its own completion
        /// comes back here and, if it succeeds, ends the sequence.
        /// </summary>
        private void _webBrowser_NavigationCompleted(object sender, CoreWebView2NavigationCompletedEventArgs e)
        {
            if (_bPageLoading)
            {
                if (e != null && e.IsSuccess)
                {
                    _bPageLoadSuccess = true;
                }
                else
                {
                    _bPageLoadSuccess = false;
                }

                // Mark as done loading page
                _bPageLoading = false;

                // Display no connection file
                if (!_bPageLoadSuccess)
                {
                    try
                    {
                        // GetManifestResourceStream returns null for a missing resource; the next
                        // line then throws and the catch leaves the browser as it is.
                        var mem = Assembly.GetExecutingAssembly().GetManifestResourceStream("PELTELOR.ElreVia.FileCommands.Resources.NoConnection.htm");
                        mem.Position = 0;
                        var sr = new StreamReader(mem);

                        // Set before start to navigate since there is no DocumentCompleted or Error or whatever when content is set as string
                        _bPageLoading = true;
                        _bPageLoadSuccess = false;
                        // The whole embedded page is read into memory and handed to the browser,
                        // so no file on disk is involved.
                        _webBrowser.NavigateToString(sr.ReadToEnd());
                    }
                    catch
                    {
                    }
                }
            }
        }

        #endregion

        #region message handlers

        /// <summary>
        /// Runs the view's setup once a handle exists: it subscribes to project switches, which
        /// OnHandleDestroyed pairs with an unsubscribe, fills the header, check boxes and rows, and
        /// then starts the browser reload. ReloadBrowserAsync is not awaited, so this method
        /// returns while the browser is still initializing.
        /// </summary>
        protected override void OnHandleCreated(EventArgs e)
        {
            base.OnHandleCreated(e);

            APEnvironment.Engine.Projects.PrimaryProjectSwitched += OnPrimaryProjectSwitched;

            // The header label shows the profile name.
            _versionLabel.Text = APEnvironment.ProfileName;

            // A branding icon, when configured, replaces the designer's default header image.
            if (APEnvironment.Engine.OEMCustomization.HasValue(null, "Icon"))
            {
                if (APEnvironment.Engine.OEMCustomization.GetValue(null, "Icon") is Icon icon)
                {
                    _iconPictureBox.Image = Bitmap.FromHicon(icon.Handle);
                }
            }

            // Setting Checked to a new value raises CheckedChanged, whose handlers write the same
            // value back to the options.
            _closePageAfterProjectLoadCheckBox.Checked = OptionsHelper.CloseStartPageAfterProjectLoad;
            _showPageOnStartupCheckBox.Checked = OptionsHelper.AtStartup == AtStartup2.ShowStartPage;

            // Passes false because no resize happened; the -1 initial version still forces the
            // first build.
            UpdatePickListItems(false);

            // open home page
            ReloadBrowserAsync();
        }

        /// <summary>
        /// Closes the start page only when a project becomes primary; a switch to no project
        /// (newProject null) leaves it open.
        /// </summary>
        private void OnPrimaryProjectSwitched(IProject oldProject, IProject newProject)
        {
            if ((newProject != null) && OptionsHelper.CloseStartPageAfterProjectLoad)
            {
                APEnvironment.Engine.Frame.CloseView(this);
            }
        }

        /// <summary>
        /// Starts navigation to the configured news page, or routes to the no-connection page. An
        /// empty NewsPage or an exception from Navigate sets hasError. The last check also catches
        /// a state where nothing is loading and nothing succeeded. Example: NewsPage is empty, so
        /// hasError is true; the flags are set to loading and failed, and the handler is called
        /// with null, which loads the embedded page.
        /// </summary>
        private void OpenHomepage()
        {
            // Does nothing until ReloadBrowserAsync has created the core.
            if (_webBrowser.CoreWebView2 == null)
            {
                return;
            }

            var hasError = false;
            try
            {
                if (string.IsNullOrEmpty(OptionsHelper.NewsPage))
                {
                    // If no page is defined, display no connection page
                    hasError = true;
                }
                else
                {
                    // The flags are set before Navigate because its completion arrives through the
                    // event handler, which ignores completions while _bPageLoading is false.
                    _bPageLoading = true;
                    _bPageLoadSuccess = false;
                    _webBrowser.CoreWebView2.Navigate(OptionsHelper.NewsPage);
                }
            }
            catch
            {
                _bPageLoading = false;
                hasError = true;
            }

            // If any error occurs, display error page
            if (hasError || (!_bPageLoadSuccess && !_bPageLoading))
            {
                // Mimics a pending navigation that just failed, so the handler's fallback branch
                // runs.
                _bPageLoading = true;
                _bPageLoadSuccess = false;
                _webBrowser_NavigationCompleted(null, null);
            }
        }

        /// <summary>
        /// Undoes the project-switch subscription, marks the view as gone for the timer, and
        /// deletes the temporary page file if one is recorded.
        /// </summary>
        protected override void OnHandleDestroyed(EventArgs e)
        {
            base.OnHandleDestroyed(e);

            APEnvironment.Engine.Projects.PrimaryProjectSwitched -= OnPrimaryProjectSwitched;
            _handleDestroyed = true;

            try
            {
                if (_stNoConnectionHtm != null)
                {
                    AuthFile.Delete(_stNoConnectionHtm);
                }

                _stNoConnectionHtm = null;
            }
            catch
            {
            } // do not disturb sequence of view close and frame dispose
        }

        /// <summary>
        /// Rebuilds the recent-project rows when the pick list version changed or sizeChanged is
        /// true; otherwise it does nothing. Old rows are detached from their handlers, removed and
        /// disposed. New rows are placed 22 pixels apart from the master row's top, and creation
        /// stops at the first row that would end below the panel. Example: master Top 100 and
        /// Height 20 in a panel 200 high gives rows for indexes 0 to 3, since index 4 would end at
        /// 208.
        /// </summary>
        private void UpdatePickListItems(bool sizeChanged)
        {
            bool versionChanged = (_currentPickListVersion != OptionsHelper.PickList.Version);
            // The version is recorded before any rebuild, so a rebuild that stops early because of
            // space still counts as done for this version.
            _currentPickListVersion = OptionsHelper.PickList.Version;

            if (versionChanged || sizeChanged)
            {
                // remove old pick list panels
                foreach (var pick in _pickListPanels)
                {
                    pick.MouseEnter -= OnPickListItemMouseEnter;
                    pick.MouseHover -= OnPickListItemMouseHover;
                    pick.MouseLeave -= OnPickListItemMouseLeave;

                    foreach (Control control in pick.Controls)
                    {
                        control.MouseEnter -= OnPickListItemMouseEnter;
                        control.MouseHover -= OnPickListItemMouseHover;
                        control.MouseLeave -= OnPickListItemMouseLeave;
                        control.Click -= OnPickListItemClick;
                    }

                    // Disposing the row panel also disposes its child controls.
                    _bigPanel1.Controls.Remove(pick);
                    pick.Dispose();
                }

                // The list is emptied before the rebuild so that row i again matches pick-list
                // index i.
                _pickListPanels.Clear();

                // create new pick list pannels
                for (int i = 0; i < OptionsHelper.PickList.Count; ++i)
                {
                    if (22 * i + _masterPickListItemPanel.Top + _masterPickListItemPanel.Height > _bigPanel1.Height)
                    {
                        break; // panel size exceeded
                    }

                    var pick = new Panel();
                    // Each part gets its own tag with the same index, so any child that receives
                    // an event can find its row.
                    pick.Tag = new PickListItemData(PickListItemPart.Panel, OptionsHelper.PickList.GetPath(i), i);
                    pick.Left = _masterPickListItemPanel.Left;
                    pick.Top = 22 * i + _masterPickListItemPanel.Top;
                    pick.Width = _masterPickListItemPanel.Width;
                    pick.Height = _masterPickListItemPanel.Height;
                    pick.Visible = true;

                    var delete = new PictureBox();
                    delete.Tag = new PickListItemData(PickListItemPart.Delete, OptionsHelper.PickList.GetPath(i), i);
                    delete.Image = _masterDeletePickListItemPictureBox.Image;
                    delete.SizeMode = _masterDeletePickListItemPictureBox.SizeMode;
                    delete.Left = _masterDeletePickListItemPictureBox.Left;
                    delete.Top = _masterDeletePickListItemPictureBox.Top;
                    delete.Cursor = _masterDeletePickListItemPictureBox.Cursor;
                    // The delete button stays hidden until the pointer enters the row.
                    delete.Visible = false;

                    var pin = new PictureBox();
                    pin.Tag = new PickListItemData(PickListItemPart.Pin, OptionsHelper.PickList.GetPath(i), i);
                    // Pin2 marks a pinned entry; an unpinned pin button is shown only while the
                    // pointer is over the row.
                    pin.Image = OptionsHelper.PickList.IsPinned(i) ? Resources.Pin2 : Resources.Pin;
                    pin.SizeMode = _masterPinPickListItemPictureBox.SizeMode;
                    pin.Left = _masterPinPickListItemPictureBox.Left;
                    pin.Top = _masterPinPickListItemPictureBox.Top;
                    pin.Cursor = _masterPinPickListItemPictureBox.Cursor;
                    pin.Visible = OptionsHelper.PickList.IsPinned(i);

                    var icon = new PictureBox();
                    icon.Tag = new PickListItemData(PickListItemPart.Icon, OptionsHelper.PickList.GetPath(i), i);
                    icon.Image = _masterPickListItemIconPictureBox.Image;
                    icon.SizeMode = _masterPickListItemIconPictureBox.SizeMode;
                    icon.Left = _masterPickListItemIconPictureBox.Left;
                    icon.Top = _masterPickListItemIconPictureBox.Top;
                    icon.Cursor = _masterPickListItemIconPictureBox.Cursor;
                    icon.Visible = true;

                    var label = new LinkLabel();
                    label.Tag = new PickListItemData(PickListItemPart.Label, OptionsHelper.PickList.GetPath(i), i);
                    label.LinkBehavior = _masterPickListItemLinkLabel.LinkBehavior;
                    label.TextAlign = _masterPickListItemLinkLabel.TextAlign;
                    // Shows only the file name without extension; the full path appears in the
                    // tool tip.
                    label.Text = Path.GetFileNameWithoutExtension(OptionsHelper.PickList.GetPath(i));
                    label.LinkArea = new LinkArea(0, -1);
                    label.Left = _masterPickListItemLinkLabel.Left;
                    label.Top = _masterPickListItemLinkLabel.Top;
                    label.Width = _masterPickListItemLinkLabel.Width;
                    label.Height = _masterPickListItemLinkLabel.Height;
                    label.AutoEllipsis = true;
                    label.Font = this.Font;
                    label.Visible = true;

                    // The add order fixes the child indexes the mouse handlers rely on: 0 delete,
                    // 1 pin, 2 icon, 3 label.
                    pick.Controls.Add(delete);
                    pick.Controls.Add(pin);
                    pick.Controls.Add(icon);
                    pick.Controls.Add(label);

                    // Rows are collected first and wired up and added to the panel in the loop
                    // below.
                    _pickListPanels.Add(pick);
                }

                // add new pick list panels
                foreach (var pick in _pickListPanels)
                {
                    // The row panel gets enter, hover and leave handlers but no click handler;
                    // only its children respond to clicks.
                    pick.MouseEnter += new EventHandler(OnPickListItemMouseEnter);
                    pick.MouseHover += new EventHandler(OnPickListItemMouseHover);
                    pick.MouseLeave += new EventHandler(OnPickListItemMouseLeave);

                    foreach (Control control in pick.Controls)
                    {
                        control.MouseEnter += OnPickListItemMouseEnter;
                        control.MouseHover += OnPickListItemMouseHover;
                        control.MouseLeave += OnPickListItemMouseLeave;
                        control.Click += OnPickListItemClick;
                    }

                    _bigPanel1.Controls.Add(pick);
                }
            }
        }

        /// <summary>
        /// Shows the row's delete and pin buttons and refreshes the pin image from the current
        /// pinned state.
        /// </summary>
        private void OnPickListItemMouseEnter(object sender, EventArgs e)
        {
            if (sender is Control control &&
                control.Tag is PickListItemData data)
            {
                _pickListPanels[data.Index].Controls[0].Visible = true;
                bool isPinned = OptionsHelper.PickList.IsPinned(data.Index);
                _pickListPanels[data.Index].Controls[1].Visible = true;
                ((PictureBox)_pickListPanels[data.Index].Controls[1]).Image = isPinned ? Resources.Pin2 : Resources.Pin;
            }
        }

        /// <summary>
        /// Shows the full path just below the row's label, using the label's height as the vertical
        /// offset.
        /// </summary>
        private void OnPickListItemMouseHover(object sender, EventArgs e)
        {
            if (sender is Control control &&
                control.Tag is PickListItemData data)
            {
                _toolTip.Show(OptionsHelper.PickList.GetPath(data.Index), _pickListPanels[data.Index].Controls[3], 0, _pickListPanels[data.Index].Controls[3].Height);
            }
        }

        /// <summary>
        /// Hides the row's buttons when the pointer really leaves the row. Moving from the row
        /// panel onto one of its children also raises MouseLeave, so the pointer is first checked
        /// against the row bounds in _bigPanel1 coordinates. A pinned entry keeps its pin button
        /// visible.
        /// </summary>
        private void OnPickListItemMouseLeave(object sender, EventArgs e)
        {
            if (sender is Control control &&
                control.Tag is PickListItemData data)
            {
                var mouse = _bigPanel1.PointToClient(Control.MousePosition);
                if (_pickListPanels[data.Index].Bounds.Contains(mouse))
                {
                    return; // mouse is still inside panel when mouse enters a child control
                }

                _pickListPanels[data.Index].Controls[0].Visible = false;
                bool isPinned = OptionsHelper.PickList.IsPinned(data.Index);
                _pickListPanels[data.Index].Controls[1].Visible = isPinned;
                ((PictureBox)_pickListPanels[data.Index].Controls[1]).Image = isPinned ? Resources.Pin2 : Resources.Pin;

                if (!_pickListPanels[data.Index].RectangleToScreen(_pickListPanels[data.Index].Bounds).Contains(Control.MousePosition))
                {
                    _toolTip.Hide(_pickListPanels[data.Index].Controls[3]);
                }
            }
        }

        /// <summary>
        /// Dispatches a click on a row child by the part stored in its tag. Icon clicks are
        /// ignored, delete and pin change the pick list and rebuild at once instead of waiting for
        /// the timer, and a label click opens that entry through the pick-list command. The rebuild
        /// happens only if the change moved PickList.Version.
        /// </summary>
        private void OnPickListItemClick(object sender, EventArgs e)
        {
            if (sender is Control control &&
                control.Tag is PickListItemData data)
            {
                switch (data.Part)
                {
                    case PickListItemPart.Icon:
                        break;

                    case PickListItemPart.Delete:
                        OptionsHelper.PickList.Remove(data.Index);
                        UpdatePickListItems(false);
                        break;

                    case PickListItemPart.Pin:
                        OptionsHelper.PickList.SetPin(data.Index, !OptionsHelper.PickList.IsPinned(data.Index));
                        UpdatePickListItems(false);
                        break;

                    case PickListItemPart.Label:
                        CommandManager_ExecutePickListItem(data.Index);
                        break;
                }
            }
        }

        /// <summary>
        /// Runs the pick-list command for one entry. A silent cancellation is ignored, an
        /// InvalidCastException is shown as the generic not-supported message, and any other
        /// exception is shown with its own message.
        /// </summary>
        private static void CommandManager_ExecutePickListItem(int nIndex)
        {
            try
            {
                APEnvironment.Engine.CommandManager.ExecuteListCommand(GUID_FILEPICKLISTCOMMAND, nIndex, false);
            }
            catch (SilentOperationCancelledException)
            {
                return;
            }
            catch (InvalidCastException)
            {
                APEnvironment.Engine.MessageService.Error(new NotSupportedException().Message);
                return;
            }
            catch (Exception ex)
            {
                APEnvironment.Engine.MessageService.Error(ex.Message);
            }
        }

        /// <summary>
        /// Runs a standard command with the same error handling as the pick-list command.
        /// </summary>
        private static void CommandManager_ExecuteStandardCommand(Guid commandGuid)
        {
            try
            {
                // The catch-Seubaufn for the standard commands were formerly placed within the frame component, but now the commands are opened via a new type of command. Because of this relocation, the try-catch block handling different types of
                // errors separately is no longer available (e.g. checking for SilentOperationCancelledException before InvalidCastException), otherwise e.g. cancling the creation of a new project will throw an error.
                APEnvironment.Engine.CommandManager.ExecuteStandardCommand(commandGuid, false);
            }
            catch (SilentOperationCancelledException)
            {
            }
            catch (InvalidCastException)
            {
                APEnvironment.Engine.MessageService.Error(new NotSupportedException().Message);
            }
            catch (Exception ex3)
            {
                APEnvironment.Engine.MessageService.Error(ex3.Message);
            }
        }

        #endregion

        #region event handler

        /// <summary>
        /// Polling keeps the rows in step with pick-list changes made elsewhere; the version check
        /// inside UpdatePickListItems keeps ticks cheap when nothing changed.
        /// </summary>
        private void OnTimerTick(object sender, EventArgs e)
        {
            if (_handleDestroyed)
            {
                return;
            }

            UpdatePickListItems(false);
        }

        /// <summary>
        /// The three link labels each map to one standard command GUID declared at the end of the
        /// class.
        /// </summary>
        private void OnNewProjectLinkLabelClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            CommandManager_ExecuteStandardCommand(GUID_FILENEWCOMMAND);
        }

        private void OnOpenProjectFileLinkLabelClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            CommandManager_ExecuteStandardCommand(GUID_FILEOPENCOMMAND);
        }

        private void OnOpenProjectFromPLCLinkLabelClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            CommandManager_ExecuteStandardCommand(GUID_SOURCEUPLOADCOMMAND);
        }

        /// <summary>
        /// Passes true so that the number of rows is recalculated for the new height even when the
        /// version is unchanged.
        /// </summary>
        private void OnBigPanel1SizeChanged(object sender, EventArgs e)
        {
            UpdatePickListItems(true);
        }

        /// <summary>
        /// Unchecking stores DoNothing, not the previous startup choice.
        /// </summary>
        private void OnShowPageOnStartupCheckBoxCheckedChanged(object sender, EventArgs e)
        {
            OptionsHelper.AtStartup = _showPageOnStartupCheckBox.Checked ? AtStartup2.ShowStartPage : AtStartup2.DoNothing;
        }

        private void OnClosePageAfterProjectLoadCheckBoxCheckedChanged(object sender, EventArgs e)
        {
            OptionsHelper.CloseStartPageAfterProjectLoad = _closePageAfterProjectLoadCheckBox.Checked;
        }

        #endregion

        #region COM

        #region IOleClientSite Members

        /// <summary>
        /// The IOleClientSite members do nothing.
        /// </summary>
        public void SaveObject()
        {
        }

        public void GetMoniker(uint dwAssign, uint dwWhichMoniker, object ppmk)
        {
        }

        public void GetContainer(object ppContainer)
        {
            ppContainer = this;
        }

        public void ShowObject()
        {
        }

        public void OnShowWindow(bool fShow)
        {
        }

        public void RequestNewObjectLayout()
        {
        }

        #endregion

        #region IServiceProvider Members

        /// <summary>
        /// Used both as the service GUID and as the interface GUID in QueryService.
        /// </summary>
        private static readonly Guid IID_IAuthenticate = new Guid("79eac9d0-baf9-11ce-8c82-00aa004ba90b");

        /// <summary>
        /// Gives out an IAuthenticate pointer only when both the service and the interface GUID
        /// match it. GetComInterfaceForObject returns a pointer that already holds a reference for
        /// the caller. Every other request gets a null pointer and INET_E_DEFAULT_ACTION.
        /// </summary>
        public int QueryService(ref Guid guidService, ref Guid riid, out IntPtr ppvObject)
        {
            if (guidService.CompareTo(IID_IAuthenticate) == 0)
            {
                if (riid.CompareTo(IID_IAuthenticate) == 0)
                {
                    ppvObject = Marshal.GetComInterfaceForObject(this, typeof(IAuthenticate));
                    return S_OK;
                }
            }

            ppvObject = IntPtr.Zero;
            return INET_E_DEFAULT_ACTION;
        }

        #endregion

        #region  IAuthenticate Members

        /// <summary>
        /// Prompts for proxy credentials when a default proxy is configured. On confirmation, the
        /// name and password are copied into COM task memory, which the caller frees, and S_OK is
        /// returned. No proxy or a cancelled prompt returns E_FAIL.
        /// </summary>
        public int Authenticate(ref IntPtr phwnd, ref IntPtr pszUsername, ref IntPtr pszPassword)
        {
            string proxy = ProxyInformation.GetDefaultWebProxy();

            if (proxy != null)
            {
                var username = OptionsHelper.ProxyUsername;
                var password = OptionsHelper.ProxyPassword;

                // The two out arguments replace the values read from the options just above with
                // what the prompt returns.
                if (Authentication.PromptForPassword(phwnd, proxy, string.Format(Resources.ConnectTo, proxy), string.Format(Resources.ConnectToProxyServer, proxy), false, true, out username, out password))
                {
                    pszUsername = Marshal.StringToCoTaskMemAuto(username);
                    pszPassword = Marshal.StringToCoTaskMemAuto(password);
                    return S_OK;
                }
            }

            return E_FAIL;
        }

        #endregion

        #region IDocHostUIHandler Members

        /// <summary>
        /// Returns E_NOTIMPL to the caller instead of showing a menu of its own.
        /// </summary>
        public uint ShowContextMenu(uint dwID, ref tagPOINT ppt, object pcmdtReserved, object pdispReserved)
        {
            return E_NOTIMPL;
        }

        public void GetHostInfo(ref DOCHOSTUIINFO pInfo)
        {
            // cbSize is set from the marshalled size of the structure so the caller can check
            // which layout it received.
            pInfo.cbSize = (uint)Marshal.SizeOf(pInfo);
            // do not show 3d border around WebBrowser control
            pInfo.dwFlags = DOCHOSTUIFLAG_NO3DBORDER;
            // no special reaction to mouse events, WebBrowser will only raise double click event for us
            pInfo.dwDoubleClick = DOCHOSTUIDBLCLK_DEFAULT;
            // we do not override WebBrowser's style sheet settings
            pInfo.pchHostCss = null;
            // we do not override WebBrowser's namespace configuration
            pInfo.pchHostNS = null;
        }

        public void ShowUI(uint dwID, ref object pActiveObject, ref object pCommandTarget, ref object pFrame, ref object pDoc)
        {
            // Our own user interface will not be shown and thus we do not disable anything.
        }

        public void HideUI()
        {
            // Our own user interface will not be shown and thus we do not disable anything.
        }

        public void UpdateUI()
        {
            // Our own user interface will not be shown and thus we do not disable anything.
        }

        public void EnableModeless(int fEnable)
        {
            // Our own user interface will not be shown and thus does not react to this call.
        }

        public void OnDocWindowActivate(int fActivate)
        {
            // Our own user interface will not be shown and thus does not react to this call.
        }

        public void OnFrameWindowActivate(int fActivate)
        {
            // Our own user interface will not be shown and thus does not react to this call.
        }

        public void ResizeBorder(ref tagRECT prcBorder, int pUIWindow, int fFrameWindow)
        {
            // Our own user interface will not be shown and thus does not react to this call.
        }

        /// <summary>
        /// Accelerators, drop targets and URL translation are all left to the caller by returning
        /// E_NOTIMPL.
        /// </summary>
        public uint TranslateAccelerator(ref tagMSG lpMsg, ref Guid pguidCmdGroup, uint nCmdID)
        {
            return E_NOTIMPL;
        }

        public void GetOptionKeyPath(ref String pchKey, uint dw)
        {
        }

        public uint GetDropTarget(int pDropTarget, ref int ppDropTarget)
        {
            return E_NOTIMPL;
        }

        /// <summary>
        /// No external object is exposed to page script.
        /// </summary>
        public void GetExternal(out Object ppDispatch)
        {
            ppDispatch = null;
        }

        public uint TranslateUrl(uint dwTranslate, string pchURLIn, ref string ppchURLOut)
        {
            return E_NOTIMPL;
        }

        /// <summary>
        /// Passes the data object through unchanged.
        /// </summary>
        public System.Windows.Forms.IDataObject FilterDataObject(System.Windows.Forms.IDataObject pDO)
        {
            return pDO;
        }

        #endregion

        #endregion

        #region component designer

        /// <summary>
        /// Disposes the container's tool tip and timer, then lets the base class dispose child
        /// controls, which include the WebView2 inside its panel.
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
        /// Designer layout: ApplyResources loads position, size and text for each control from the
        /// form resources. The master row controls are built here and stay in place as templates;
        /// note that their child order inside the master panel differs from the order used for
        /// cloned rows. The timer is enabled here, so it starts ticking as soon as a message loop
        /// runs.
        /// </summary>
        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            var resources = new System.ComponentModel.ComponentResourceManager(typeof(StartPageView));
            var pictureBox1 = new PictureBox();
            var pictureBox2 = new PictureBox();
            var pictureBox3 = new PictureBox();
            var linkLabel1 = new LinkLabel();
            var linkLabel3 = new LinkLabel();
            var linkLabel2 = new LinkLabel();
            var label3 = new Label();
            var label1 = new Label();
            var label2 = new Label();
            _masterPickListItemIconPictureBox = new PictureBox();
            _masterPinPickListItemPictureBox = new PictureBox();
            _masterDeletePickListItemPictureBox = new PictureBox();
            _bigPanel1 = new Panel();
            _masterPickListItemPanel = new Panel();
            _masterPickListItemLinkLabel = new LinkLabel();
            _toolTip = new ToolTip(components);
            _timer = new Timer(components);
            _showPageOnStartupCheckBox = new CheckBox();
            _closePageAfterProjectLoadCheckBox = new CheckBox();
            _bigPanel2 = new Panel();
            _panelWebView2 = new Panel();
            _topPanel = new Panel();
            _versionLabel = new Label();
            _iconPictureBox = new PictureBox();
            ((System.ComponentModel.ISupportInitialize)(pictureBox1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(pictureBox2)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(pictureBox3)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(_masterPickListItemIconPictureBox)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(_masterPinPickListItemPictureBox)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(_masterDeletePickListItemPictureBox)).BeginInit();
            _bigPanel1.SuspendLayout();
            _masterPickListItemPanel.SuspendLayout();
            _bigPanel2.SuspendLayout();
            _topPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(_iconPictureBox)).BeginInit();
            SuspendLayout();
            // 
            // pictureBox1
            // 
            pictureBox1.Image = Resources.StartPage_CreateNewProject;
            resources.ApplyResources(pictureBox1, "pictureBox1");
            pictureBox1.Name = "pictureBox1";
            pictureBox1.TabStop = false;
            // 
            // pictureBox2
            // 
            pictureBox2.Image = Resources.StartPage_OpenProjectFromDisk;
            resources.ApplyResources(pictureBox2, "pictureBox2");
            pictureBox2.Name = "pictureBox2";
            pictureBox2.TabStop = false;
            // 
            // pictureBox3
            // 
            pictureBox3.Image = Resources.StartPage_OpenArchiveFromPLC;
            resources.ApplyResources(pictureBox3, "pictureBox3");
            pictureBox3.Name = "pictureBox3";
            pictureBox3.TabStop = false;
            // 
            // linkLabel1
            // 
            resources.ApplyResources(linkLabel1, "linkLabel1");
            linkLabel1.LinkBehavior = LinkBehavior.HoverUnderline;
            linkLabel1.Name = "linkLabel1";
            linkLabel1.TabStop = true;
            linkLabel1.LinkClicked += OnNewProjectLinkLabelClicked;
            // 
            // linkLabel3
            // 
            resources.ApplyResources(linkLabel3, "linkLabel3");
            linkLabel3.LinkBehavior = LinkBehavior.HoverUnderline;
            linkLabel3.Name = "linkLabel3";
            linkLabel3.TabStop = true;
            linkLabel3.LinkClicked += OnOpenProjectFromPLCLinkLabelClicked;
            // 
            // linkLabel2
            // 
            resources.ApplyResources(linkLabel2, "linkLabel2");
            linkLabel2.LinkBehavior = LinkBehavior.HoverUnderline;
            linkLabel2.Name = "linkLabel2";
            linkLabel2.TabStop = true;
            linkLabel2.LinkClicked += OnOpenProjectFileLinkLabelClicked;
            // 
            // label3
            // 
            resources.ApplyResources(label3, "label3");
            label3.ForeColor = Color.Gray;
            label3.Name = "label3";
            // 
            // label1
            // 
            resources.ApplyResources(label1, "label1");
            label1.ForeColor = Color.Gray;
            label1.Name = "label1";
            // 
            // label2
            // 
            resources.ApplyResources(label2, "label2");
            label2.ForeColor = Color.Gray;
            label2.Name = "label2";
            // 
            // _masterPickListItemIconPictureBox
            // 
            _masterPickListItemIconPictureBox.Image = Resources.StartPage_OpenProjectFromDisk;
            resources.ApplyResources(_masterPickListItemIconPictureBox, "_masterPickListItemIconPictureBox");
            _masterPickListItemIconPictureBox.Name = "_masterPickListItemIconPictureBox";
            _masterPickListItemIconPictureBox.TabStop = false;
            // 
            // _masterPinPickListItemPictureBox
            // 
            _masterPinPickListItemPictureBox.Cursor = Cursors.Hand;
            _masterPinPickListItemPictureBox.Image = Resources.Pin2;
            resources.ApplyResources(_masterPinPickListItemPictureBox, "_masterPinPickListItemPictureBox");
            _masterPinPickListItemPictureBox.Name = "_masterPinPickListItemPictureBox";
            _masterPinPickListItemPictureBox.TabStop = false;
            // 
            // _masterDeletePickListItemPictureBox
            // 
            _masterDeletePickListItemPictureBox.Cursor = Cursors.Hand;
            _masterDeletePickListItemPictureBox.Image = Resources.EditDelete;
            resources.ApplyResources(_masterDeletePickListItemPictureBox, "_masterDeletePickListItemPictureBox");
            _masterDeletePickListItemPictureBox.Name = "_masterDeletePickListItemPictureBox";
            _masterDeletePickListItemPictureBox.TabStop = false;
            // 
            // _bigPanel1
            // 
            resources.ApplyResources(_bigPanel1, "_bigPanel1");
            _bigPanel1.Controls.Add(label1);
            _bigPanel1.Controls.Add(_masterPickListItemPanel);
            _bigPanel1.Controls.Add(label3);
            _bigPanel1.Controls.Add(linkLabel3);
            _bigPanel1.Controls.Add(pictureBox3);
            _bigPanel1.Controls.Add(linkLabel2);
            _bigPanel1.Controls.Add(pictureBox2);
            _bigPanel1.Controls.Add(linkLabel1);
            _bigPanel1.Controls.Add(pictureBox1);
            _bigPanel1.Name = "_bigPanel1";
            _bigPanel1.SizeChanged += OnBigPanel1SizeChanged;
            // 
            // _masterPickListItemPanel
            // 
            _masterPickListItemPanel.Controls.Add(_masterDeletePickListItemPictureBox);
            _masterPickListItemPanel.Controls.Add(_masterPickListItemLinkLabel);
            _masterPickListItemPanel.Controls.Add(_masterPinPickListItemPictureBox);
            _masterPickListItemPanel.Controls.Add(_masterPickListItemIconPictureBox);
            resources.ApplyResources(_masterPickListItemPanel, "_masterPickListItemPanel");
            _masterPickListItemPanel.Name = "_masterPickListItemPanel";
            // 
            // _masterPickListItemLinkLabel
            // 
            resources.ApplyResources(_masterPickListItemLinkLabel, "_masterPickListItemLinkLabel");
            _masterPickListItemLinkLabel.LinkBehavior = LinkBehavior.HoverUnderline;
            _masterPickListItemLinkLabel.Name = "_masterPickListItemLinkLabel";
            _masterPickListItemLinkLabel.TabStop = true;
            // 
            // _timer
            // 
            _timer.Enabled = true;
            _timer.Interval = 250;
            _timer.Tick += OnTimerTick;
            // 
            // _showPageOnStartupCheckBox
            // 
            resources.ApplyResources(_showPageOnStartupCheckBox, "_showPageOnStartupCheckBox");
            _showPageOnStartupCheckBox.Name = "_showPageOnStartupCheckBox";
            _showPageOnStartupCheckBox.UseVisualStyleBackColor = true;
            _showPageOnStartupCheckBox.CheckedChanged += OnShowPageOnStartupCheckBoxCheckedChanged;
            // 
            // _closePageAfterProjectLoadCheckBox
            // 
            resources.ApplyResources(_closePageAfterProjectLoadCheckBox, "_closePageAfterProjectLoadCheckBox");
            _closePageAfterProjectLoadCheckBox.Name = "_closePageAfterProjectLoadCheckBox";
            _closePageAfterProjectLoadCheckBox.UseVisualStyleBackColor = true;
            _closePageAfterProjectLoadCheckBox.CheckedChanged += OnClosePageAfterProjectLoadCheckBoxCheckedChanged;
            // 
            // _bigPanel2
            // 
            resources.ApplyResources(_bigPanel2, "_bigPanel2");
            _bigPanel2.Controls.Add(_panelWebView2);
            _bigPanel2.Controls.Add(label2);
            _bigPanel2.Name = "_bigPanel2";
            // 
            // _panelWebView2
            // 
            resources.ApplyResources(_panelWebView2, "_panelWebView2");
            _panelWebView2.Name = "_panelWebView2";
            // 
            // _topPanel
            // 
            resources.ApplyResources(_topPanel, "_topPanel");
            _topPanel.BackColor = Color.FromArgb(99, 99, 99);
            _topPanel.Controls.Add(_versionLabel);
            _topPanel.Controls.Add(_iconPictureBox);
            _topPanel.Name = "_topPanel";
            // 
            // _versionLabel
            // 
            resources.ApplyResources(_versionLabel, "_versionLabel");
            _versionLabel.ForeColor = Color.LightGray;
            _versionLabel.Name = "_versionLabel";
            // 
            // _iconPictureBox
            // 
            _iconPictureBox.Image = Resources.ELREVIA;
            resources.ApplyResources(_iconPictureBox, "_iconPictureBox");
            _iconPictureBox.Name = "_iconPictureBox";
            _iconPictureBox.TabStop = false;
            // 
            // StartPageView
            // 
            resources.ApplyResources(this, "$this");
            AutoScaleMode = AutoScaleMode.Font;
            BackColor = Color.White;
            Controls.Add(_topPanel);
            Controls.Add(_bigPanel2);
            Controls.Add(_closePageAfterProjectLoadCheckBox);
            Controls.Add(_showPageOnStartupCheckBox);
            Controls.Add(_bigPanel1);
            Name = "StartPageView";
            ((System.ComponentModel.ISupportInitialize)(pictureBox1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(pictureBox2)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(pictureBox3)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(_masterPickListItemIconPictureBox)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(_masterPinPickListItemPictureBox)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(_masterDeletePickListItemPictureBox)).EndInit();
            _bigPanel1.ResumeLayout(false);
            _bigPanel1.PerformLayout();
            _masterPickListItemPanel.ResumeLayout(false);
            _masterPickListItemPanel.PerformLayout();
            _bigPanel2.ResumeLayout(false);
            _bigPanel2.PerformLayout();
            _topPanel.ResumeLayout(false);
            _topPanel.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(_iconPictureBox)).EndInit();
            ResumeLayout(false);
            PerformLayout();
        }

        #endregion

        /// <summary>
        /// Identifies which part of a recent-project row a control is; the click handler branches
        /// on it.
        /// </summary>
        private enum PickListItemPart
        {
            Panel,
            Delete,
            Pin,
            Icon,
            Label,
        }

        /// <summary>
        /// Tag object attached to each row control, linking it to a pick-list index. Index is only
        /// valid until the next rebuild, since a rebuild creates new tags in list order.
        /// </summary>
        private class PickListItemData
        {
            internal PickListItemPart Part { get; private set; }

            /// <summary>
            /// Holds the path at build time; the handlers read the path from the pick list by Index
            /// instead.
            /// </summary>
            internal string Item { get; private set; }

            internal int Index { get; private set; }

            internal PickListItemData(PickListItemPart part, string item, int index)
            {
                Part = part;
                Item = item;
                Index = index;
            }
        }

        /// <summary>
        /// Command GUIDs passed to the command manager by the link and row handlers.
        /// </summary>
        private static readonly Guid GUID_FILEPICKLISTCOMMAND = new Guid("{6CD635DE-B047-4402-8EF2-973AA9C415DF}");
        private static readonly Guid GUID_FILENEWCOMMAND = new Guid("{142063FF-039A-46ff-AFD8-16C0C4AFAACD}");
        private static readonly Guid GUID_FILEOPENCOMMAND = new Guid("{9D09E965-6254-46fd-9C21-B27FD2E97B52}");
        private static readonly Guid GUID_SOURCEUPLOADCOMMAND = new Guid("{5637CD44-CB3D-4f7c-BA9A-80E81482CD7B}");
        /// <summary>
        /// Last segment of the persistent browser data folder, so every instance shares one folder.
        /// </summary>
        private static readonly Guid s_GuidStartPage = new Guid("{CA9485EB-88FE-4F14-AAC6-57160BCEB551}");
    }
}

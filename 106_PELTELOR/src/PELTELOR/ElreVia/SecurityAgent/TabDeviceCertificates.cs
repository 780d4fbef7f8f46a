/*
 * Shows the primary project's devices in one tree and the selected device's certificates in a
 * second tree, and runs certificate operations on the device over a shared online connection.
 * Selecting a device refills the certificate model, and selecting a certificate node recomputes
 * which buttons are enabled. Most device operations follow the same order: check that the device
 * still exists in the primary project, call StartLengthyOperation, call SharedConnect, call the
 * IOnlineX509CertificateAgent, refill the certificate model, then in finally call SharedDisconnect
 * if connected and StopLengthyOperation. Creating a self-signed certificate polls the device until
 * its state leaves Calculating, and a shared flag set on project close, Passivate or Activate
 * stops that polling. CSR helpers are cached per device GUID so that a CSR created by one click
 * can be uploaded by a later one.
 */
using PELTELOR.ElreVia;
using PELTELOR.ElreVia.Controls.Collections;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.Core.Security;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.SecurityAgent.UI;
using PELTELOR.ElreVia.Utilities;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using System.Security.Cryptography.X509Certificates;
using System.IO;

namespace PELTELOR.ElreVia.SecurityAgent
{
/// <summary>
/// Tab page for the security screen, reached through ISecurityScreenTab; the screen drives it
/// through Notify, and the two trees drive it through their selection, drag and double-click
/// events.
/// </summary>
[AssociatedOnlineHelpTopic("elrevia_security_agent.chm::/_csa_dlg_security_screen_devices.htm")]
    public class TabDeviceCertificates : UserControl, ISecurityScreenTab
    {
        /// <summary>
        /// Left tree; each selectable row is an InfoNode whose ObjectGuid identifies the device and
        /// whose Usage and TrustLevel identify a certificate store.
        /// </summary>
        private TreeTableView _treeDevices = new TreeTableView();
        /// <summary>
        /// Right tree; rows are CertNode entries for existing certificates or InfoNode placeholders
        /// for missing or failed ones, refilled from whichever device node is passed to Refill.
        /// </summary>
        private TreeTableView _treeCerts = new TreeTableView();
        private DeviceModel _modelDevices;
        private CertModel _modelCerts;
        /// <summary>
        /// Cache keyed by device ObjectGuid. PrepareCsrHelper adds an entry only after TryInit
        /// succeeds, UpdateCertControlStates reads UploadPrepared from it, and OnHandleDestroyed
        /// calls CleanUp on every entry. Entries are never removed in this class, so a helper
        /// outlives the single click that created it.
        /// </summary>
        private Dictionary<Guid, CsrHelper> _devicesToCsrHelpers = new Dictionary<Guid, CsrHelper>();

        private readonly object _connectionObject = new object();

        /// <summary>
        /// Read inside the polling loop of CreateSelfSignedCert, which keeps the UI alive with
        /// Application.DoEvents, so ObjectMgr_ProjectClosing or Notify can set it while a creation
        /// is running. CreateSelfSignedCert clears it at both its start and its end.
        /// </summary>
        private bool _bAbortCreateCertOperation = false;

        #region Constructor, OnHandleDestroyed, ObjectMgr_ProjectClosing

        public TabDeviceCertificates()
        {
            InitializeComponent();
            this.Dock = DockStyle.Fill;

            // Texts are cleared so that the buttons show only their images; the tooltips set below
            // carry their meaning.
            _btnRefresh.Text           = "";
            _btnDelete.Text            = "";
            _btnCreateCert.Text        = "";
            _btnDownloadCert.Text      = "";
            _btnUploadCert.Text        = "";
            _btnDetails.Text           = "";
            _btnRecreate.Text          = "";
            _btnCreateCsr.Text         = "";
            _btnUploadCsr.Text          = "";
            _btnUploadCert.Image       = Helper.UIService.GetStaticBitmap(SecurityBitmapUsage.Export);
            _btnRefresh.Image          = Helper.BITMAP_REFRESH;
            _btnDelete.Image           = Helper.UIService.GetStaticBitmap(SecurityBitmapUsage.Remove);
            _btnCreateCert.Image       = Helper.BITMAP_CREATE_CERT;
            _btnDownloadCert.Image     = Helper.BITMAP_DOWNLOAD;
            _btnUploadCert.Image       = Helper.BITMAP_UPLOAD;
            _btnDetails.Image          = Helper.BITMAP_PROPS;
            _btnRecreate.Image         = Helper.BITMAP_RECREATE;
            _btnCreateCsr.Image        = Helper.BITMAP_CREATE_CSR;
            _btnUploadCsr.Image         = Helper.BITMAP_CSR_UPLOAD;
            // Only Refresh starts enabled; the other buttons depend on a selection and are
            // recomputed by UpdateDeviceControlStates and UpdateCertControlStates.
            _btnRefresh.Enabled        = true;
            _btnUploadCert.Enabled     = false;
            _btnDownloadCert.Enabled   = false;
            _btnDelete.Enabled         = false;
            _btnCreateCert.Enabled     = false;
            _btnDetails.Enabled        = false;
            _btnRecreate.Enabled       = false;
            _btnCreateCsr.Enabled      = false;
            _btnUploadCsr.Enabled       = false;

            // Compares the assembly version of the online manager's implementation type with
            // 3.5.17.0. Both CSR buttons stay hidden below that version; this check runs only
            // once, at construction.
            bool bIsCsrSupported = APEnvironment.OnlineMgr.GetType().Assembly.GetName().Version >= new Version("3.5.17.0");
            _btnCreateCsr.Visible = bIsCsrSupported;
            _btnUploadCsr.Visible  = bIsCsrSupported;

            // Each model is bound to its own tree before the tree's Model property is set, so
            // Refill and RaiseChanged on a model update that tree.
            _modelDevices = new DeviceModel(_treeDevices);
            _modelCerts   = new CertModel(_treeCerts);

            _treeDevices.Model                      = _modelDevices;
            _treeDevices.Dock                       = DockStyle.Fill;
            _treeDevices.KeepColumnWidthsAdjusted   = true;
            _treeDevices.MultiSelect                = false;
            _treeDevices.ShowLines                  = false;
            _treeDevices.GridLines                  = true;
            _treeDevices.ShowRootLines              = true;
            _treeDevices.OpenEditOnDblClk           = false;
            // The device tree is the drop target and the certificate tree is the drag source (see
            // _treeCerts_NodeDrag); together they let a certificate be moved to another trust
            // store of the same device.
            _treeDevices.AllowDrop                  = true;
            _treeDevices.DragDrop                  += new DragEventHandler   (_treeDevices_DragDrop);
            _treeDevices.DragOver                  += new DragEventHandler   (_treeDevices_DragOver);
            _treeDevices.SelectionChanged          += new EventHandler       (_treeDevices_SelectionChanged);
            _treeDevices.DistributeColumnWidths(100);
            _treeDevices.AutoScroll                 = true;

            _treeCerts.Model                        = _modelCerts;
            _treeCerts.Dock                         = DockStyle.Fill;
            _treeCerts.KeepColumnWidthsAdjusted     = true;
            _treeCerts.MultiSelect                  = false;
            _treeCerts.ShowLines                    = false;
            _treeCerts.GridLines                    = true;
            _treeCerts.ShowRootLines                = true;
            _treeCerts.OpenEditOnDblClk             = false;
            _treeCerts.DoubleClick                 += new EventHandler           (_treeCerts_DoubleClick);
            // Drops onto the certificate tree itself are refused; a certificate can be moved only
            // by dropping it on a device-tree node.
            _treeCerts.AllowDrop                    = false;
            _treeCerts.NodeDrag                    += new TreeTableViewDragEventHandler(_treeCerts_NodeDrag);
            _treeCerts.SelectionChanged            += new EventHandler           (_treeCerts_SelectionChanged);
            _treeCerts.AutoScroll                   = true;

            _panel1.Controls.Add(_treeDevices);
            _panel2.Controls.Add(_treeCerts);

            // Init runs after both trees are configured and added to their panels; Notify calls it
            // again on Activate and Online.
            _modelDevices.Init();
            _modelCerts.Init();

            _toolTip.SetToolTip(_btnRefresh, Resources.Tooltip_Refresh);
            _toolTip.SetToolTip(_btnDownloadCert, Resources.Tooltip_Download);
            _toolTip.SetToolTip(_btnUploadCert, Resources.Tooltip_Upload);
            _toolTip.SetToolTip(_btnCreateCert, Resources.Tooltip_CreateCert);
            _toolTip.SetToolTip(_btnDelete, Resources.Tooltip_DeleteCert);
            _toolTip.SetToolTip(_btnDetails, Resources.Tooltip_ShowDetails);
            _toolTip.SetToolTip(_btnRecreate, Resources.Tooltip_RecreateCert);
            _toolTip.SetToolTip(_btnCreateCsr, Resources.Tooltip_CreateCsr);
            _toolTip.SetToolTip(_btnUploadCsr, Resources.Tooltip_UploadCsr);

            // Lets a running self-signed certificate creation stop when the primary project
            // closes.
            APEnvironment.ObjectMgr.ProjectClosing                 += ObjectMgr_ProjectClosing;
        }

        protected override void OnHandleDestroyed(EventArgs e)
        {
            // Every cached CSR helper gets CleanUp once the window handle is gone; the dictionary
            // itself keeps its entries.
            base.OnHandleDestroyed(e);

            foreach (var helper in this._devicesToCsrHelpers.Values)
                helper.CleanUp();
        }

        private void ObjectMgr_ProjectClosing(object sender, ProjectClosingEventArgs e)
        {
            // Only the closing of the primary project sets the abort flag; closing any other
            // project leaves a running creation untouched.
            if (APEnvironment.Engine.Projects.PrimaryProject != null
                && APEnvironment.Engine.Projects.PrimaryProject.Handle == e.ProjectHandle)
            {
                this._bAbortCreateCertOperation = true;
            }
        }

        #endregion

        #region ISecurityScreenTab Members

        public Control TabControl
        {
            get { return this; }
        }

        public string TabName
        {
            get { return Resources.TabDeviceCertificates_Name; }
        }

        public void Notify(SecurityScreenNotification notification)
        {
            // The three blocks below are not exclusive. Activate runs all of them: it recomputes
            // the button states, re-initialises both models and sets the abort flag. Online runs
            // the first two. Passivate runs only the third. WarnIfExpired runs only the first.
            if (notification == SecurityScreenNotification.WarnIfExpired
                || notification == SecurityScreenNotification.Activate
                || notification == SecurityScreenNotification.Online)
            {
                // Runs only when the manager has flagged that the security screen was opened
                // because of an expiry warning; the flag is cleared below, so the forced switch
                // happens once per time it is set.
                if (notification == SecurityScreenNotification.WarnIfExpired && SecurityAgentManager.Singleton.OpenedSecurityScreen)
                {
                    // Parent is expected to be the tab page and Parent.Parent the security
                    // TabControl; in any other layout the switch is skipped, but the flag is still
                    // cleared.
                    if (Parent?.Parent is System.Windows.Forms.TabControl)
                    {
                        // tabpage_Certificates --> tabcontrol_Security
                        System.Windows.Forms.TabControl tabControlSecurity = Parent?.Parent as System.Windows.Forms.TabControl;

                        // tabpage_Certificates --> tabcontrol_Security --> tabpage_Certificates(this)
                        TabPage tabPageCertificates = TabPage.GetTabPageOfComponent(TabControl);

                        if (tabPageCertificates != null && tabControlSecurity != null)
                        {
                            // refresh cert screen, it is about to show
                            tabControlSecurity.SelectedTab = tabPageCertificates;
                            // Calls the click handler directly so that the device list is refilled
                            // the same way as a user refresh before the top node is selected.
                            _btnRefresh_Click(this, EventArgs.Empty);

                            TreeTableViewNode tNode = this._treeDevices.TopNode;
                            if (tNode != null)
                            {
                                tNode.Selected = true;
                            }
                        }
                    }

                    SecurityAgentManager.Singleton.OpenedSecurityScreen = false;
                }

                // For Activate and Online these state updates run before the models are
                // re-initialised below.
                UpdateDeviceControlStates();
                UpdateCertControlStates();
            }

            if (notification == SecurityScreenNotification.Activate
                || notification == SecurityScreenNotification.Online)
            {
                _modelDevices.Init();
                _modelCerts.Init();
            }

            if (notification == SecurityScreenNotification.Passivate
                || notification == SecurityScreenNotification.Activate)
            {
                // Leaving or re-entering the tab tells a running creation loop to stop at its next
                // poll.
                this._bAbortCreateCertOperation = true;
            }
        }

        #endregion

        #region Utility Funcitons

        private void StartLengthyOperation()
        {
            // Disabling the split container locks both trees and every button at once; callers
            // that may throw put StopLengthyOperation in a finally block so the UI is never left
            // locked.
            _splitContainer.Enabled = false;
            _splitContainer.Parent.Cursor = Cursors.WaitCursor;
        }

        private void StopLengthyOperation()
        {
            // Re-enables the split container without any condition, so callers recompute the
            // button states afterwards where those matter.
            _splitContainer.Parent.Cursor = Cursors.Default;
            _splitContainer.Enabled = true;
        }

        #endregion

        #region Devices

        /// <summary>
        /// Updates the button controles.
        /// </summary>
        private void UpdateDeviceControlStates()
        {
            // Refresh and Download are first reset and then re-enabled from the current state.
            // Without a primary project the whole split container is disabled. Download is enabled
            // only when exactly one device-tree node is selected and it is an InfoNode of usage
            // CertStore.
            _btnRefresh.Enabled    = false;
            _btnDownloadCert.Enabled  = false;

            if (APEnvironment.Engine.Projects.PrimaryProject != null)
            {
                _splitContainer.Enabled   = true;
                _btnRefresh.Enabled       = true;

                if (_treeDevices.SelectedNodes.Count == 1)
                {
                    InfoNode infoNode = _treeDevices.GetModelNode(_treeDevices.SelectedNodes[0]) as InfoNode;

                    if ((infoNode != null) &&
                        (infoNode.Usage == InfoNodeUsage.CertStore))
                    {
                        _btnDownloadCert.Enabled = true;
                    }

                }
            }
            else
            {
                _splitContainer.Enabled = false;
            }
        }

        private void _treeDevices_DragOver(object sender, DragEventArgs e)
        {
            // Only data packed by _treeCerts_NodeDrag, a TreeTableViewDragEventArgs with a node,
            // gets the Move effect; any other data leaves the effect unchanged.
            TreeTableViewDragEventArgs dragData = e.Data.GetData(typeof(TreeTableViewDragEventArgs)) as TreeTableViewDragEventArgs;

            if (dragData != null)
            {
                if (dragData.Node != null)
                {
                    e.Effect = DragDropEffects.Move;
                }
            }
        }

        private void _treeDevices_DragDrop(object sender, DragEventArgs e)
        {
            // The source store is the node currently selected in the device tree, whose
            // certificates are listed on the right; the target store is the device node under the
            // cursor at drop time.
            TreeTableViewDragEventArgs dragData = e.Data.GetData(typeof(TreeTableViewDragEventArgs)) as TreeTableViewDragEventArgs;

            if (dragData != null)
            {
                if (dragData.Node != null)
                {
                    if (_treeDevices.SelectedNodes.Count == 1)
                    {
                        CertNode dragCertNode = _treeCerts.GetModelNode(dragData.Node) as CertNode;
                        InfoNode dragInfoNode = _treeDevices.GetModelNode(_treeDevices.SelectedNodes[0]) as InfoNode;

                        if ((dragCertNode != null) &&
                            (dragCertNode.Certificate is IX509CustomCertificate) &&
                            (dragInfoNode != null))
                        {
                            // DragEventArgs carries screen coordinates, so they are converted to
                            // client coordinates before the hit test.
                            Point   p       = _treeDevices.PointToClient(new Point(e.X, e.Y));
                            TreeTableViewNode node    = _treeDevices.GetNodeAt(p.X, p.Y);

                            if (node != null)
                            {
                                InfoNode dropInfoNode = _treeDevices.GetModelNode(node) as InfoNode;

                                if (dropInfoNode != null)
                                {
                                    // A different ObjectGuid means a different device, which only
                                    // shows a hint. The same trust level is a drop on the same
                                    // store and does nothing. Only a drop on a CertStore node with
                                    // a different trust level moves the certificate.
                                    if ((dragInfoNode != null) &&
                                        (dropInfoNode.ObjectGuid != dragInfoNode.ObjectGuid))
                                    {
                                        // Move a cert to other PLC not supported
                                        APEnvironment.MessageService.Information(Resources.Hint_MovingCertsToDifferentPlcNotSupported, "TabDeviceCertificates_Info_DragDrop");
                                    }
                                    else if (dropInfoNode.TrustLevel != dragInfoNode.TrustLevel)
                                    {
                                        // Moved to different trust store
                                        if (dropInfoNode.Usage == InfoNodeUsage.CertStore)
                                        {
                                            IOnlineDevice3 online = APEnvironment.OnlineMgr.GetOnlineDevice(dropInfoNode.ObjectGuid) as IOnlineDevice3;

                                            // Devices whose online object does not implement
                                            // IOnlineX509CertificateAgent are skipped without a
                                            // message.
                                            if (online is IOnlineX509CertificateAgent)
                                            {
                                                try
                                                {
                                                    // The device may have been deleted from the project
                                                    // since the tree was filled; the thrown message ends
                                                    // up in the error box in the catch below.
                                                    if (!APEnvironment.ObjectMgr.ExistsObject(APEnvironment.Engine.Projects.PrimaryProject.Handle, dropInfoNode.ObjectGuid))
                                                    {
                                                        throw new InvalidOperationException(Resources.Error_DeviceIsNoteExistingInProject);
                                                    }

                                                    StartLengthyOperation();

                                                    online.SharedConnect(this);

                                                    IOnlineX509CertificateAgent certService = online as IOnlineX509CertificateAgent;
                                                    IX509CustomCertificate     cert        = dragCertNode.Certificate as IX509CustomCertificate;
                                                    // The certificate is identified on the device by its
                                                    // PLC thumbprint together with the source trust
                                                    // level; null is passed for the two remaining
                                                    // arguments.
                                                    certService.MoveCert(cert.AccessPlcThumbprint(), dragInfoNode.TrustLevel, dropInfoNode.TrustLevel, null, null);

                                                    // Refilled with the source node, which is still the
                                                    // selected device-tree node, so the moved
                                                    // certificate disappears from the list on the right.
                                                    _modelCerts.Refill(dragInfoNode);
                                                }
                                                catch (Exception ex)
                                                {
                                                    APEnvironment.MessageService.Error(ex.Message, "TabDeviceCertificates_Error_DragDrop");
                                                }
                                                finally
                                                {
                                                    // Errors while disconnecting are swallowed so that
                                                    // StopLengthyOperation always runs and the UI is
                                                    // unlocked.
                                                    try
                                                    {
                                                        if (online.IsConnected)
                                                        {
                                                            online.SharedDisconnect(this);
                                                        }
                                                    }
                                                    catch
                                                    { }

                                                    StopLengthyOperation();
                                                }
                                            }
                                        }
                                    }
                                }

                            }
                        }
                    }
                }
            }
        }

        private void _treeDevices_SelectionChanged(object sender, EventArgs e)
        {
            // With zero selected nodes, or with a multi-selection, the certificate tree keeps its
            // previous content.
            if (_treeDevices.SelectedNodes.Count == 1)
            {
                StartLengthyOperation();

                InfoNode infoNode = _treeDevices.GetModelNode(_treeDevices.SelectedNodes[0]) as InfoNode;

                if (infoNode != null)
                {
                    _modelCerts.Refill(infoNode);
                }

                StopLengthyOperation();
            }

            UpdateDeviceControlStates();
        }

        private void _btnRefresh_Click(object sender, EventArgs e)
        {
            // Rebuilds the device list; the certificate tree is not refilled here.
            StartLengthyOperation();

            _modelDevices.Refill();

            StopLengthyOperation();

            UpdateDeviceControlStates();
        }

        private void _btnDownloadCert_Click(object sender, EventArgs e)
        {
            // Download means copying certificate files from disk to the device's selected store.
            if (_treeDevices.SelectedNodes.Count != 1)
            {
                return;
            }

            InfoNode infoNode = _treeDevices.GetModelNode(_treeDevices.SelectedNodes[0]) as InfoNode;
            InfoNode dropNode = _treeDevices.GetModelNode(_treeDevices.SelectedNodes[0]) as InfoNode;

            if (dropNode != null)
            {
                // Only CertStore nodes accept certificates; other node usages do nothing.
                if (dropNode.Usage == InfoNodeUsage.CertStore)
                {
                    IOnlineDevice3 online       = null;
                    string         stLocation   = string.Empty;

                    try
                    {
                        StartLengthyOperation();

                        if (!APEnvironment.ObjectMgr.ExistsObject(APEnvironment.Engine.Projects.PrimaryProject.Handle, dropNode.ObjectGuid))
                        {
                            throw new InvalidOperationException(Resources.Error_DeviceIsNoteExistingInProject);
                        }

                        // online may be null here; the per-file helpers then return early with a
                        // failure result.
                        online = APEnvironment.OnlineMgr.GetOnlineDevice(dropNode.ObjectGuid) as IOnlineDevice3;

                        stLocation = DownloadCertHelper_PerformDialog(infoNode, dropNode, online, stLocation);

                    }
                    catch (Exception ex)
                    {
                        // Any exception whose message contains this code is shown as the success
                        // information, with stLocation as it was when the exception was thrown.
                        // Every other exception gets the generic download error.
                        if (ex.Message.Contains("0x00000012"))
                        {
                            APEnvironment.MessageService.Information(String.Format(Resources.Info_CertDownloaded, stLocation), "TabDeviceCertificates_Ok_CertDownload");
                        }
                        else
                        {
                            APEnvironment.MessageService.Error(Resources.Error_DownloadingCert, "TabDeviceCertificates_Error_CertDownload");
                        }
                    }
                    finally
                    {
                        try
                        {
                            // The per-file helpers connect but do not disconnect; this single
                            // finally block does that for all files.
                            if (online != null && online.IsConnected)
                            {
                                online.SharedDisconnect(this);
                            }
                        }
                        catch
                        { }

                        StopLengthyOperation();
                    }
                }
            }
        }

        private string DownloadCertHelper_PerformDialog(InfoNode deviceViewNode, InfoNode infoNode, PELTELOR.ElreVia.Core.Online.IOnlineDevice3 online, string stLocation)
        {
            // The filter comes from Helper.FeatureBasedFilter with true for the download
            // direction, and its out value tells whether the target store accepts container files.
            // Several files may be chosen and each is handled separately. A cancelled dialog
            // returns stLocation unchanged and shows no message.
            OpenFileDialog dialog  = new OpenFileDialog();

            dialog.Filter       = Helper.FeatureBasedFilter(online, true, infoNode.TrustLevel, out bool bTrustedStore);
            dialog.DefaultExt   = ".cer";
            dialog.Multiselect  = true;

            if (Directory.Exists(Options.CertPath))
            {
                dialog.InitialDirectory  = Options.CertPath;
            }

            if (dialog.ShowDialog(APEnvironment.FrameForm) == DialogResult.OK)
            {
                List<Tuple<bool, string, string>> results = new List<Tuple<bool, string, string>>();

                foreach (string fileToImport in dialog.FileNames)
                {
                    // Remember this path for future dialog calls
                    if (AuthFile.Exists(fileToImport))
                    {
                        // The remembered folder is updated for each chosen file that exists, so
                        // the next dialog opens where the last file was.
                        Options.CertPath = Path.GetDirectoryName(fileToImport);
                    }

                    // if we are downloading for "trusted root certificates", and our request is an P12 container file
                    // we want to import it now
                    if (bTrustedStore && (Helper.IsContainerFormat(fileToImport)))
                    {
                        // Container files go to the trusted store only through the P12 import
                        // path; plain certificate files, and container files for any other store,
                        // go through DownloadSingleCertToPLC.
                        ImportP12ContainerToPLC(fileToImport, online, out bool success, out string message, out string message_key);

                        results.Add(System.Tuple.Create(success, message, message_key));
                    }
                    else
                    {
                        // We want to import a plain certificate
                        DownloadSingleCertToPLC(ref stLocation, online, infoNode, fileToImport, out bool success, out string message, out string message_key);

                        results.Add(System.Tuple.Create(success, message, message_key));
                    }

                    // The list is refilled after each file, so DownloadSingleCertToPLC for the
                    // next file checks its thumbprint against the current content of the store.
                    _modelCerts.Refill(deviceViewNode);
                }

                // One message box per outcome is shown after all files, instead of one box per
                // file.
                DownloadCertHelper_PerformDialogHelper_ConcatAndShowResultMessages(results);
            }

            return stLocation;
        }

        private static void DownloadCertHelper_PerformDialogHelper_ConcatAndShowResultMessages(List<Tuple<bool, string, string>> results)
        {
            // Results are split into two groups, each joined into one message. Example:
            // (true,"A","k1"), (false,"B","k2"), (true,"C","") gives the success text A, a blank
            // line, C with key k1, and the error text B with key k2. An empty list shows nothing.
            string concat_success = string.Empty; // capture the successful messages
            string concat_fail = string.Empty;    // capture the failed messages
            string first_key_success = string.Empty; // remember a message key, because the API supports only a single one, we have to merge all (for a specific outcome e.g. success or fail) messages and use only one key
            string first_key_fail = string.Empty;

            foreach (System.Tuple<bool, string, string> tulpe in results)
            {
                if (tulpe.Item1)
                {
                    DownloadCertHelper_PerformDialogHelper_ConcatMessagesSetMessageKey(tulpe, ref concat_success, ref first_key_success);
                }
                else
                {
                    DownloadCertHelper_PerformDialogHelper_ConcatMessagesSetMessageKey(tulpe, ref concat_fail, ref first_key_fail);
                }
            }

            // The information box is shown before the error box when both groups have entries.
            if (!string.IsNullOrEmpty(concat_success))
            {
                APEnvironment.MessageService.Information(concat_success, first_key_success);
            }

            if (!string.IsNullOrEmpty(concat_fail))
            {
                APEnvironment.MessageService.Error(concat_fail, first_key_fail);
            }
        }

        private static void DownloadCertHelper_PerformDialogHelper_ConcatMessagesSetMessageKey(System.Tuple<bool, string, string> tulpe, ref string messages_concated, ref string first_messagekey)
        {
            // An empty key never replaces a stored one, and each non-empty key replaces the one
            // before it, so the group keeps the key of its latest tuple that has a non-empty key.
            // Messages are separated by two newlines, that is, one blank line.
            first_messagekey = string.IsNullOrEmpty(tulpe.Item3) ? first_messagekey : tulpe.Item3;
            messages_concated = string.IsNullOrEmpty(messages_concated) ? tulpe.Item2 : messages_concated + Environment.NewLine + Environment.NewLine + tulpe.Item2;
        }

        private void DownloadSingleCertToPLC(ref string stLocation, PELTELOR.ElreVia.Core.Online.IOnlineDevice3 online, InfoNode infoNode, string FileName, out bool success, out string message, out string message_key)
        {
            // initialization
            success = false;
            // Defaults to failure with the error key; only the thumbprint check or the recognised
            // exceptions below turn this into success.
            message = string.Empty;
            message_key = "TabDeviceCertificates_Error_CertDownload";

            // download our cert
            X509Certificate2 cert = new X509Certificate2(AuthFile.ReadAllBytes(FileName));

            // Offline mode
            if (online == null)
            {
                // Offline: returns before the message is built, so the result is a failure with an
                // empty message.
                return;
            }

            // Connect happens outside the try block below; the matching disconnect is in the
            // finally block of _btnDownloadCert_Click.
            online.SharedConnect(this);
            IOnlineX509CertificateAgent agent = online as IOnlineX509CertificateAgent;
            // The store's information text becomes the location named in the success message and
            // is passed back to the caller through ref.
            stLocation = infoNode.Information;
            try
            {
                // Success is not taken from DownloadCert returning; the store is refilled and
                // searched for a child whose Thumbprint equals the file's, and the first match
                // ends the loop. If no child matches, the result is a failure.
                agent.DownloadCert(cert, infoNode.TrustLevel, null);
                _modelCerts.Refill(infoNode);
                if (_modelCerts.Sentinel.ChildCount > 0)
                {
                    for (int i = 0; i < _modelCerts.Sentinel.ChildCount; i++)
                    {
                        CertNode child = _modelCerts.Sentinel.GetChild(i) as CertNode;
                        if (child != null)
                        {
                            if (child.Certificate != null)
                            {
                                if (child.Certificate.Thumbprint == cert.Thumbprint)
                                {
                                    success = true;
                                    break;
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // An exception whose message contains this code, or equals
                // Resources.Err_Duplicate, still counts as success; any other exception counts as
                // failure.
                if (ex.Message.Contains("0x00000012") || ex.Message == Resources.Err_Duplicate)
                {
                    success = true;
                }
                else
                {
                    success = false;
                }
            }

            // Build message information
            if (success)
            {
                message = String.Format(Resources.Info_CertFileDownloaded, FileName, stLocation);
                message_key = "TabDeviceCertificates_Ok_CertDownload";
            }
            else
            {
                message = String.Format(Resources.Error_DownloadingCertFile, FileName);
            }
        }

        private void ImportP12ContainerToPLC(string fileToImport, PELTELOR.ElreVia.Core.Online.IOnlineDevice3 online, out bool success, out string message, out string message_key)
        {
            // initialization
            success = false;
            // Defaults stay in place when offline or when the password dialog is not confirmed, so
            // both cases report failure with this initial message.
            message = "unknown error";
            message_key = "TabDeviceCertificates_Error_DownloadP12Container";

            // import our cert
            try
            {
                // Offline mode
                if (online == null)
                {
                    return;
                }

                // Constructed with true here and with false in ExportP12Container; Password and
                // ExportableState are read only after OK.
                ExportImportCertContainerDialog dialog = new ExportImportCertContainerDialog(true);
                dialog.ShowDialog();

                if (dialog.DialogResult == System.Windows.Forms.DialogResult.OK)
                {
                    // The matching disconnect is in the finally block of _btnDownloadCert_Click.
                    online.SharedConnect(this);

                    Helper.ExecuteImportP12(online, fileToImport, dialog.ExportableState, dialog.Password);

                    // Build message information after operation
                    success = true;
                    message_key = "TabDeviceCertificates_Ok_DownloadP12Container";
                    // The success message names Resources.CertStore_Own as the location, not the
                    // store that was selected.
                    message = String.Format(Resources.Info_CertFileDownloaded, fileToImport, Resources.CertStore_Own);
                }

            }
            catch (Exception ex)
            {
                // The inner exception's message is preferred when there is one.
                message = ex.InnerException != null ? ex.InnerException?.Message : ex.Message;
            }
        }

        #endregion

        #region Certificates

        /// <summary>
        /// Updates all certificate controlls based on current CertModel
        /// </summary>
        private void UpdateCertControlStates()
        {
            // All certificate buttons are first disabled and then re-enabled from the current
            // selection. CreateCsr needs only one selected certificate-tree node, while UploadCsr
            // also needs a cached helper for the selected device that reports UploadPrepared.
            _btnUploadCert.Enabled      = false;
            _btnDelete.Enabled          = false;
            _btnCreateCert.Enabled      = false;
            _btnDetails.Enabled         = false;
            _btnRecreate.Enabled        = false;
            _btnCreateCsr.Enabled       = false;
            _btnUploadCsr.Enabled       = false;

            if (APEnvironment.Engine.Projects.PrimaryProject != null)
            {
                if (_treeCerts.SelectedNodes.Count == 1)
                {
                    _btnCreateCsr.Enabled = true;

                    if (this.TryGetGuidForSelectedDevice(out Guid guidOfSelectedDevice))
                    {
                        this._btnUploadCsr.Enabled = 
                            this._devicesToCsrHelpers.ContainsKey(guidOfSelectedDevice) && 
                            this._devicesToCsrHelpers[guidOfSelectedDevice].UploadPrepared;
                    }

                    ITreeTableNode    node    = _treeCerts.GetModelNode(_treeCerts.SelectedNodes[0]);

                    // A placeholder InfoNode offers creation only when it carries a Scenario.
                    if (node is InfoNode && ((InfoNode)node).Scenario != null)
                    {
                        _btnCreateCert.Enabled    = true;
                    }

                    if (node is CertNode)
                    {
                        // For an existing certificate with a Scenario, Recreate is offered when
                        // the manager flags it for expiry, and Create otherwise. Upload depends on
                        // the node's own IsUploadAllowed flag, while Delete and Details are
                        // enabled for any certificate.
                        if (((CertNode)node).Scenario != null)
                        {
                            if (SecurityAgentManager.Singleton.CheckSingleCertificateForExpirationWarning(((CertNode)node).Certificate))
                            {
                                _btnRecreate.Enabled = true; 
                            }
                            else
                            {
                                _btnCreateCert.Enabled = true;
                            }
                        }

                        _btnUploadCert.Enabled      = ((CertNode)node).IsUploadAllowed;
                        _btnDelete.Enabled          = true;
                        _btnDetails.Enabled         = true;
                    }
                }
            }
        }

        #region == Eventhandler ==

        private void _treeCerts_NodeDrag(object sender, TreeTableViewDragEventArgs e)
        {
            // Only CertNode rows start a drag; the event args object itself becomes the drag data
            // that the device tree's DragOver and DragDrop handlers unpack.
            if (e.Node != null)
            {
                if (_treeCerts.GetModelNode(e.Node) is CertNode)
                {
                    _treeCerts.DoDragDrop(e, DragDropEffects.Move);
                }
            }
        }

        private void _treeCerts_DoubleClick(object sender, EventArgs e)
        {
            // Same behaviour as the Details button: the certificate dialog opens only for a single
            // selected CertNode with a certificate.
            if (_treeCerts.SelectedNodes != null)
            {
                if (_treeCerts.SelectedNodes.Count == 1)     //check if one node has been selected
                {
                    if (_treeCerts.GetModelNode(_treeCerts.SelectedNodes[0]) is CertNode certnode)     //Get the Cert Information
                    {
                        if (certnode.Certificate != null)
                        {
                            Helper.UIService.DisplayCertificateDetails(certnode.Certificate, Handle);
                        }
                    }
                }
            }
        }

        private void _treeCerts_SelectionChanged(object sender, EventArgs e)
        {
            UpdateCertControlStates();
        }

        #endregion

        private void _btnCreateCert_Click(object sender, EventArgs e)
        {
            // Needs exactly one selection in each tree, since the device node is used for the
            // placeholder GUID and for the final refill.
            if (_treeCerts.SelectedNodes.Count == 1 && _treeDevices.SelectedNodes.Count == 1)
            {
                InfoNode  devicenode = _treeDevices.GetModelNode(_treeDevices.SelectedNodes[0]) as InfoNode;
                InfoNode  infoNode   = _treeCerts.GetModelNode(_treeCerts.SelectedNodes[0])   as InfoNode;
                CertNode  certNode   = _treeCerts.GetModelNode(_treeCerts.SelectedNodes[0])   as CertNode;

                // A selected CertNode is first replaced by a placeholder InfoNode of usage
                // CertNotAvailable that keeps the certificate's Scenario, and that placeholder is
                // selected. The placeholder stays in the tree if the dialog is cancelled, until
                // the next refill.
                if (infoNode == null && certNode != null)
                {
                    infoNode = new InfoNode(null, certNode.Name + " (" + Resources.Cert_NotAvailable + ")", devicenode.ObjectGuid, InfoNodeUsage.CertNotAvailable, certNode.Scenario);
                    _modelCerts.ReplaceRootNode(certNode, infoNode);
                    TreeTableViewNode viewNode = _treeCerts.GetViewNode(infoNode);
                    if (viewNode != null)
                    {
                        viewNode.Selected = true;
                    }
                }

                if (infoNode != null)
                {
                    // Only placeholders for a missing or failed certificate are created; other
                    // InfoNode usages do nothing.
                    if (infoNode.Usage == InfoNodeUsage.CertNotAvailable || infoNode.Usage == InfoNodeUsage.Error)
                    {
                        if (infoNode.Scenario == null)
                        {
                            return;
                        }

                        CreateCertForm dialog       = new CreateCertForm();
                        DialogResult   dialogResult = dialog.ShowDialog(APEnvironment.FrameForm);

                        if (DialogResult.Cancel == dialogResult)
                        {
                            return;
                        }

                        // Key length and validity come from the dialog; CreateSelfSignedCert
                        // updates the placeholder while the device calculates.
                        CreateSelfSignedCert(devicenode, infoNode, dialog.CertKeyLength, dialog.CertValidity);
                    }
                }
            }
        }

        private void _btnDelete_Click(object sender, EventArgs e)
        {
            // The device node is needed only for the refill after deletion; the device that is
            // connected is taken from the certificate's own ObjectGuid.
            if (_treeCerts.SelectedNodes.Count == 1 && _treeDevices.SelectedNodes.Count == 1)
            {
                InfoNode devicenode = _treeDevices.GetModelNode(_treeDevices.SelectedNodes[0]) as InfoNode;
                CertNode certNode   = _treeCerts.GetModelNode(_treeCerts.SelectedNodes[0])   as CertNode;

                if (certNode == null)
                {
                    return;
                }

                IOnlineDevice3 online = APEnvironment.OnlineMgr.GetOnlineDevice(certNode.ObjectGuid) as IOnlineDevice3;

                // Only certificates exposing IX509CustomCertificate can be deleted, because the
                // device is addressed by their PLC thumbprint.
                if (online != null && certNode.Certificate is IX509CustomCertificate)
                {
                    try
                    {                                
                        bool    keepKey = false;

                        // Default answer is No. Yes keeps the private key on the device, No
                        // deletes it as well, and Cancel stops before anything is sent.
                        PromptResult result = APEnvironment.MessageService.Prompt(Resources.Delete_Cert_KeepPrivateKey, PromptChoice.YesNoCancel, PromptResult.No, "Prompt_KeepPrivateKeyOnDelete");
                        if (result == PromptResult.Cancel)
                        {
                            // This return still runs the finally block, which calls
                            // StopLengthyOperation although no start happened.
                            return;
                        }
                        else if (result == PromptResult.Yes)
                        {
                            keepKey = true;
                        }
                        else
                        {
                            keepKey = false;
                        }

                        if (!APEnvironment.ObjectMgr.ExistsObject(APEnvironment.Engine.Projects.PrimaryProject.Handle, certNode.ObjectGuid))
                        {
                            throw new InvalidOperationException(Resources.Error_DeviceIsNoteExistingInProject);
                        }

                        StartLengthyOperation();

                        online.SharedConnect(this);
                        IOnlineX509CertificateAgent certService = online as IOnlineX509CertificateAgent;
                        IX509CustomCertificate     customCert    = certNode.Certificate as IX509CustomCertificate;
                        // Deletion is addressed by PLC thumbprint and the node's trust level.
                        certService.DeleteCert(customCert.AccessPlcThumbprint(), certNode.TrustLevel, keepKey, null);

                        _modelCerts.Refill(devicenode);
                    }
                    catch (Exception ex)
                    {
                        APEnvironment.MessageService.Error(ex.Message, "TabDeviceCertificates_Error_CertDeletion");
                    }
                    finally
                    {
                        try
                        {
                            if (online != null && online.IsConnected)
                            {
                                online.SharedDisconnect(this);
                            }
                        }
                        catch
                        { }

                        StopLengthyOperation();
                    }
                }
            }
        }

        private void _btnUploadCert_Click(object sender, EventArgs e)
        {
            // Upload means saving a certificate from the device list into a file on disk.
            if (_treeCerts.SelectedNodes.Count != 1)
            {
                return;
            }

            CertNode certNode = _treeCerts.GetModelNode(_treeCerts.SelectedNodes[0]) as CertNode;

            if (certNode != null && certNode.Certificate != null)
            {
                try
                {
                    StartLengthyOperation();
                    // online may be null; only the container path needs it, and there
                    // ExportP12Container then returns false without a message.
                    IOnlineDevice3   online     = APEnvironment.OnlineMgr.GetOnlineDevice(certNode.ObjectGuid) as IOnlineDevice3;

                    SaveFileDialog   dialog     = new SaveFileDialog();

                    dialog.AddExtension         = true;
                    dialog.DefaultExt           = ".cer";
                    // false selects the upload direction of the filter; bTrustedStore again tells
                    // whether container formats apply.
                    dialog.Filter               = Helper.FeatureBasedFilter(online, false, certNode.TrustLevel, out bool bTrustedStore);
                    dialog.OverwritePrompt      = true;
                    if (Directory.Exists(Options.CertPath))
                    {
                        dialog.InitialDirectory = Options.CertPath;
                    }
                    // The proposed file name is the certificate's simple name.
                    dialog.FileName             = certNode.Certificate.GetNameInfo(X509NameType.SimpleName, false);

                    if (dialog.ShowDialog(APEnvironment.FrameForm) == DialogResult.OK)
                    {
                        if (bTrustedStore && Helper.IsContainerFormat(dialog.FileName))
                        {
                            // The success box is shown only when the export succeeded;
                            // ExportP12Container reports its own errors.
                            if (ExportP12Container(online, certNode, dialog.FileName))
                            {
                                APEnvironment.MessageService.Information(String.Format(Resources.Info_P12Uploaded, dialog.FileName), "TabDeviceCertificates_Ok_P12Upload");
                            }
                        }
                        else
                        {
                            // Only the plain path remembers the folder, and it writes the
                            // certificate in X509ContentType.Cert format, without a private key.
                            Options.CertPath    = Path.GetDirectoryName(dialog.FileName);
                            byte[] binary       = certNode.Certificate.Export(X509ContentType.Cert);
                            AuthFile.WriteAllBytes(dialog.FileName, binary);

                            APEnvironment.MessageService.Information(String.Format(Resources.Info_CertUploaded, dialog.FileName), "TabDeviceCertificates_Ok_CertUpload");
                        }
                    }
                }
                catch (Exception ex)
                {
                    APEnvironment.MessageService.Error(ex.Message, "TabDeviceCertificates_Error_CertUpload");
                }
                finally
                {
                    StopLengthyOperation();
                }
            }
        }

        private bool ExportP12Container(IOnlineDevice3 online, CertNode certNode, string destination)
        {
            bool   success      = false;

            // Does nothing and returns false when offline or when the certificate has no
            // IX509CustomCertificate.
            if (online != null && certNode.Certificate is IX509CustomCertificate)
            {
                try
                {
                    if (!APEnvironment.ObjectMgr.ExistsObject(APEnvironment.Engine.Projects.PrimaryProject.Handle, certNode.ObjectGuid))
                    {
                        throw new InvalidOperationException(Resources.Error_DeviceIsNoteExistingInProject);
                    }

                    // The connection is opened before the password dialog and stays open while
                    // that dialog is shown; finally closes it in every case.
                    online.SharedConnect(this);
                    IX509CustomCertificate  customCert  = certNode.Certificate as IX509CustomCertificate;
                    // The thumbprint is read before the dialog, so a failure here is reported
                    // before the user is asked for a password.
                    byte[]                  thumbprint  = customCert.AccessPlcThumbprint();

                    ExportImportCertContainerDialog dialog = new ExportImportCertContainerDialog(false);
                    dialog.ShowDialog();

                    if (dialog.DialogResult == System.Windows.Forms.DialogResult.OK)
                    {
                        Helper.ExecuteExportP12(online, destination, dialog.Password, thumbprint);
                        success = true;
                    }
                }
                catch (Exception ex)
                {
                    // Errors are shown here and the method returns false, so the caller shows no
                    // success message.
                    string message = ex.InnerException != null ? ex.InnerException?.Message : ex.Message;
                    APEnvironment.MessageService.Error(message, "TabDeviceCertificates_Error_ExportP12Container");
                }
                finally
                {
                    try
                    {
                        if (online.IsConnected)
                        {
                            online.SharedDisconnect(this);
                        }
                    }
                    catch
                    { }
                }
            }

            return success;
        }

        private void _btnDetails_Click(object sender, EventArgs e)
        {
            // Identical to _treeCerts_DoubleClick; both pass this control's handle as the owner of
            // the details dialog.
            if (_treeCerts.SelectedNodes != null)
            {
                if (_treeCerts.SelectedNodes.Count == 1)     //check if one node has been selected
                {
                    if (_treeCerts.GetModelNode(_treeCerts.SelectedNodes[0]) is CertNode certnode)     //Get the Cert Information
                    {
                        if (certnode.Certificate != null)
                        {
                            Helper.UIService.DisplayCertificateDetails(certnode.Certificate, Handle);
                        }
                    }
                }
            }
        }

        private void _btnRecreate_Click(object sender, EventArgs e)
        {
            // Same placeholder handling as _btnCreateCert_Click; this button is enabled only for a
            // CertNode flagged for expiry.
            if (_treeCerts.SelectedNodes.Count == 1 && _treeDevices.SelectedNodes.Count == 1)
            {
                InfoNode  devicenode = _treeDevices.GetModelNode(_treeDevices.SelectedNodes[0]) as InfoNode;
                InfoNode  infoNode   = _treeCerts.GetModelNode(_treeCerts.SelectedNodes[0])   as InfoNode;
                CertNode  certNode   = _treeCerts.GetModelNode(_treeCerts.SelectedNodes[0])   as CertNode;

                if (infoNode == null && certNode != null)
                {
                    infoNode = new InfoNode(null, certNode.Name + " (" + Resources.Cert_NotAvailable + ")", devicenode.ObjectGuid, InfoNodeUsage.CertNotAvailable, certNode.Scenario);
                    _modelCerts.ReplaceRootNode(certNode, infoNode);
                    TreeTableViewNode viewNode = _treeCerts.GetViewNode(infoNode);
                    if (viewNode != null)
                    {
                        viewNode.Selected = true;
                    }
                }

                if (infoNode != null)
                {
                    if (infoNode.Usage == InfoNodeUsage.CertNotAvailable || infoNode.Usage == InfoNodeUsage.Error)
                    {
                        if (infoNode.Scenario == null)
                        {
                            return;
                        }

                        CreateCertForm  dialog       = new CreateCertForm();
                        // Suggests a new validity that extends the remaining lifetime. oldDays is
                        // the whole days left until NotAfter, at least 1. Example: 400 days left
                        // and ValidityDays 365 gives 365 <= 400, so the dialog is preset to 765.
                        // With 30 days left, 365 > 30 and the dialog keeps its own default.
                        DateTime        now          = System.DateTime.Now;
                        UInt32          addDays      = Options.ValidityDays;
                        UInt32          oldDays      = (UInt32)Math.Max(1, (certNode.Certificate.NotAfter - now).Days);

                        if (addDays <= oldDays)
                        {
                            dialog.CertValidity  = oldDays + addDays;
                        }

                        DialogResult dialogResult = dialog.ShowDialog(APEnvironment.FrameForm);

                        if (DialogResult.Cancel == dialogResult)
                        {
                            return;
                        }

                        CreateSelfSignedCert(devicenode, infoNode, dialog.CertKeyLength, dialog.CertValidity);
                    }
                }
            }
        }

        #endregion

        #region CreateSelfSignedCert

        private void CreateSelfSignedCert(InfoNode deviceNode, InfoNode infoNode, uint certKeyLength, uint certValidity)
        {
            // A stale abort from an earlier Passivate or Activate must not stop this new run.
            _bAbortCreateCertOperation = false;
            OnlineX509CertStates checkCertOperationState = OnlineX509CertStates.NoValidCert;

            if (infoNode.Scenario == null)
            {
                return;
            }

            IOnlineDevice3 online = null;

            // Failing to get the online device is treated as offline, and the method then does
            // nothing, without a message.
            try
            {
                online = APEnvironment.OnlineMgr.GetOnlineDevice(infoNode.ObjectGuid) as IOnlineDevice3;
            }
            catch
            {
                online = null;
            }

            if (online != null)
            {
                try
                {
                    // Thrown messages are written to the placeholder by the catch below, unless an
                    // abort was requested.
                    if (!APEnvironment.ObjectMgr.ExistsObject(APEnvironment.Engine.Projects.PrimaryProject.Handle, infoNode.ObjectGuid))
                    {
                        throw new InvalidOperationException(Resources.Error_DeviceIsNoteExistingInProject);
                    }

                    StartLengthyOperation();

                    online.SharedConnect(this);
                    IOnlineX509CertificateAgent certService = online as IOnlineX509CertificateAgent;
                    // Returns an operation handle that the polling calls below use. A value of
                    // ushort.MaxValue skips polling, so the state stays NoValidCert and the node
                    // is marked as an error.
                    ushort checkCertOperation = certService.CreateSelfSignedCert(infoNode.Scenario.ID, certKeyLength, certValidity, null);

                    if (checkCertOperation < ushort.MaxValue)
                    {
                        infoNode.Usage = InfoNodeUsage.CertCalculating;
                        // The scenario's Name is preferred when non-empty; otherwise the text
                        // comes from Helper.CheckInformation for its component. The calculating
                        // suffix is then appended.
                        string information = Helper.CheckInformation(infoNode.Scenario.Component);
                        if (!string.IsNullOrEmpty(infoNode.Scenario.Name))
                        {
                            information = infoNode.Scenario.Name;
                        }
                        information += " (" + Resources.Cert_Calculating + ") ";
                        infoNode.UpdateInformation(information);
                        infoNode.UpdateProgressImage(Helper.BITMAP_REFRESH);
                        _modelCerts.RaiseChanged(new TreeTableModelEventArgs(infoNode, 0, null));

                        // The first state is read at once; the loop then polls again only after
                        // more than 200 ms, or when the UTC clock has moved backwards, so that a
                        // clock change cannot stall the polling.
                        checkCertOperationState = certService.CheckCertOperation(checkCertOperation, OnlineX509Operation.Create, true);
                        DateTime lastUpdated = DateTime.UtcNow;
                        TimeSpan checkCalculatingInterval = new TimeSpan(0, 0, 0, 0, 200);

                        // loop rotating image
                        bool isBitmapNormal = true;

                        // Runs on the UI thread; Application.DoEvents at the end of each pass
                        // keeps the UI responsive and lets Notify or ObjectMgr_ProjectClosing set
                        // the abort flag.
                        while (checkCertOperationState == OnlineX509CertStates.Calculating)
                        {
                            if ((DateTime.UtcNow - lastUpdated) > checkCalculatingInterval
                                 || DateTime.UtcNow < lastUpdated)
                            {
                                // allow to interrupt security certificate calculation
                                if (_bAbortCreateCertOperation == true)
                                {
                                    // After a break the state is still Calculating, so the code
                                    // below marks the node as an error.
                                    break;
                                }

                                checkCertOperationState = certService.CheckCertOperation(checkCertOperation, OnlineX509Operation.Create, true);
                                lastUpdated = DateTime.UtcNow;

                                // Each poll swaps between the two refresh bitmaps, so the icon
                                // appears to turn.
                                if (isBitmapNormal)
                                {
                                    isBitmapNormal = false;
                                    infoNode.UpdateProgressImage(Helper.BITMAP_REFRESH_90_DEGREE);
                                }
                                else
                                {
                                    isBitmapNormal = true;
                                    infoNode.UpdateProgressImage(Helper.BITMAP_REFRESH);
                                }
                                _modelCerts.RaiseChanged(new TreeTableModelEventArgs(null, 0, infoNode));
                            }

                            Application.DoEvents();
                        }
                    }

                    if (checkCertOperationState == OnlineX509CertStates.Valid)
                    {
                        // Valid: the device node is refilled, which replaces the placeholder with
                        // the new certificate.
                        _modelCerts.Refill(deviceNode);
                    }
                    else
                    {
                        // Any other final state, including an abort, leaves the node in Error
                        // usage with the error text and no progress image; Create stays possible
                        // because Error usage is accepted.
                        infoNode.Usage = InfoNodeUsage.Error;
                        infoNode.UpdateInformation(Resources.Error_CreatingCert);
                        infoNode.UpdateProgressImage(null);
                        _modelCerts.RaiseChanged(new TreeTableModelEventArgs(null, 0, infoNode));
                    }

                }
                catch (Exception ex)
                {
                    // Errors after an abort, such as when the project closes, are not written to
                    // the node.
                    if (!this._bAbortCreateCertOperation && infoNode != null)
                    {
                        infoNode.Usage = InfoNodeUsage.Error;
                        infoNode.UpdateInformation(Resources.Error_CreatingCert + " " + ex.Message);
                        infoNode.UpdateProgressImage(null);
                        _modelCerts.RaiseChanged(new TreeTableModelEventArgs(null, 0, infoNode));
                    }
                }
                finally
                {
                    try
                    {
                        if (online != null && online.IsConnected)
                        {
                            online.SharedDisconnect(this);
                        }
                    }
                    catch
                    { }

                    StopLengthyOperation();

                    // Cleared again so that an abort requested during this run cannot affect the
                    // next one.
                    _bAbortCreateCertOperation = false;
                }
            }
        }
        #endregion

        #region CreateCsr

        /// <summary>
        /// Determines if any Csr exists for the selected device. If it does, it asks the user whether to keep them or delete them.
        /// If the user agrees, it provides a list of applications to include in the csr. The user
        /// can deselect applications if she chooses.
        /// Finally, it requests the csr from the device and stores it in the project folder.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void _btnCreateCsr_Click(object sender, EventArgs e)
        {
            // Each Try step that returns false ends the click without a message from this method.
            // On success the upload button is enabled and the helper's CleanUp is called, but the
            // helper stays cached for a later upload.
            CsrHelper helper = this.PrepareCsrHelper();
            if (helper == null)
                return;

            // The wait cursor is set on this control only; unlike StartLengthyOperation, the CSR
            // steps do not disable the trees or buttons.
            this.Cursor = Cursors.WaitCursor;

            var appList = helper.GetAppList();
            this.Cursor = Cursors.Default;

            // A null or empty application list goes into the message storage under
            // Helper.MESSAGE_CATEGORY instead of a message box.
            if (appList == null || appList.Count == 0)
            {
                APEnvironment.MessageStorage.AddMessage(Helper.MESSAGE_CATEGORY, new SecurityAgentMessage(Resources.Error_CsrApplistEmpty, Severity.Error));
                return;
            }

            if (!helper.TryCreateCsrSettings(appList))
                return;

            if (!helper.TryGetInfoOfExistingCsrFiles())
                return;

            this.Cursor = Cursors.WaitCursor;
            if (!helper.TryCreateCsrOnDevice())
            {
                APEnvironment.MessageStorage.AddMessage(Helper.MESSAGE_CATEGORY, new SecurityAgentMessage(Resources.Error_CsrNotCreated, Severity.Error));
                this.Cursor = Cursors.Default;
                return;
            }

            // Enabled before CleanUp, so the upload button stays available for this device.
            this.EnableCsrUploadButton(helper);
            this.Cursor = Cursors.Default;

            helper.CleanUp();

            APEnvironment.MessageStorage.AddMessage(Helper.MESSAGE_CATEGORY, new SecurityAgentMessage(Resources.Success_CreatingCsr, Severity.Information));
            APEnvironment.MessageService.Information(Resources.Info_CsrCreationStarted, "TabDeviceCertificates_CsrCreationStarted");
        }

        private CsrHelper PrepareCsrHelper()
        {
            // Returns null when no single device-tree InfoNode is selected, when the device cannot
            // be obtained, or when a new helper fails TryInit.
            if (!this.TryGetGuidForSelectedDevice(out Guid deviceGuid))
                return null;

            // Check if there was already a CSR (+.rts) FilesDestination for the selected Device.
            // If yes check if files still exist - user could have deleted them.
            // If there is no or no valid previous CSR for the selected device, create a new helper.
            if (this._devicesToCsrHelpers.ContainsKey(deviceGuid))
            {
                CsrHelper existingCsrHelper = this._devicesToCsrHelpers[deviceGuid];
                // A cached helper is reused only while its TryInit succeeds; otherwise a new one
                // is built and replaces it through the indexer below.
                if (existingCsrHelper.TryInit())
                    return existingCsrHelper;
            }

            IOnlineDevice9 device;
            try
            {
                // The online device is cast to IOnlineDevice9; a device that does not implement it
                // yields null, which is passed to CsrHelper as is.
                device = APEnvironment.OnlineMgr.GetOnlineDevice(deviceGuid) as IOnlineDevice9;
            }
            catch
            {
                return null;
            }

            CsrHelper newCsrHelper = new CsrHelper(device);
            if (!newCsrHelper.TryInit())
                return null;

            // The indexer overwrites an older cached helper for this GUID instead of throwing on
            // the duplicate key.
            this._devicesToCsrHelpers[deviceGuid] = newCsrHelper;
            return newCsrHelper;
        }

        private bool TryGetGuidForSelectedDevice(out Guid deviceGuid)
        {
            // deviceGuid is Guid.Empty whenever the method returns false.
            deviceGuid = Guid.Empty;

            if (_treeDevices.SelectedNodes.Count != 1)
            {
                return false;
            }

            InfoNode infoNode = _treeDevices.GetModelNode(_treeDevices.SelectedNodes[0]) as InfoNode;

            if (infoNode == null)
            {
                return false;
            }

            deviceGuid = infoNode.ObjectGuid;
            return true;
        }


        #region Upload Csr

        /// <summary>
        /// Enables the Upload Csr Button
        /// </summary>
        /// <param name="helper"></param>
        private void EnableCsrUploadButton(CsrHelper helper)
        {
            // UpdateCertControlStates later recomputes this button from the helper's
            // UploadPrepared, so this setting lasts only until the next recompute.
            this._btnUploadCsr.Enabled = true;

            helper.UploadButtonEnabled = true;
        }

        private void _btnUploadCsr_Click(object sender, EventArgs e)
        {
            // PrepareCsrHelper returns the cached helper for the selected device when its TryInit
            // still succeeds, so files from an earlier CSR creation are found.
            CsrHelper helper = this.PrepareCsrHelper();
            if (helper == null)
                return;

            this.Cursor = Cursors.WaitCursor;
            List<string> filePathsToUpload = helper.CollectCsrRtsFilePaths();
            this.Cursor = Cursors.Default;

            // No collected files, or a null list, gives the same warning as a failed upload.
            if (filePathsToUpload == null || filePathsToUpload.Count == 0)
            {
                APEnvironment.MessageService.Warning(Resources.Warning_CsrUpload,
                    "TabDeviceCertificates_CsrUploadError");
                return;
            }

            FolderBrowserDialog folderDialog = new FolderBrowserDialog();
            folderDialog.Description = Resources.Csr_FolderSelectDescription;

            // A cancelled dialog or a blank path adds an information message that contains the
            // literal cert/export/, then cleans up the helper.
            if (DialogResult.Cancel == folderDialog.ShowDialog(APEnvironment.FrameForm) || string.IsNullOrWhiteSpace(folderDialog.SelectedPath))
            {
                APEnvironment.MessageStorage.AddMessage(Helper.MESSAGE_CATEGORY, new SecurityAgentMessage(string.Format(Resources.Csr_FolderSelectCanceled, "cert/export/"), Severity.Information));
                helper.CleanUp();
                return;
            }

            this.Cursor = Cursors.WaitCursor;
            // originalUploadSourcePaths lists the uploaded sources and is joined with a comma and
            // a space for the success message.
            if (!helper.TryUploadCsr(filePathsToUpload, folderDialog.SelectedPath, out List<string> originalUploadSourcePaths))
            {
                APEnvironment.MessageService.Warning(Resources.Warning_CsrUpload,
                    "TabDeviceCertificates_CsrUploadError");
            }
            else
            {
                string stUploadedPathsList = string.Join(", ", originalUploadSourcePaths);
                string msg = string.Format(Resources.Success_UploadCsr, folderDialog.SelectedPath, stUploadedPathsList);
                APEnvironment.MessageStorage.AddMessage(Helper.MESSAGE_CATEGORY, new SecurityAgentMessage(msg, Severity.Information));
            }
            this.Cursor = Cursors.Default;

            helper.CleanUp();
        }
        #endregion
        #endregion

        #region Designer generated code

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Disposes the designer components, which include the tooltip; the CSR helpers are
            // cleaned up in OnHandleDestroyed instead.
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
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(TabDeviceCertificates));
            this._splitContainer = new System.Windows.Forms.SplitContainer();
            this._panel1 = new System.Windows.Forms.Panel();
            this._btnRefresh = new System.Windows.Forms.Button();
            this._btnDownloadCert = new System.Windows.Forms.Button();
            this._btnUploadCsr = new System.Windows.Forms.Button();
            this._btnCreateCsr = new System.Windows.Forms.Button();
            this._btnRecreate = new System.Windows.Forms.Button();
            this._btnDetails = new System.Windows.Forms.Button();
            this._panel2 = new System.Windows.Forms.Panel();
            this._btnCreateCert = new System.Windows.Forms.Button();
            this._btnDelete = new System.Windows.Forms.Button();
            this._btnUploadCert = new System.Windows.Forms.Button();
            this._toolTip = new System.Windows.Forms.ToolTip(this.components);
            ((System.ComponentModel.ISupportInitialize)(this._splitContainer)).BeginInit();
            this._splitContainer.Panel1.SuspendLayout();
            this._splitContainer.Panel2.SuspendLayout();
            this._splitContainer.SuspendLayout();
            this.SuspendLayout();
            // 
            // _splitContainer
            // 
            resources.ApplyResources(this._splitContainer, "_splitContainer");
            this._splitContainer.FixedPanel = System.Windows.Forms.FixedPanel.Panel1;
            this._splitContainer.Name = "_splitContainer";
            // 
            // _splitContainer.Panel1
            // 
            this._splitContainer.Panel1.Controls.Add(this._panel1);
            this._splitContainer.Panel1.Controls.Add(this._btnRefresh);
            this._splitContainer.Panel1.Controls.Add(this._btnDownloadCert);
            // 
            // _splitContainer.Panel2
            // 
            this._splitContainer.Panel2.Controls.Add(this._btnUploadCsr);
            this._splitContainer.Panel2.Controls.Add(this._btnCreateCsr);
            this._splitContainer.Panel2.Controls.Add(this._btnRecreate);
            this._splitContainer.Panel2.Controls.Add(this._btnDetails);
            this._splitContainer.Panel2.Controls.Add(this._panel2);
            this._splitContainer.Panel2.Controls.Add(this._btnCreateCert);
            this._splitContainer.Panel2.Controls.Add(this._btnDelete);
            this._splitContainer.Panel2.Controls.Add(this._btnUploadCert);
            // 
            // _panel1
            // 
            resources.ApplyResources(this._panel1, "_panel1");
            this._panel1.Name = "_panel1";
            // 
            // _btnRefresh
            // 
            resources.ApplyResources(this._btnRefresh, "_btnRefresh");
            this._btnRefresh.Name = "_btnRefresh";
            this._btnRefresh.UseVisualStyleBackColor = true;
            this._btnRefresh.Click += new System.EventHandler(this._btnRefresh_Click);
            // 
            // _btnDownloadCert
            // 
            resources.ApplyResources(this._btnDownloadCert, "_btnDownloadCert");
            this._btnDownloadCert.Name = "_btnDownloadCert";
            this._btnDownloadCert.UseVisualStyleBackColor = true;
            this._btnDownloadCert.Click += new System.EventHandler(this._btnDownloadCert_Click);
            // 
            // _btnUploadCsr
            // 
            resources.ApplyResources(this._btnUploadCsr, "_btnUploadCsr");
            this._btnUploadCsr.Name = "_btnUploadCsr";
            this._btnUploadCsr.UseVisualStyleBackColor = true;
            this._btnUploadCsr.Click += new System.EventHandler(this._btnUploadCsr_Click);
            // 
            // _btnCreateCsr
            // 
            resources.ApplyResources(this._btnCreateCsr, "_btnCreateCsr");
            this._btnCreateCsr.Name = "_btnCreateCsr";
            this._btnCreateCsr.UseVisualStyleBackColor = true;
            this._btnCreateCsr.Click += new System.EventHandler(this._btnCreateCsr_Click);
            // 
            // _btnRecreate
            // 
            resources.ApplyResources(this._btnRecreate, "_btnRecreate");
            this._btnRecreate.Name = "_btnRecreate";
            this._btnRecreate.UseVisualStyleBackColor = true;
            this._btnRecreate.Click += new System.EventHandler(this._btnRecreate_Click);
            // 
            // _btnDetails
            // 
            resources.ApplyResources(this._btnDetails, "_btnDetails");
            this._btnDetails.Name = "_btnDetails";
            this._btnDetails.UseVisualStyleBackColor = true;
            this._btnDetails.Click += new System.EventHandler(this._btnDetails_Click);
            // 
            // _panel2
            // 
            resources.ApplyResources(this._panel2, "_panel2");
            this._panel2.Name = "_panel2";
            // 
            // _btnCreateCert
            // 
            resources.ApplyResources(this._btnCreateCert, "_btnCreateCert");
            this._btnCreateCert.Name = "_btnCreateCert";
            this._btnCreateCert.UseVisualStyleBackColor = true;
            this._btnCreateCert.Click += new System.EventHandler(this._btnCreateCert_Click);
            // 
            // _btnDelete
            // 
            resources.ApplyResources(this._btnDelete, "_btnDelete");
            this._btnDelete.Name = "_btnDelete";
            this._btnDelete.UseVisualStyleBackColor = true;
            this._btnDelete.Click += new System.EventHandler(this._btnDelete_Click);
            // 
            // _btnUploadCert
            // 
            resources.ApplyResources(this._btnUploadCert, "_btnUploadCert");
            this._btnUploadCert.Name = "_btnUploadCert";
            this._btnUploadCert.UseVisualStyleBackColor = true;
            this._btnUploadCert.Click += new System.EventHandler(this._btnUploadCert_Click);
            // 
            // TabDeviceCertificates
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.SystemColors.Control;
            this.Controls.Add(this._splitContainer);
            this.Name = "TabDeviceCertificates";
            this._splitContainer.Panel1.ResumeLayout(false);
            this._splitContainer.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this._splitContainer)).EndInit();
            this._splitContainer.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion

        /// <summary>
        /// Column indices 0 to 5 of the certificate table; internal so other types in the assembly
        /// can address columns by name.
        /// </summary>
        internal const int COLUMN_ICON =          0;
        internal const int COLUMN_COMMON_NAME =   1;
        internal const int COLUMN_ISSUER_NAME =   2;
        internal const int COLUMN_VALID_FROM =    3;
        internal const int COLUMN_VALID_TO =      4;
        internal const int COLUMN_THUMBPRINT =    5;

        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Button _btnRefresh;
        private System.Windows.Forms.Button _btnDelete;
        private System.Windows.Forms.Button _btnCreateCert;
        private System.Windows.Forms.Button _btnDownloadCert;
        private System.Windows.Forms.Button _btnUploadCert;
        /// <summary>
        /// Holds both trees and every button, so disabling it in StartLengthyOperation or
        /// UpdateDeviceControlStates locks the whole tab.
        /// </summary>
        private System.Windows.Forms.SplitContainer _splitContainer;
        private System.Windows.Forms.Panel _panel1;
        private System.Windows.Forms.Panel _panel2;
        private System.Windows.Forms.ToolTip _toolTip;
        private System.Windows.Forms.Button _btnRecreate;
        private System.Windows.Forms.Button _btnDetails;
        private System.Windows.Forms.Button _btnCreateCsr;
        private System.Windows.Forms.Button _btnUploadCsr;
    }
}

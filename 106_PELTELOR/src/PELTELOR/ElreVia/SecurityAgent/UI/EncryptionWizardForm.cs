using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.Core.Security;
using PELTELOR.ElreVia.DeviceObject;
using System;
using System.Windows.Forms;

namespace PELTELOR.ElreVia.SecurityAgent.UI
{
    /// <summary>
    /// Implements the class which provides the user interface and logic to setup all things around security agent for a selected device and its application.
    /// </summary>
    [AssociatedOnlineHelpTopicAttribute("elrevia_security_agent.chm::/_csa_dlg_encryption_wizard.htm")]
    public partial class EncryptionWizardForm : Form
    {
        private EncryptionWizardService _encWizService;
        /// <summary>
        /// Initializes a new instance of the <see cref="EncryptionWizardForm"/> class.
        /// </summary>
        public EncryptionWizardForm(EncryptionWizardService encWizSrv)
        {
            InitializeComponent();
            _encWizService = encWizSrv;
        }

        #region General dialog helper methods
        /// <summary>
        /// Runs the whole wizard on one click: connect, find or create the certificate, register
        /// it, then disconnect. Any exception inside the try is logged as a connection error.
        /// </summary>
        void OnButtonOkClick(object sender, EventArgs e)
        {
            System.Security.Cryptography.X509Certificates.X509Certificate2 cert;
            string text4Info = string.Empty;
            string text4Certcreation = string.Empty;
            bool bErrorOccured = false;
            bool bErrorOccuredAndMustAbort = false;

            UpdateWizardStatus(Resources.Info_Connecting);

            // try to establish a login connection to the device
            IOnlineDevice3 olReadDevice3 = APEnvironment.OnlineMgr.GetOnlineDevice(_encWizService.GuidDevice) as IOnlineDevice3;
            // Without an online device only the status line reports the error. The form was never
            // disabled on this path, so nothing needs re-enabling.
            if (null != olReadDevice3)
            {
                try
                {
                    // The form stays disabled until a later step re-enables it. Every path out of
                    // the try ends in MakeDialogOperationalAgain or FinishWizard, so the dialog
                    // never stays locked.
                    DialogDisabled();
                    // establish connection
                    olReadDevice3.SharedConnect(this);
                    UpdateWizardStatus(Resources.Info_Processing);

                    // begin with the process that actually interests us
                    UpdateWizardInfo(Resources.Info_Cert_CheckingDeviceCerts);

                    // inquire info to see if the current project already has a certificate assigned to it, for this special case one has to find out if the searched for certificate is even still stored in the local certificate store.
                    if (!_encWizService.TryGetExistingCertForAppDownload(out cert, out text4Info, out bErrorOccured /*true = there was a cert assigned, but no access to it*/, out bErrorOccuredAndMustAbort /* true = cert old version, we abort the encryption wizard*/))
                    {
                        #region Handle error if the assigned certificate must not be used, we abort the wizard

                        // An unusable certificate ends the wizard without a prompt. Returning here
                        // still runs the finally block and disconnects, but skips the finished
                        // message.
                        if (bErrorOccuredAndMustAbort && !bErrorOccured)
                        {
                            UpdateWizardInfo(text4Info);
                            MakeDialogOperationalAgain();
                            return;
                        }
                        #endregion
                          
                        #region Handle error if certificate is/was assigned but not accessible

                        // The certificate is assigned but not accessible. Replacing it needs the
                        // user's consent, and OK falls through to creating a new one.
                        if (bErrorOccured)
                        {
                            // as the project is itself not OK, we do even more dangerous things like offering the user to create a new cert assigned to this project
                            // (which by the way is illegal as the certificate used for downloading a project must not be changed)
                            string msgCertNotFoundAbort1 = String.Format(Resources.Warn_CertInvalid_CreateNew_0,
                                                            (Environment.NewLine + Environment.NewLine + text4Info + Environment.NewLine + Environment.NewLine));
                            if (PromptResult.Cancel == APEnvironment.MessageService.Prompt(msgCertNotFoundAbort1, PromptChoice.OKCancel, PromptResult.Cancel, "Prompt_Warn_FoundCertforAppDownloadInvalid", new object[] { }))
                            {
                                // user prefers final abort (of course a dedicated message for the nonexistent cert is already given to the user)
                                FinishWizard(Resources.Info_WizardAborted);
                                return;
                            }
                        }
                        #endregion

                        // open a modal dialog to create a cert ---------------------------------
                        CreateCertForm frmCertOptions = new CreateCertForm();
                        // Cancelling the options dialog ends the wizard. FinishWizard disables OK,
                        // so the wizard cannot be started again from this dialog.
                        if (DialogResult.Cancel == frmCertOptions.ShowDialog(APEnvironment.FrameForm))
                        {
                            FinishWizard(Resources.Info_WizardAborted);
                            return;
                        }

                        // Key generation can take long. The wait cursor is set on the form and on
                        // the log box, and StopLengthyOperation resets both.
                        StartLengthyOperation();
                        cert = _encWizService.CreateNewSelfSignedCert(frmCertOptions.CertKeyLength, frmCertOptions.CertValidity, out text4Certcreation);
                        StopLengthyOperation();

                        // let the user know about some parameter facts of the cert and that it is registered with this app
                        UpdateWizardInfo(text4Certcreation);
                    }

                    // do common part for both ways (reusing a cert/creating a new one)

                    // let the user know what is done
                    UpdateWizardInfo(Resources.Info_Cert_RegisterCert);


                    // register it also in the app
                    EncryptionWizardService.AddCertToStore(cert, X509UseCase.DownloadPassword);
                    // Both paths reach this point: a reused certificate and a newly created one.
                    bool bAlreadyStored;
                    bool bErrorAddingCertToApp;
                    string thumbprint = _encWizService.UpdateAppThumbprintForCert(cert, out bAlreadyStored, out bErrorAddingCertToApp);

                    if (bErrorAddingCertToApp)
                    {
                        UpdateWizardInfo(string.Format(Resources.Error_ErrorAddingToApp_0, thumbprint));
                    }
                    else
                    {
                        // If there is no error, nothing was stored before and the thumbprint is
                        // empty, nothing is logged.
                        if (!bAlreadyStored && thumbprint != string.Empty)
                        {
                            UpdateWizardInfo(string.Format(Resources.Info_Cert_AddedToApp_0, thumbprint));
                        }
                        else if (bAlreadyStored)
                        {
                            UpdateWizardInfo(string.Format(Resources.Info_Cert_AlreadyRegistered_0, thumbprint));
                        }
                    }

                    MakeDialogOperationalAgain();
                }
                catch (Exception ex)
                {
                    // Set so that the finished message is not written after a failure.
                    bErrorOccuredAndMustAbort = true;
                    UpdateWizardStatus(Resources.Error_Connection);
                    UpdateWizardInfo(Resources.Error_Connection + Environment.NewLine + ex.Message);
                    MakeDialogOperationalAgain();
                }
                finally
                {
                    // disconnect if connected
                    try
                    {
                        // The exception may have been thrown before SharedConnect succeeded, so
                        // disconnect only when connected. Disconnect errors are swallowed so they
                        // cannot hide the wizard's outcome.
                        if ( olReadDevice3.IsConnected )
                        {
                            olReadDevice3.SharedDisconnect(this);
                        }
                    }
                    catch { }
                }

                // modify the hint in the dialog that the wizard has finished
                if (!bErrorOccuredAndMustAbort)
                {
                    FinishWizard(Resources.Info_WizardFinished);
                }
                return;
            }
            else
            {
                UpdateWizardStatus(Resources.Error_Connection);
            }
        }

        private void DialogDisabled()
        {
            this.Enabled = false;
        }

        private void MakeDialogOperationalAgain()
        {
            this.Enabled = true;
        }

        private void StartLengthyOperation()
        {
            UpdateWizardInfo(Resources.Info_Cert_Calculating);
            Cursor = Cursors.WaitCursor;
            _tbStateLog.Cursor = Cursors.WaitCursor;
        }
        private void StopLengthyOperation()
        {
            Cursor = Cursors.Default;
            _tbStateLog.Cursor = Cursors.Default;
        }

        private void UpdateWizardStatus(string newText)
        {
            _tbStatus.Text = newText;
        }

        /// <summary>
        /// Every entry is a newline, a separator line, another newline and then the text, so even
        /// the first entry starts with a separator.
        /// </summary>
        private void UpdateWizardInfo(string newText)
        {
            _tbStateLog.AppendText(Environment.NewLine);
            _tbStateLog.AppendText("---------------------------------");
            _tbStateLog.AppendText(Environment.NewLine);
            _tbStateLog.AppendText(newText);
        }

        private void FinishWizard(string finalText)
        {
            _tbStateLog.AppendText(Environment.NewLine);
            _tbStateLog.AppendText("---------------------------------");
            _tbStateLog.AppendText(Environment.NewLine);
            _tbStateLog.AppendText(finalText);

            // modify the hint in the dialog
            _btnOK.Enabled = false;
            // The button keeps DialogResult.Cancel and is only relabelled, so it still closes the
            // form.
            _btnCancel.Text = Resources.Btn_Desc_Close;

            UpdateWizardStatus(finalText);

            MakeDialogOperationalAgain();
        }

        #endregion

        /// <summary>
        /// AbortCreateCert runs on every close, including after a successful run.
        /// </summary>
        protected override void OnClosed(EventArgs e)
        {
            base.OnClosed(e);
            this._encWizService.AbortCreateCert();
        }
    }
}

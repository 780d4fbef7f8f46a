/*
 * Watches device logins to warn about the device's own X.509 certificates that are close to
 * expiry, and colours certificate rows in a tree table by how far through their validity they are.
 * A single instance registers itself in its constructor. Once all system instances exist, it
 * subscribes to the online manager's after-login event and the engine's UI-ready event. On a
 * login, at most once per configured interval, it lists the device's own certificates and collects
 * those past two thirds of their lifetime; if there are any, it prompts the user, and a Yes sets
 * OpenedSecurityScreen. The warning check and the row colouring share GetWarnIntervals, which
 * places thresholds at 66% and 90% of each certificate's lifetime.
 */
using System;
using System.Security.Cryptography.X509Certificates;

using PELTELOR.ElreVia;
using PELTELOR.ElreVia.Utilities;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Command;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Gateway;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.ApplicationObject;
using PELTELOR.ElreVia.Core.Device;

using PELTELOR.ElreVia.Controls;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core.Device.Interfaces;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.DeviceCommunicationEditor;
namespace PELTELOR.ElreVia.SecurityAgent
{
    /// <summary>
    /// This component hosts the SecurityAgent of Administration Applications:
    /// * Encrypted Communications
    /// * Encrypted Application Download
    /// </summary>
    [TypeGuid("{660622A2-5312-4B42-93DE-3ED54F1E4059}")]
    [SystemInterface("PELTELOR.ElreVia.SecurityAgent.SecurityAgentManager")]
    public partial class SecurityAgentManager : ISystemInstanceRequiresInitialization
    {
        #region Singleton

        public SecurityAgentManager()
        {
            // A second construction throws, so the static field keeps the first instance created.
            if (null != s_singleton)
                throw new InvalidOperationException(
                  "There must be only a single instance of SecurityAgentManager");
            s_singleton = this;
        }
        static SecurityAgentManager s_singleton = null;

        /// <summary>
        /// Returns null until the constructor has run once.
        /// </summary>
        internal static SecurityAgentManager Singleton
        {
            get { return s_singleton; }
        }

        #endregion

        #region Interface implementations

        /// <summary>
        /// Attaches the login and UI-ready handlers; no certificate check can happen before this
        /// runs.
        /// </summary>
        public void OnAllSystemInstancesAvailable()
        {
            APEnvironment.OnlineMgr.AfterDeviceLogin += new AfterDeviceLoginEventHandler(OnlineMgr_AfterDeviceLogin);
            APEnvironment.Engine.UIReady += new EngineStateHandler(Engine_UIReady);
        }

        /// <summary>
        /// Stays false until the first login whose device offers a certificate agent; while it is
        /// false, the interval throttle below is skipped.
        /// </summary>
        private Boolean CheckPerformed = false;
        /// <summary>
        /// Set only when the user answers Yes to the expiring-certificate prompt.
        /// </summary>
        internal Boolean OpenedSecurityScreen = false;

        /// <summary>
        /// Clears the stored answer kept under the same key that the login prompt passes to Prompt,
        /// so an earlier remembered answer does not suppress the prompt.
        /// </summary>
        void Engine_UIReady()
        {
            ((IMessageService2)APEnvironment.MessageService).ResetStoredResult("SercurityAgent_WarnExpiringCert");

        }

        #endregion
    
        #region Expiration analysis & indication

        /// <summary>
        /// After a login, the device's own certificates are checked at most once per
        /// MinMinutesSinceLastCheck; when one is about to expire, the user is asked to open the
        /// certificates screen, and the screen's tab then shows them (see OpenedSecurityScreen).
        /// </summary>
        void OnlineMgr_AfterDeviceLogin(object sender, OnlineEventArgs e)
        {
            // Example: with MinMinutesSinceLastCheck at 30 and the last check at 10:00, a login at
            // 10:20 returns here, while one at 10:31 runs the check.
            if (CheckPerformed && DateTime.Now < LastLogin.AddMinutes(Options.MinMinutesSinceLastCheck))
            {
                return;
            }
            IOnlineX509CertificateAgent certAgent = APEnvironment.OnlineMgr.GetOnlineDevice(e.ObjectGuid) as IOnlineX509CertificateAgent;
            // Devices without a certificate agent return before LastLogin and CheckPerformed are
            // updated, so they do not start a new interval.
            if (certAgent == null)
            {
                return;
            }
            LastLogin = DateTime.Now;
            CheckPerformed = true;
            X509Certificate2Collection aboutToExpireOrExpiredCerts = new X509Certificate2Collection();
            // Only the device's own trust level is listed. A null result leaves the collection
            // empty, so no prompt is shown.
            X509Certificate2Collection certs = certAgent.ListCerts(OnlineX509TrustLevel.TrustLevelPlcOwn, null);
            if (certs != null)
            {
                CheckCertificatesForPendingExpiration(certs, aboutToExpireOrExpiredCerts);
            }
            // The prompt appears only when at least one certificate qualifies, and its default
            // answer is No.
            if (aboutToExpireOrExpiredCerts.Count > 0
                && PromptResult.Yes == APEnvironment.MessageService.Prompt(Resources.Warn_ExpiringCertificatesOpenScreen, PromptChoice.YesNo, PromptResult.No, "SercurityAgent_WarnExpiringCert"))
            {
                OpenedSecurityScreen = true;
            }
        }

        private void CheckCertificatesForPendingExpiration(
            X509Certificate2Collection certs,
            X509Certificate2Collection aboutToExpireOrExpiredCerts)
        {
            foreach (X509Certificate2 cert in certs)
            {
                if (CheckSingleCertificateForExpirationWarning(cert))
                {
                    aboutToExpireOrExpiredCerts.Add(cert);
                }
            }
        }

        /// <summary>
        /// Returns true from the 66% mark onward, which includes certificates already past
        /// NotAfter.
        /// </summary>
        internal bool CheckSingleCertificateForExpirationWarning(X509Certificate2 cert)
        {
            DateTime validFrom;
            DateTime validUntil;
            DateTime simpleWarn;
            DateTime criticalWarn;
            GetWarnIntervals(cert, out validFrom, out validUntil, out simpleWarn, out criticalWarn);
            
            if (DateTime.Now > simpleWarn)
            {
                return true;
            }
                
            return false;
        }

        private void GetWarnIntervals(X509Certificate2 cert, out DateTime validFrom, out DateTime validUntil, out DateTime simpleWarn, out DateTime criticalWarn)
        {
            validFrom = cert.NotBefore;
            validUntil = cert.NotAfter;

            // Example: for a certificate valid for 100 days from NotBefore, simpleWarn falls at
            // day 66 and criticalWarn at day 90. The cast drops fractional ticks.
            simpleWarn = validFrom.AddTicks((Int64)((validUntil.Ticks - validFrom.Ticks) * 0.66));
            criticalWarn = validFrom.AddTicks((Int64)((validUntil.Ticks - validFrom.Ticks) * 0.90));
        }

        #region Certificate - Warn Colors 

        internal static readonly System.Drawing.Color COLOR_CERT_OK = System.Drawing.Color.LightGreen;
        internal static readonly System.Drawing.Color COLOR_CERT_WARN = System.Drawing.Color.Yellow;
        internal static readonly System.Drawing.Color COLOR_CERT_WARN_CRITICAL = System.Drawing.Color.Orange;
        internal static readonly System.Drawing.Color COLOR_CERT_EXPIRED = System.Drawing.Color.Red;
        internal static readonly System.Drawing.Color COLOR_CERT_TEXT = System.Drawing.Color.Black;
        internal static readonly System.Drawing.Color COLOR_CERT_TEXT_NEGATIVE = System.Drawing.Color.White;

        /// <summary>
        /// Non-CertNode rows get false, black text and a transparent background. For certificate
        /// rows the method returns true and compares now against the thresholds: after NotAfter it
        /// gives white on red, between 90% and NotAfter black on orange, between 66% and 90%
        /// yellow, and before 66% green. A time exactly equal to a threshold matches none of the
        /// strict comparisons and keeps the transparent default.
        /// </summary>
        internal Boolean GetCertificateColorHighlighting(ITreeTableNode node, out System.Drawing.Color foregroundColor, out System.Drawing.Color backGroundColor)
        {
            foregroundColor = COLOR_CERT_TEXT;
            backGroundColor = System.Drawing.Color.Transparent;

            if (node is CertNode)
            {
                CertNode x = node as CertNode;

                DateTime validFrom;
                DateTime validUntil;
                DateTime simpleWarn;
                DateTime criticalWarn;
                GetWarnIntervals(x.Certificate, out validFrom, out validUntil, out simpleWarn, out criticalWarn);

                DateTime now = DateTime.Now;

                if (now > validUntil)
                {
                    foregroundColor = COLOR_CERT_TEXT_NEGATIVE;
                    backGroundColor = COLOR_CERT_EXPIRED;
                }
                else if (now < validUntil && now > criticalWarn)
                {
                    foregroundColor = COLOR_CERT_TEXT;
                    backGroundColor = COLOR_CERT_WARN_CRITICAL;
                }
                else if (now < criticalWarn && now > simpleWarn)
                {
                    foregroundColor = COLOR_CERT_TEXT;
                    backGroundColor = COLOR_CERT_WARN;
                }
                else if (now < simpleWarn)
                {
                    foregroundColor = COLOR_CERT_TEXT;
                    backGroundColor = COLOR_CERT_OK;
                }
                
                return true;
            }

            return false;
        }

        #endregion

        #endregion
        /// <summary>
        /// Holds the time of the last performed check, not of every login; the initial MinValue is
        /// never compared while CheckPerformed is false.
        /// </summary>
        private DateTime LastLogin = DateTime.MinValue;
    }
}

/*
 * Binds the device's clock-synchronization parameters (time zone, IRIG-B, DNP3 priority, SNTP and
 * PTP) to WinForms controls on a CPU editor page, using a FormParameterLoader built over the
 * frame's editor. The constructor builds the layout, registers each control with its parameter
 * name and label, and then hooks change events. Reload pulls values through the loader and then
 * reapplies the enabled state that the three enable checkboxes control. Save writes changes back
 * through the same loader. Whenever a priority or an SNTP/PTP enable flag changes, the three
 * priority parameters are revalidated together.
 */
using Veltebex.Hadron;
using CodeBaseUI.Loader;
using CommunityToolkit.Diagnostics;
using System;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.DeviceEditor;

namespace Hadron.ModulePages
{
    /// <summary>
    /// User control to represent clock configuration.
    /// </summary>
    public class CpuSynchronismControl : UserControl, IHasAssociatedOnlineHelpTopic, ICpuPageControl
    {
        #region CONSTRUTOR

        public CpuSynchronismControl(IDeviceEditorFrame deviceEditorFrame)
        {
            // InitializeComponent must run first because it creates errorProvider and every
            // control handed to the loader below; registering earlier would pass null fields.
            this.InitializeComponent();

            // A new adapter is created per page, and the CPU binding type is registered on it
            // before it goes to the loader.
            var type = AP.Deps.DeviceAdapterFactory.Create();
            type.AddDeviceBindType(new[] { typeof(Hadron.Bindings.CpuBinding) });

            // The loader gets the error provider created by InitializeComponent; the last argument
            // is passed as it stands.
            this._loader = new FormParameterLoader
            (
                type,
                deviceEditorFrame.Editor,
                this.errorProvider,
                1
            );

            /* TimeZone Configuration */
            this._loader.LoadControl("TimeZone", this.tzTimeZone, this.lblTimeZone);

            /* IRIG-B Configuration */
            this._loader.LoadControl("EnableIrigB", this.chkEnableIrigB);
            // Only the timeout field is switched by MaintainsIrigBEnable; this priority stays
            // editable whether or not IRIG-B is checked.
            this._loader.LoadControl("IrigBPriority", this.nudIrigBPriority, this.lblIrigBPriority);
            this._loader.LoadControl("IrigBTimeOut", this.nudIrigBTimeOut, this.lblIrigBTimeOut);

            /* DNP3 Configuration  */
            this._loader.LoadControl("ControlCenterPriority", this.nudDnp3Priority, this.lblDnp3Priority);

            /* SNTP Configuration */
            this._loader.LoadControl("EnableSntp", this.chkEnableSntp);
            this._loader.LoadControl("SntpPriority", this.nudSntpPriority, this.lblSntpPriority);
            // The SNTP and PTP interface combo boxes have no items added in this class; they are
            // registered with the loader like the numeric fields.
            this._loader.LoadControl("SntpEthernetInterface", this.cboSntpEthernetInterface, this.lblSntpEthernetInterface);
            this._loader.LoadControl("SntpPeriodSynchonization", this.nudSntpPeriod, this.lblSntpPeriod);
            this._loader.LoadControl("SntpMinimumErrorBeforeClockUpdate", this.nudSntpMinError, this.lblSntpMinError);
            this._loader.LoadControl("SntpMaximumNumberRetries", this.nudSntpMaxRetries, this.lblSntpMaxRetries);
            // When this address changes, IptbSntpFirstServer_ValueChanged revalidates the
            // second-server parameter rather than this one.
            this._loader.LoadControl("SntpIPAddressFirstServer", this.iptbSntpFirstServer, this.lblSntpFirstServer);
            this._loader.LoadControl("SntpIPAddressSecondServer", this.iptbSntpSecondServer, this.lblSntpSecondServer);

            /* PTP Configuration */
            this._loader.LoadControl("EnablePtp", this.chkEnablePtp);
            this._loader.LoadControl("PtpPriority", this.nudPtpPriority, this.lblPtpPriority);
            this._loader.LoadControl("PtpEthernetInterface", this.cboPtpEthernetInterface, this.lblPtpEthernetInterface);

            // EventHandles
            this.chkEnableIrigB.CheckedChanged += this.ChkEnableIrigB_CheckedChanged;

            // Handlers are attached only after every LoadControl call, so each name they pass to
            // ValidateControl is already registered when they first fire.
            this.chkEnableSntp.CheckedChanged += this.ChkEnableSntp_CheckedChanged;
            this.nudSntpPriority.ValueChanged += this.NudSntpPriority_ValueChanged;
            this.iptbSntpFirstServer.ValueChanged += this.IptbSntpFirstServer_ValueChanged;

            this.chkEnablePtp.CheckedChanged += this.ChkEnablePtp_CheckedChanged;
            this.nudPtpPriority.ValueChanged += this.NudPtpPriority_ValueChanged;

            this.nudDnp3Priority.ValueChanged += this.NudDnp3Priority_ValueChanged;
        }

        #endregion

        #region PROPRIEDADES E ATRIBUTOS

        /// <summary>
        /// Set once in the constructor; Reload, Save, position selection and all validation go
        /// through this single instance.
        /// </summary>
        private FormParameterLoader _loader;

        #endregion

        #region MÉTODOS

        /// <summary>
        /// Return the Online Help Keyword to this control.
        /// </summary>
        public string GetOnlineHelpKeyword()
        {
            // No keyword is supplied; the help topic is given only by GetOnlineHelpUrl.
            return null;
        }

        /// <summary>
        /// Return the Online Help Url to this control.
        /// </summary>
        [SuppressMessage("Microsoft.Design",
            "CA1055:UriReturnValuesShouldNotBeStrings",
            Justification = "The return type must be string to match interface implementation.")]
        public string GetOnlineHelpUrl()
        {
            const string HelpFile = @"Veltebex.Hadron.chm";
            // Yields "Veltebex.Hadron.chm::/Synchronism.htm". The invariant culture keeps the text
            // the same on every system locale.
            return string.Format(CultureInfo.InvariantCulture, "{0}::/Synchronism.htm", HelpFile);
        }

        /// <summary>
        /// Reload configuration.
        /// </summary>
        public void Reload()
        {
            // The loader must reload first so the checkboxes hold device values before enabled
            // states are derived from them. The explicit calls are needed because CheckedChanged
            // does not fire when a reloaded value equals the current one, which would leave stale
            // enabled states.
            this._loader.Reload();

            this.MaintainsIrigBEnable();
            this.MaintainsSntpEnable();
            this.MaintainsPtpEnable();
        }

        /// <summary>
        /// Saves all loaded controls with modifications into device.
        /// </summary>
        public void Save()
        {
            // Writes modified loaded values back through the loader; the false flag is passed as
            // it stands.
            this._loader.Save(false);
        }

        /// <summary>
        /// Defines whether a adress (position) can be navigated to.
        /// </summary>
        /// <param name="position">The position</param>
        /// <param name="length">The length</param>
        /// <returns>True - If there is a control to this address, otherwise - False</returns>
        [SuppressMessage("Microsoft.Usage",
            "CA1801:ReviewUnusedParameters",
            Justification = "The parameter is being used to represent a method signature.")]
        public bool CanSelectPosition(long position, int length)
        {
            // The length argument is ignored; only the start position decides whether a registered
            // control matches.
            return this._loader.CanSelect(position);
        }

        /// <summary>
        /// Defines a position to be displayed.
        /// </summary>
        /// <param name="position">The position</param>
        /// <param name="length">The lenght</param>
        [SuppressMessage("Microsoft.Usage",
            "CA1801:ReviewUnusedParameters",
            Justification = "The parameter is being used to represent a method signature.")]
        public void SelectPosition(long position, int length)
        {
            // Delegates to the loader, which selects the control registered for this position;
            // length again plays no part.
            this._loader.Select(position);
        }

        #region Utils

        /// <summary>
        /// Keeps the IRIG-B timeout editable only while IRIG-B is checked; the priority field is
        /// left as it is.
        /// </summary>
        private void MaintainsIrigBEnable()
        {
            this.nudIrigBTimeOut.Enabled = this.chkEnableIrigB.Checked;
        }

        /// <summary>
        /// All seven SNTP fields follow the SNTP checkbox, so unchecking it disables priority,
        /// interface, period, minimum error, retries and both servers at once.
        /// </summary>
        private void MaintainsSntpEnable()
        {
            this.nudSntpPriority.Enabled = this.chkEnableSntp.Checked;
            this.cboSntpEthernetInterface.Enabled = this.chkEnableSntp.Checked;
            this.nudSntpPeriod.Enabled = this.chkEnableSntp.Checked;
            this.nudSntpMinError.Enabled = this.chkEnableSntp.Checked;
            this.nudSntpMaxRetries.Enabled = this.chkEnableSntp.Checked;
            this.iptbSntpFirstServer.Enabled = this.chkEnableSntp.Checked;
            this.iptbSntpSecondServer.Enabled = this.chkEnableSntp.Checked;
        }

        /// <summary>
        /// The PTP priority and interface follow the PTP checkbox the same way.
        /// </summary>
        private void MaintainsPtpEnable()
        {
            this.nudPtpPriority.Enabled = this.chkEnablePtp.Checked;
            this.cboPtpEthernetInterface.Enabled = this.chkEnablePtp.Checked;
        }

        #endregion

        #region Handlers

        /// <summary>
        /// Unlike the SNTP and PTP toggles, this handler does not revalidate priorities.
        /// </summary>
        private void ChkEnableIrigB_CheckedChanged(object sender, EventArgs e)
        {
            this.MaintainsIrigBEnable();
        }

        /// <summary>
        /// Enabled states are updated before the priorities are revalidated, so validation runs
        /// against the new enable state.
        /// </summary>
        private void ChkEnableSntp_CheckedChanged(object sender, EventArgs e)
        {
            this.MaintainsSntpEnable();
            this.ValidatePriorityControl();
        }

        private void NudSntpPriority_ValueChanged(object sender, EventArgs e)
        {
            this.ValidatePriorityControl();
        }

        /// <summary>
        /// The first server's own parameter is not revalidated here, only the second server's.
        /// </summary>
        private void IptbSntpFirstServer_ValueChanged(object sender, EventArgs e)
        {
            this._loader.ValidateControl("SntpIPAddressSecondServer");
        }

        private void ChkEnablePtp_CheckedChanged(object sender, EventArgs e)
        {
            this.MaintainsPtpEnable();
            this.ValidatePriorityControl();
        }

        private void NudPtpPriority_ValueChanged(object sender, EventArgs e)
        {
            this.ValidatePriorityControl();
        }

        private void NudDnp3Priority_ValueChanged(object sender, EventArgs e)
        {
            this.ValidatePriorityControl();
        }

        #endregion

        /// <summary>
        /// Validates the PTP, SNTP and control-center (DNP3) priorities as a group. Every handler
        /// for a priority or an SNTP/PTP toggle calls this, so after any one of them changes, the
        /// validation state of all three is refreshed, not just the field that changed.
        /// </summary>
        private void ValidatePriorityControl()
        {
            this._loader.ValidateControl("PtpPriority");
            this._loader.ValidateControl("SntpPriority");
            this._loader.ValidateControl("ControlCenterPriority");
        }

        #endregion

        /// <summary>
        /// Disposing the container also disposes the error provider, because that provider was
        /// created with this.components.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // components stays null if InitializeComponent never ran, hence the check.
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary>
        /// Designer layout: five group boxes are stacked in mainLayout rows 0 to 4 (time zone,
        /// IRIG-B, DNP3, SNTP, PTP). Text, sizes and positions come from the resource file through
        /// ApplyResources. Every SuspendLayout/BeginInit at the top is matched by
        /// ResumeLayout/EndInit at the end, so layout is computed once after all properties are
        /// set.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new Container();
            ComponentResourceManager resources = new ComponentResourceManager(typeof(CpuSynchronismControl));
            this.errorProvider = new ErrorProvider(this.components);
            this.mainLayout = new TableLayoutPanel();
            this.irigBGeneralConfigurationGroup = new GroupBox();
            this.irigBGeneralConfigurationLayout = new TableLayoutPanel();
            this.lblTimeZone = new Label();
            this.tzTimeZone = new tztb.TZTextBox();
            this.IrigBConfigurationGroup = new GroupBox();
            this.tableLayoutPanel1 = new TableLayoutPanel();
            this.nudIrigBPriority = new UtilityUI.Controls.NumericUpDownExtended();
            this.chkEnableIrigB = new CheckBox();
            this.lblIrigBPriority = new Label();
            this.lblIrigBTimeOut = new Label();
            this.nudIrigBTimeOut = new UtilityUI.Controls.NumericUpDownExtended();
            this.Dnp3ConfigurationDroup = new GroupBox();
            this.tableLayoutPanel2 = new TableLayoutPanel();
            this.nudDnp3Priority = new UtilityUI.Controls.NumericUpDownExtended();
            this.lblDnp3Priority = new Label();
            this.SntpConfigurationGroup = new GroupBox();
            this.tableLayoutPanel3 = new TableLayoutPanel();
            this.nudSntpPriority = new UtilityUI.Controls.NumericUpDownExtended();
            this.chkEnableSntp = new CheckBox();
            this.lblSntpPriority = new Label();
            this.lblSntpEthernetInterface = new Label();
            this.cboSntpEthernetInterface = new ComboBox();
            this.lblSntpPeriod = new Label();
            this.lblSntpMinError = new Label();
            this.lblSntpMaxRetries = new Label();
            this.lblSntpFirstServer = new Label();
            this.lblSntpSecondServer = new Label();
            this.nudSntpPeriod = new UtilityUI.Controls.NumericUpDownExtended();
            this.nudSntpMinError = new UtilityUI.Controls.NumericUpDownExtended();
            this.nudSntpMaxRetries = new UtilityUI.Controls.NumericUpDownExtended();
            this.iptbSntpFirstServer = new iptb.IPTextBox();
            this.iptbSntpSecondServer = new iptb.IPTextBox();
            this.PtpConfigurationGroup = new GroupBox();
            this.tableLayoutPanel4 = new TableLayoutPanel();
            this.nudPtpPriority = new UtilityUI.Controls.NumericUpDownExtended();
            this.chkEnablePtp = new CheckBox();
            this.lblPtpPriority = new Label();
            this.lblPtpEthernetInterface = new Label();
            this.cboPtpEthernetInterface = new ComboBox();
            ((ISupportInitialize)this.errorProvider).BeginInit();
            this.mainLayout.SuspendLayout();
            this.irigBGeneralConfigurationGroup.SuspendLayout();
            this.irigBGeneralConfigurationLayout.SuspendLayout();
            this.IrigBConfigurationGroup.SuspendLayout();
            this.tableLayoutPanel1.SuspendLayout();
            ((ISupportInitialize)this.nudIrigBPriority).BeginInit();
            ((ISupportInitialize)this.nudIrigBTimeOut).BeginInit();
            this.Dnp3ConfigurationDroup.SuspendLayout();
            this.tableLayoutPanel2.SuspendLayout();
            ((ISupportInitialize)this.nudDnp3Priority).BeginInit();
            this.SntpConfigurationGroup.SuspendLayout();
            this.tableLayoutPanel3.SuspendLayout();
            ((ISupportInitialize)this.nudSntpPriority).BeginInit();
            ((ISupportInitialize)this.nudSntpPeriod).BeginInit();
            ((ISupportInitialize)this.nudSntpMinError).BeginInit();
            ((ISupportInitialize)this.nudSntpMaxRetries).BeginInit();
            this.PtpConfigurationGroup.SuspendLayout();
            this.tableLayoutPanel4.SuspendLayout();
            ((ISupportInitialize)this.nudPtpPriority).BeginInit();
            this.SuspendLayout();
            //
            // errorProvider
            //
            this.errorProvider.ContainerControl = this;
            //
            // mainLayout
            //
            resources.ApplyResources(this.mainLayout, "mainLayout");
            this.mainLayout.Controls.Add(this.irigBGeneralConfigurationGroup, 0, 0);
            this.mainLayout.Controls.Add(this.IrigBConfigurationGroup, 0, 1);
            this.mainLayout.Controls.Add(this.Dnp3ConfigurationDroup, 0, 2);
            this.mainLayout.Controls.Add(this.SntpConfigurationGroup, 0, 3);
            this.mainLayout.Controls.Add(this.PtpConfigurationGroup, 0, 4);
            this.mainLayout.Name = "mainLayout";
            //
            // irigBGeneralConfigurationGroup
            //
            resources.ApplyResources(this.irigBGeneralConfigurationGroup, "irigBGeneralConfigurationGroup");
            this.irigBGeneralConfigurationGroup.Controls.Add(this.irigBGeneralConfigurationLayout);
            this.irigBGeneralConfigurationGroup.Name = "irigBGeneralConfigurationGroup";
            this.irigBGeneralConfigurationGroup.TabStop = false;
            //
            // irigBGeneralConfigurationLayout
            //
            resources.ApplyResources(this.irigBGeneralConfigurationLayout, "irigBGeneralConfigurationLayout");
            this.irigBGeneralConfigurationLayout.Controls.Add(this.lblTimeZone, 0, 0);
            this.irigBGeneralConfigurationLayout.Controls.Add(this.tzTimeZone, 1, 0);
            this.irigBGeneralConfigurationLayout.Name = "irigBGeneralConfigurationLayout";
            //
            // lblTimeZone
            //
            resources.ApplyResources(this.lblTimeZone, "lblTimeZone");
            this.lblTimeZone.Name = "lblTimeZone";
            //
            // tzTimeZone
            //
            resources.ApplyResources(this.tzTimeZone, "tzTimeZone");
            this.tzTimeZone.Name = "tzTimeZone";
            this.tzTimeZone.ToolTipText = "";
            this.tzTimeZone.TZStringArray = new string[] { "00", "00" };
            //
            // IrigBConfigurationGroup
            //
            resources.ApplyResources(this.IrigBConfigurationGroup, "IrigBConfigurationGroup");
            this.IrigBConfigurationGroup.Controls.Add(this.tableLayoutPanel1);
            this.IrigBConfigurationGroup.Name = "IrigBConfigurationGroup";
            this.IrigBConfigurationGroup.TabStop = false;
            //
            // tableLayoutPanel1
            //
            resources.ApplyResources(this.tableLayoutPanel1, "tableLayoutPanel1");
            this.tableLayoutPanel1.Controls.Add(this.nudIrigBPriority, 1, 1);
            this.tableLayoutPanel1.Controls.Add(this.chkEnableIrigB, 0, 0);
            this.tableLayoutPanel1.Controls.Add(this.lblIrigBPriority, 0, 1);
            this.tableLayoutPanel1.Controls.Add(this.lblIrigBTimeOut, 0, 2);
            this.tableLayoutPanel1.Controls.Add(this.nudIrigBTimeOut, 1, 2);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            //
            // nudIrigBPriority
            //
            resources.ApplyResources(this.nudIrigBPriority, "nudIrigBPriority");
            this.nudIrigBPriority.Name = "nudIrigBPriority";
            //
            // chkEnableIrigB
            //
            resources.ApplyResources(this.chkEnableIrigB, "chkEnableIrigB");
            this.tableLayoutPanel1.SetColumnSpan(this.chkEnableIrigB, 2);
            this.chkEnableIrigB.Name = "chkEnableIrigB";
            this.chkEnableIrigB.UseVisualStyleBackColor = true;
            //
            // lblIrigBPriority
            //
            resources.ApplyResources(this.lblIrigBPriority, "lblIrigBPriority");
            this.lblIrigBPriority.Name = "lblIrigBPriority";
            //
            // lblIrigBTimeOut
            //
            resources.ApplyResources(this.lblIrigBTimeOut, "lblIrigBTimeOut");
            this.lblIrigBTimeOut.Name = "lblIrigBTimeOut";
            //
            // nudIrigBTimeOut
            //
            resources.ApplyResources(this.nudIrigBTimeOut, "nudIrigBTimeOut");
            this.nudIrigBTimeOut.Name = "nudIrigBTimeOut";
            //
            // Dnp3ConfigurationDroup
            //
            resources.ApplyResources(this.Dnp3ConfigurationDroup, "Dnp3ConfigurationDroup");
            this.Dnp3ConfigurationDroup.Controls.Add(this.tableLayoutPanel2);
            this.Dnp3ConfigurationDroup.Name = "Dnp3ConfigurationDroup";
            this.Dnp3ConfigurationDroup.TabStop = false;
            //
            // tableLayoutPanel2
            //
            resources.ApplyResources(this.tableLayoutPanel2, "tableLayoutPanel2");
            this.tableLayoutPanel2.Controls.Add(this.nudDnp3Priority, 0, 1);
            this.tableLayoutPanel2.Controls.Add(this.lblDnp3Priority, 0, 1);
            this.tableLayoutPanel2.Name = "tableLayoutPanel2";
            //
            // nudDnp3Priority
            //
            resources.ApplyResources(this.nudDnp3Priority, "nudDnp3Priority");
            this.nudDnp3Priority.Name = "nudDnp3Priority";
            //
            // lblDnp3Priority
            //
            resources.ApplyResources(this.lblDnp3Priority, "lblDnp3Priority");
            this.lblDnp3Priority.Name = "lblDnp3Priority";
            //
            // SntpConfigurationGroup
            //
            resources.ApplyResources(this.SntpConfigurationGroup, "SntpConfigurationGroup");
            this.SntpConfigurationGroup.Controls.Add(this.tableLayoutPanel3);
            this.SntpConfigurationGroup.Name = "SntpConfigurationGroup";
            this.SntpConfigurationGroup.TabStop = false;
            //
            // tableLayoutPanel3
            //
            resources.ApplyResources(this.tableLayoutPanel3, "tableLayoutPanel3");
            this.tableLayoutPanel3.Controls.Add(this.nudSntpPriority, 1, 1);
            this.tableLayoutPanel3.Controls.Add(this.chkEnableSntp, 0, 0);
            this.tableLayoutPanel3.Controls.Add(this.lblSntpPriority, 0, 1);
            this.tableLayoutPanel3.Controls.Add(this.lblSntpEthernetInterface, 0, 2);
            this.tableLayoutPanel3.Controls.Add(this.cboSntpEthernetInterface, 1, 2);
            this.tableLayoutPanel3.Controls.Add(this.lblSntpPeriod, 0, 3);
            this.tableLayoutPanel3.Controls.Add(this.lblSntpMinError, 0, 4);
            this.tableLayoutPanel3.Controls.Add(this.lblSntpMaxRetries, 0, 5);
            this.tableLayoutPanel3.Controls.Add(this.lblSntpFirstServer, 0, 6);
            this.tableLayoutPanel3.Controls.Add(this.lblSntpSecondServer, 0, 7);
            this.tableLayoutPanel3.Controls.Add(this.nudSntpPeriod, 1, 3);
            this.tableLayoutPanel3.Controls.Add(this.nudSntpMinError, 1, 4);
            this.tableLayoutPanel3.Controls.Add(this.nudSntpMaxRetries, 1, 5);
            this.tableLayoutPanel3.Controls.Add(this.iptbSntpFirstServer, 1, 6);
            this.tableLayoutPanel3.Controls.Add(this.iptbSntpSecondServer, 1, 7);
            this.tableLayoutPanel3.Name = "tableLayoutPanel3";
            //
            // nudSntpPriority
            //
            resources.ApplyResources(this.nudSntpPriority, "nudSntpPriority");
            this.nudSntpPriority.Name = "nudSntpPriority";
            //
            // chkEnableSntp
            //
            resources.ApplyResources(this.chkEnableSntp, "chkEnableSntp");
            this.tableLayoutPanel3.SetColumnSpan(this.chkEnableSntp, 2);
            this.chkEnableSntp.Name = "chkEnableSntp";
            this.chkEnableSntp.UseVisualStyleBackColor = true;
            //
            // lblSntpPriority
            //
            resources.ApplyResources(this.lblSntpPriority, "lblSntpPriority");
            this.lblSntpPriority.Name = "lblSntpPriority";
            //
            // lblSntpEthernetInterface
            //
            resources.ApplyResources(this.lblSntpEthernetInterface, "lblSntpEthernetInterface");
            this.lblSntpEthernetInterface.Name = "lblSntpEthernetInterface";
            //
            // cboSntpEthernetInterface
            //
            resources.ApplyResources(this.cboSntpEthernetInterface, "cboSntpEthernetInterface");
            this.cboSntpEthernetInterface.FormattingEnabled = true;
            this.cboSntpEthernetInterface.Name = "cboSntpEthernetInterface";
            //
            // lblSntpPeriod
            //
            resources.ApplyResources(this.lblSntpPeriod, "lblSntpPeriod");
            this.lblSntpPeriod.Name = "lblSntpPeriod";
            //
            // lblSntpMinError
            //
            resources.ApplyResources(this.lblSntpMinError, "lblSntpMinError");
            this.lblSntpMinError.Name = "lblSntpMinError";
            //
            // lblSntpMaxRetries
            //
            resources.ApplyResources(this.lblSntpMaxRetries, "lblSntpMaxRetries");
            this.lblSntpMaxRetries.Name = "lblSntpMaxRetries";
            //
            // lblSntpFirstServer
            //
            resources.ApplyResources(this.lblSntpFirstServer, "lblSntpFirstServer");
            this.lblSntpFirstServer.Name = "lblSntpFirstServer";
            //
            // lblSntpSecondServer
            //
            resources.ApplyResources(this.lblSntpSecondServer, "lblSntpSecondServer");
            this.lblSntpSecondServer.Name = "lblSntpSecondServer";
            //
            // nudSntpPeriod
            //
            resources.ApplyResources(this.nudSntpPeriod, "nudSntpPeriod");
            this.nudSntpPeriod.Name = "nudSntpPeriod";
            //
            // nudSntpMinError
            //
            resources.ApplyResources(this.nudSntpMinError, "nudSntpMinError");
            this.nudSntpMinError.Name = "nudSntpMinError";
            //
            // nudSntpMaxRetries
            //
            resources.ApplyResources(this.nudSntpMaxRetries, "nudSntpMaxRetries");
            this.nudSntpMaxRetries.Name = "nudSntpMaxRetries";
            //
            // iptbSntpFirstServer
            //
            resources.ApplyResources(this.iptbSntpFirstServer, "iptbSntpFirstServer");
            this.iptbSntpFirstServer.IpByteArray = new byte[4];
            this.iptbSntpFirstServer.Name = "iptbSntpFirstServer";
            this.iptbSntpFirstServer.ToolTipText = "";
            //
            // iptbSntpSecondServer
            //
            resources.ApplyResources(this.iptbSntpSecondServer, "iptbSntpSecondServer");
            this.iptbSntpSecondServer.IpByteArray = new byte[4];
            this.iptbSntpSecondServer.Name = "iptbSntpSecondServer";
            this.iptbSntpSecondServer.ToolTipText = "";
            //
            // PtpConfigurationGroup
            //
            resources.ApplyResources(this.PtpConfigurationGroup, "PtpConfigurationGroup");
            this.PtpConfigurationGroup.Controls.Add(this.tableLayoutPanel4);
            this.PtpConfigurationGroup.Name = "PtpConfigurationGroup";
            this.PtpConfigurationGroup.TabStop = false;
            //
            // tableLayoutPanel4
            //
            resources.ApplyResources(this.tableLayoutPanel4, "tableLayoutPanel4");
            this.tableLayoutPanel4.Controls.Add(this.nudPtpPriority, 1, 1);
            this.tableLayoutPanel4.Controls.Add(this.chkEnablePtp, 0, 0);
            this.tableLayoutPanel4.Controls.Add(this.lblPtpPriority, 0, 1);
            this.tableLayoutPanel4.Controls.Add(this.lblPtpEthernetInterface, 0, 2);
            this.tableLayoutPanel4.Controls.Add(this.cboPtpEthernetInterface, 1, 2);
            this.tableLayoutPanel4.Name = "tableLayoutPanel4";
            //
            // nudPtpPriority
            //
            resources.ApplyResources(this.nudPtpPriority, "nudPtpPriority");
            this.nudPtpPriority.Name = "nudPtpPriority";
            //
            // chkEnablePtp
            //
            resources.ApplyResources(this.chkEnablePtp, "chkEnablePtp");
            this.tableLayoutPanel4.SetColumnSpan(this.chkEnablePtp, 2);
            this.chkEnablePtp.Name = "chkEnablePtp";
            this.chkEnablePtp.UseVisualStyleBackColor = true;
            //
            // lblPtpPriority
            //
            resources.ApplyResources(this.lblPtpPriority, "lblPtpPriority");
            this.lblPtpPriority.Name = "lblPtpPriority";
            //
            // lblPtpEthernetInterface
            //
            resources.ApplyResources(this.lblPtpEthernetInterface, "lblPtpEthernetInterface");
            this.lblPtpEthernetInterface.Name = "lblPtpEthernetInterface";
            //
            // cboPtpEthernetInterface
            //
            resources.ApplyResources(this.cboPtpEthernetInterface, "cboPtpEthernetInterface");
            this.cboPtpEthernetInterface.FormattingEnabled = true;
            this.cboPtpEthernetInterface.Name = "cboPtpEthernetInterface";
            //
            // CpuSynchronismControl
            //
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(this.mainLayout);
            this.Name = "CpuSynchronismControl";
            ((ISupportInitialize)this.errorProvider).EndInit();
            this.mainLayout.ResumeLayout(false);
            this.mainLayout.PerformLayout();
            this.irigBGeneralConfigurationGroup.ResumeLayout(false);
            this.irigBGeneralConfigurationGroup.PerformLayout();
            this.irigBGeneralConfigurationLayout.ResumeLayout(false);
            this.irigBGeneralConfigurationLayout.PerformLayout();
            this.IrigBConfigurationGroup.ResumeLayout(false);
            this.IrigBConfigurationGroup.PerformLayout();
            this.tableLayoutPanel1.ResumeLayout(false);
            this.tableLayoutPanel1.PerformLayout();
            ((ISupportInitialize)this.nudIrigBPriority).EndInit();
            ((ISupportInitialize)this.nudIrigBTimeOut).EndInit();
            this.Dnp3ConfigurationDroup.ResumeLayout(false);
            this.Dnp3ConfigurationDroup.PerformLayout();
            this.tableLayoutPanel2.ResumeLayout(false);
            this.tableLayoutPanel2.PerformLayout();
            ((ISupportInitialize)this.nudDnp3Priority).EndInit();
            this.SntpConfigurationGroup.ResumeLayout(false);
            this.SntpConfigurationGroup.PerformLayout();
            this.tableLayoutPanel3.ResumeLayout(false);
            this.tableLayoutPanel3.PerformLayout();
            ((ISupportInitialize)this.nudSntpPriority).EndInit();
            ((ISupportInitialize)this.nudSntpPeriod).EndInit();
            ((ISupportInitialize)this.nudSntpMinError).EndInit();
            ((ISupportInitialize)this.nudSntpMaxRetries).EndInit();
            this.PtpConfigurationGroup.ResumeLayout(false);
            this.PtpConfigurationGroup.PerformLayout();
            this.tableLayoutPanel4.ResumeLayout(false);
            this.tableLayoutPanel4.PerformLayout();
            ((ISupportInitialize)this.nudPtpPriority).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        #region Declaração de Componentes

        /// <summary>
        /// Owns the error provider and is disposed in Dispose.
        /// </summary>
        private IContainer components;
        private ErrorProvider errorProvider;
        private TableLayoutPanel mainLayout;
        private GroupBox irigBGeneralConfigurationGroup;
        private TableLayoutPanel irigBGeneralConfigurationLayout;
        private Label lblTimeZone;
        /// <summary>
        /// Registered with the loader under "TimeZone" and starts with a two-element string array
        /// set in InitializeComponent.
        /// </summary>
        private tztb.TZTextBox tzTimeZone;
        private GroupBox IrigBConfigurationGroup;
        private TableLayoutPanel tableLayoutPanel1;
        private CheckBox chkEnableIrigB;
        private Label lblIrigBPriority;
        private Label lblIrigBTimeOut;
        private UtilityUI.Controls.NumericUpDownExtended nudIrigBTimeOut;
        private GroupBox Dnp3ConfigurationDroup;
        private TableLayoutPanel tableLayoutPanel2;
        private Label lblDnp3Priority;
        private GroupBox SntpConfigurationGroup;
        private TableLayoutPanel tableLayoutPanel3;
        private CheckBox chkEnableSntp;
        private Label lblSntpPriority;
        private Label lblSntpEthernetInterface;
        private ComboBox cboSntpEthernetInterface;
        private Label lblSntpPeriod;
        private Label lblSntpMinError;
        private Label lblSntpMaxRetries;
        private Label lblSntpFirstServer;
        private Label lblSntpSecondServer;
        private UtilityUI.Controls.NumericUpDownExtended nudSntpPeriod;
        private UtilityUI.Controls.NumericUpDownExtended nudSntpMinError;
        private UtilityUI.Controls.NumericUpDownExtended nudSntpMaxRetries;
        /// <summary>
        /// Both server address boxes start with a four-byte array set in InitializeComponent and
        /// are then filled from the loader on construction and on Reload.
        /// </summary>
        private iptb.IPTextBox iptbSntpFirstServer;
        private iptb.IPTextBox iptbSntpSecondServer;
        private UtilityUI.Controls.NumericUpDownExtended nudIrigBPriority;
        private UtilityUI.Controls.NumericUpDownExtended nudDnp3Priority;
        private UtilityUI.Controls.NumericUpDownExtended nudSntpPriority;
        private GroupBox PtpConfigurationGroup;
        private TableLayoutPanel tableLayoutPanel4;
        private UtilityUI.Controls.NumericUpDownExtended nudPtpPriority;
        private CheckBox chkEnablePtp;
        private Label lblPtpPriority;
        private Label lblPtpEthernetInterface;
        private ComboBox cboPtpEthernetInterface;

        #endregion
    }
}

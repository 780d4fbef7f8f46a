/*
 * Lays out a settings panel for application-layer timeouts, class polling values and
 * automatic-request checkboxes, and binds each control to a named device parameter through one
 * FormParameterLoader. OutstationApplicationLayerPage wraps the control for the device editor and
 * forwards Reload, Save, Select and CanSelect to it, and the control forwards them to the loader.
 * The loader is the only shared state, built once in the constructor, so every binding is in place
 * before any Reload or Save. The control also ties two checkboxes together: turning on the
 * disable-unsolicited option clears and greys out the enable-unsolicited option.
 */
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.DeviceEditor;
using CodeBaseUI.DeviceEditor;
using CodeBaseUI.Loader;
using Dnp3.Client.Bindings;
using System;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;
using UtilityUI.Controls;

namespace Dnp3.Client.ModulePages
{
    /// <summary>
    /// Hosts the bound controls and exposes Reload, Save and position selection, each delegating to
    /// the loader built in the constructor.
    /// </summary>
    public class OutstationApplicationLayerControl : UserControl, IHasAssociatedOnlineHelpTopic
    {
        #region Fields

        /// <summary>
        /// Holds every parameter binding made in the constructor; Reload, Save, CanSelectPosition
        /// and SelectPosition all go through it.
        /// </summary>
        private FormParameterLoader _loader;
        /// <summary>
        /// Container that owns the error provider; disposing it in Dispose disposes that provider
        /// too.
        /// </summary>
        private IContainer components;
        private TableLayoutPanel applicationLayerSettingsLayout;
        private Label timeWaitingLabel;
        private GroupBox applicationLayerSettingsGb;
        private GroupBox autoRequestsGroup;
        private TableLayoutPanel autoRequestLayout;
        private CheckBox execIntePollWhenDeviceRestart;
        private CheckBox execIntePollWhenLocalBitGoesToZero;
        private CheckBox execIntePollWhenDeviceTimeOut;
        private CheckBox execIntePollWhenOverflowBitIsTrue;
        private CheckBox execIntePollWhenDeviceBecomesOnline;
        private CheckBox execSyncWhenRequestByDevice;
        private CheckBox execClassPollWhenRequestByDevice;
        private CheckBox enableUnsolicitedMessagesWhenDeviceStarting;
        private CheckBox disableUnsolicitedMessagesWhenOnConnectionWithDevice;
        private TableLayoutPanel mainLayout;
        private GroupBox classessPollingGb;
        private TableLayoutPanel tableLayoutPanel1;
        private Label integrityPollLabel;
        private Label pollClass1Label;
        private Label pollClass2Label;
        private Label pollClass3Label;
        private NumericUpDownExtended integrityPollControl;
        private NumericUpDownExtended pollClass1Control;
        private NumericUpDownExtended pollClass2Control;
        private NumericUpDownExtended pollClass3Control;
        /// <summary>
        /// Handed to the loader at construction, so it must exist before the loader is built, which
        /// InitializeComponent ensures by running first.
        /// </summary>
        private ErrorProvider errorProvider;
        private NumericUpDownExtended timeWaitingControl;
        private NumericUpDownExtended selectCommandTimeoutControl;
        private Label selectCommandTimeoutLabel;
        private CheckBox enableEventDetectionWhenLostCommunication;
        #endregion

        #region Constructor

        public OutstationApplicationLayerControl(IDeviceEditorFrame deviceEditorFrame)
        {
            InitializeComponent();

            // A fresh adapter is registered with the outstation binding type before the loader is
            // given it, so the parameter names below resolve against that binding.
            var deviceAdapter = AP.Deps.DeviceAdapterFactory.Create();
            deviceAdapter.AddDeviceBindType(typeof(OutstationBinding));
            _loader = new FormParameterLoader(deviceAdapter, deviceEditorFrame.Editor, errorProvider, 1, false, false);

            // Numeric parameters are bound with their label as well; checkbox parameters are bound
            // with the checkbox alone.
            _loader.LoadControl("TimeOutToWaitingForCompleteApplicationLayerResponse", timeWaitingControl, timeWaitingLabel);
            _loader.LoadControl("SelectCommandTimeOut", selectCommandTimeoutControl, selectCommandTimeoutLabel);
            _loader.LoadControl("EnableEventDetectionWhenLostCommunication", enableEventDetectionWhenLostCommunication);

            _loader.LoadControl("IntegrityPolling", integrityPollControl, integrityPollLabel);
            _loader.LoadControl("Class1", pollClass1Control, pollClass1Label);
            _loader.LoadControl("Class2", pollClass2Control, pollClass2Label);
            _loader.LoadControl("Class3", pollClass3Control, pollClass3Label);

            _loader.LoadControl("ExecuteIntegrityPollingWhenDeviceRestart", execIntePollWhenDeviceRestart);
            _loader.LoadControl("ExecuteIntegrityPollingWhenLocalIINBitGoesToZero", execIntePollWhenLocalBitGoesToZero);
            _loader.LoadControl("ExecuteIntegrityPollingWhenDeviceTimeout", execIntePollWhenDeviceTimeOut);
            _loader.LoadControl("ExecuteIntegrityPollingOnEventBufferOverflow", execIntePollWhenOverflowBitIsTrue);
            _loader.LoadControl("ExecuteIntegrityPollingWhenDeviceBecomesOnline", execIntePollWhenDeviceBecomesOnline);
            _loader.LoadControl("ExecuteSynchronizationWhenRequestByDevice", execSyncWhenRequestByDevice);
            _loader.LoadControl("ExecuteClassOneTwoOrThreePollingWhenRequestedByDevice", execClassPollWhenRequestByDevice);

            _loader.LoadControl("DisableUnsolicitedMessagesWhenOnConnectionWithDevice", disableUnsolicitedMessagesWhenOnConnectionWithDevice);
            _loader.LoadControl("EnableUnsolicitedMessagesWhenDeviceStarting", enableUnsolicitedMessagesWhenDeviceStarting);

            // Subscribed after all bindings are made, so later changes to the disable option
            // re-run the checkbox interlock.
            disableUnsolicitedMessagesWhenOnConnectionWithDevice.CheckedChanged += this.OnAutoReqDisableUnsolCheckedChanged;
        }

        #endregion

        #region Interface IHasAssociatedOnlineHelpTopic

        public string GetOnlineHelpKeyword()
        {
            // No keyword is offered; help is located only through GetOnlineHelpUrl.
            return null;
        }

        [SuppressMessage("Microsoft.Design", "CA1055:UriReturnValuesShouldNotBeStrings", Justification = "The return type must be string to match interface implementation.")]
        public string GetOnlineHelpUrl()
        {
            // Builds a compiled-help topic path of the form file::/topic, formatted with the
            // invariant culture so the result does not vary by locale.
            return string.Format(CultureInfo.InvariantCulture, "{0}::/Application_Layer.htm", "Veltebex.Hadron.Dnp3.Client.chm");
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// The interlock is applied explicitly after reloading because CheckedChanged fires only
        /// when the value actually changes, so a reload that leaves the disable option unchanged
        /// would otherwise skip it.
        /// </summary>
        public void Reload()
        {
            _loader.Reload();
            this.VerifyEnabledUnsolicitedMessagesWhenDeviceStarting();
        }

        public void Save()
        {
            _loader.Save(false, false);
        }
        /// <summary>
        /// The length argument is accepted but ignored; only the position reaches the loader.
        /// </summary>
        [SuppressMessage("Microsoft.Usage", "CA1801:ReviewUnusedParameters", Justification = "The parameter is being used to represent a method signature.")]
        public bool CanSelectPosition(long position, int length)
        {
            return _loader.CanSelect(position);
        }

        [SuppressMessage("Microsoft.Usage", "CA1801:ReviewUnusedParameters", Justification = "The parameter is being used to represent a method signature.")]
        public void SelectPosition(long position, int length)
        {
            _loader.Select(position);
        }

        #endregion

        #region Events

        /// <summary>
        /// When the disable option is checked, the enable option is forced off and greyed out; when
        /// it is unchecked, the enable option is only re-enabled, and its checked state stays false
        /// rather than being restored. For example, checking disable clears enable, and unchecking
        /// disable leaves enable cleared but clickable.
        /// </summary>
        private void VerifyEnabledUnsolicitedMessagesWhenDeviceStarting()
        {
            if (this.disableUnsolicitedMessagesWhenOnConnectionWithDevice.Checked)
            {
                this.enableUnsolicitedMessagesWhenDeviceStarting.Checked = false;
                this.enableUnsolicitedMessagesWhenDeviceStarting.Enabled = false;
                return;
            }

            this.enableUnsolicitedMessagesWhenDeviceStarting.Enabled = true;
        }

        private void OnAutoReqDisableUnsolCheckedChanged(object sender, EventArgs e)
        {
            this.VerifyEnabledUnsolicitedMessagesWhenDeviceStarting();
        }
        #endregion

        #region Dispose

        /// <summary>
        /// Disposes the component container only on an explicit dispose, not from a finalizer.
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
        /// Creates and nests the controls, with texts, sizes and positions applied from the
        /// resource file; in the auto-request layout, row 7 is left empty between the polling
        /// options and the unsolicited-message options.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(OutstationApplicationLayerControl));
            this.applicationLayerSettingsLayout = new System.Windows.Forms.TableLayoutPanel();
            this.timeWaitingLabel = new System.Windows.Forms.Label();
            this.timeWaitingControl = new UtilityUI.Controls.NumericUpDownExtended();
            this.applicationLayerSettingsGb = new System.Windows.Forms.GroupBox();
            this.autoRequestsGroup = new System.Windows.Forms.GroupBox();
            this.autoRequestLayout = new System.Windows.Forms.TableLayoutPanel();
            this.execIntePollWhenDeviceRestart = new System.Windows.Forms.CheckBox();
            this.execIntePollWhenLocalBitGoesToZero = new System.Windows.Forms.CheckBox();
            this.execIntePollWhenDeviceTimeOut = new System.Windows.Forms.CheckBox();
            this.execIntePollWhenOverflowBitIsTrue = new System.Windows.Forms.CheckBox();
            this.execIntePollWhenDeviceBecomesOnline = new System.Windows.Forms.CheckBox();
            this.execSyncWhenRequestByDevice = new System.Windows.Forms.CheckBox();
            this.execClassPollWhenRequestByDevice = new System.Windows.Forms.CheckBox();
            this.disableUnsolicitedMessagesWhenOnConnectionWithDevice = new System.Windows.Forms.CheckBox();
            this.enableUnsolicitedMessagesWhenDeviceStarting = new System.Windows.Forms.CheckBox();
            this.mainLayout = new System.Windows.Forms.TableLayoutPanel();
            this.classessPollingGb = new System.Windows.Forms.GroupBox();
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this.integrityPollLabel = new System.Windows.Forms.Label();
            this.pollClass1Label = new System.Windows.Forms.Label();
            this.pollClass2Label = new System.Windows.Forms.Label();
            this.pollClass3Label = new System.Windows.Forms.Label();
            this.integrityPollControl = new UtilityUI.Controls.NumericUpDownExtended();
            this.pollClass1Control = new UtilityUI.Controls.NumericUpDownExtended();
            this.pollClass2Control = new UtilityUI.Controls.NumericUpDownExtended();
            this.pollClass3Control = new UtilityUI.Controls.NumericUpDownExtended();
            this.errorProvider = new System.Windows.Forms.ErrorProvider(this.components);
            this.selectCommandTimeoutControl = new UtilityUI.Controls.NumericUpDownExtended();
            this.selectCommandTimeoutLabel = new System.Windows.Forms.Label();
            this.enableEventDetectionWhenLostCommunication = new System.Windows.Forms.CheckBox();
            this.applicationLayerSettingsLayout.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.timeWaitingControl)).BeginInit();
            this.applicationLayerSettingsGb.SuspendLayout();
            this.autoRequestsGroup.SuspendLayout();
            this.autoRequestLayout.SuspendLayout();
            this.mainLayout.SuspendLayout();
            this.classessPollingGb.SuspendLayout();
            this.tableLayoutPanel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.integrityPollControl)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pollClass1Control)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pollClass2Control)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pollClass3Control)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.selectCommandTimeoutControl)).BeginInit();
            this.SuspendLayout();
            // 
            // applicationLayerSettingsLayout
            // 
            resources.ApplyResources(this.applicationLayerSettingsLayout, "applicationLayerSettingsLayout");
            this.applicationLayerSettingsLayout.Controls.Add(this.enableEventDetectionWhenLostCommunication, 0, 2);
            this.applicationLayerSettingsLayout.Controls.Add(this.selectCommandTimeoutControl, 1, 1);
            this.applicationLayerSettingsLayout.Controls.Add(this.timeWaitingLabel, 0, 0);
            this.applicationLayerSettingsLayout.Controls.Add(this.timeWaitingControl, 1, 0);
            this.applicationLayerSettingsLayout.Controls.Add(this.selectCommandTimeoutLabel, 0, 1);
            this.applicationLayerSettingsLayout.Name = "applicationLayerSettingsLayout";
            // 
            // timeWaitingLabel
            // 
            resources.ApplyResources(this.timeWaitingLabel, "timeWaitingLabel");
            this.timeWaitingLabel.Name = "timeWaitingLabel";
            // 
            // timeWaitingControl
            // 
            resources.ApplyResources(this.timeWaitingControl, "timeWaitingControl");
            this.timeWaitingControl.Name = "timeWaitingControl";
            // 
            // applicationLayerSettingsGb
            // 
            resources.ApplyResources(this.applicationLayerSettingsGb, "applicationLayerSettingsGb");
            this.applicationLayerSettingsGb.Controls.Add(this.applicationLayerSettingsLayout);
            this.applicationLayerSettingsGb.Name = "applicationLayerSettingsGb";
            this.applicationLayerSettingsGb.TabStop = false;
            // 
            // autoRequestsGroup
            // 
            resources.ApplyResources(this.autoRequestsGroup, "autoRequestsGroup");
            this.autoRequestsGroup.Controls.Add(this.autoRequestLayout);
            this.autoRequestsGroup.Name = "autoRequestsGroup";
            this.autoRequestsGroup.TabStop = false;
            // 
            // autoRequestLayout
            // 
            resources.ApplyResources(this.autoRequestLayout, "autoRequestLayout");
            this.autoRequestLayout.Controls.Add(this.execIntePollWhenDeviceRestart, 0, 0);
            this.autoRequestLayout.Controls.Add(this.execIntePollWhenLocalBitGoesToZero, 0, 1);
            this.autoRequestLayout.Controls.Add(this.execIntePollWhenDeviceTimeOut, 0, 2);
            this.autoRequestLayout.Controls.Add(this.execIntePollWhenOverflowBitIsTrue, 0, 3);
            this.autoRequestLayout.Controls.Add(this.execIntePollWhenDeviceBecomesOnline, 0, 4);
            this.autoRequestLayout.Controls.Add(this.execSyncWhenRequestByDevice, 0, 5);
            this.autoRequestLayout.Controls.Add(this.execClassPollWhenRequestByDevice, 0, 6);
            this.autoRequestLayout.Controls.Add(this.disableUnsolicitedMessagesWhenOnConnectionWithDevice, 0, 8);
            this.autoRequestLayout.Controls.Add(this.enableUnsolicitedMessagesWhenDeviceStarting, 0, 9);
            this.autoRequestLayout.Name = "autoRequestLayout";
            // 
            // execIntePollWhenDeviceRestart
            // 
            resources.ApplyResources(this.execIntePollWhenDeviceRestart, "execIntePollWhenDeviceRestart");
            this.execIntePollWhenDeviceRestart.Name = "execIntePollWhenDeviceRestart";
            this.execIntePollWhenDeviceRestart.UseVisualStyleBackColor = true;
            // 
            // execIntePollWhenLocalBitGoesToZero
            // 
            resources.ApplyResources(this.execIntePollWhenLocalBitGoesToZero, "execIntePollWhenLocalBitGoesToZero");
            this.execIntePollWhenLocalBitGoesToZero.Name = "execIntePollWhenLocalBitGoesToZero";
            this.execIntePollWhenLocalBitGoesToZero.UseVisualStyleBackColor = true;
            // 
            // execIntePollWhenDeviceTimeOut
            // 
            resources.ApplyResources(this.execIntePollWhenDeviceTimeOut, "execIntePollWhenDeviceTimeOut");
            this.execIntePollWhenDeviceTimeOut.Name = "execIntePollWhenDeviceTimeOut";
            this.execIntePollWhenDeviceTimeOut.UseVisualStyleBackColor = true;
            // 
            // execIntePollWhenOverflowBitIsTrue
            // 
            resources.ApplyResources(this.execIntePollWhenOverflowBitIsTrue, "execIntePollWhenOverflowBitIsTrue");
            this.execIntePollWhenOverflowBitIsTrue.Name = "execIntePollWhenOverflowBitIsTrue";
            this.execIntePollWhenOverflowBitIsTrue.UseVisualStyleBackColor = true;
            // 
            // execIntePollWhenDeviceBecomesOnline
            // 
            resources.ApplyResources(this.execIntePollWhenDeviceBecomesOnline, "execIntePollWhenDeviceBecomesOnline");
            this.execIntePollWhenDeviceBecomesOnline.Name = "execIntePollWhenDeviceBecomesOnline";
            this.execIntePollWhenDeviceBecomesOnline.UseVisualStyleBackColor = true;
            // 
            // execSyncWhenRequestByDevice
            // 
            resources.ApplyResources(this.execSyncWhenRequestByDevice, "execSyncWhenRequestByDevice");
            this.execSyncWhenRequestByDevice.Name = "execSyncWhenRequestByDevice";
            this.execSyncWhenRequestByDevice.UseVisualStyleBackColor = true;
            // 
            // execClassPollWhenRequestByDevice
            // 
            resources.ApplyResources(this.execClassPollWhenRequestByDevice, "execClassPollWhenRequestByDevice");
            this.execClassPollWhenRequestByDevice.Name = "execClassPollWhenRequestByDevice";
            this.execClassPollWhenRequestByDevice.UseVisualStyleBackColor = true;
            // 
            // disableUnsolicitedMessagesWhenOnConnectionWithDevice
            // 
            resources.ApplyResources(this.disableUnsolicitedMessagesWhenOnConnectionWithDevice, "disableUnsolicitedMessagesWhenOnConnectionWithDevice");
            this.disableUnsolicitedMessagesWhenOnConnectionWithDevice.Name = "disableUnsolicitedMessagesWhenOnConnectionWithDevice";
            this.disableUnsolicitedMessagesWhenOnConnectionWithDevice.UseVisualStyleBackColor = true;
            // 
            // enableUnsolicitedMessagesWhenDeviceStarting
            // 
            resources.ApplyResources(this.enableUnsolicitedMessagesWhenDeviceStarting, "enableUnsolicitedMessagesWhenDeviceStarting");
            this.enableUnsolicitedMessagesWhenDeviceStarting.Name = "enableUnsolicitedMessagesWhenDeviceStarting";
            this.enableUnsolicitedMessagesWhenDeviceStarting.UseVisualStyleBackColor = true;
            // 
            // mainLayout
            // 
            resources.ApplyResources(this.mainLayout, "mainLayout");
            this.mainLayout.Controls.Add(this.applicationLayerSettingsGb, 0, 0);
            this.mainLayout.Controls.Add(this.autoRequestsGroup, 0, 2);
            this.mainLayout.Controls.Add(this.classessPollingGb, 0, 1);
            this.mainLayout.Name = "mainLayout";
            // 
            // classessPollingGb
            // 
            resources.ApplyResources(this.classessPollingGb, "classessPollingGb");
            this.classessPollingGb.Controls.Add(this.tableLayoutPanel1);
            this.classessPollingGb.Name = "classessPollingGb";
            this.classessPollingGb.TabStop = false;
            // 
            // tableLayoutPanel1
            // 
            resources.ApplyResources(this.tableLayoutPanel1, "tableLayoutPanel1");
            this.tableLayoutPanel1.Controls.Add(this.integrityPollLabel, 0, 0);
            this.tableLayoutPanel1.Controls.Add(this.pollClass1Label, 0, 1);
            this.tableLayoutPanel1.Controls.Add(this.pollClass2Label, 0, 2);
            this.tableLayoutPanel1.Controls.Add(this.pollClass3Label, 0, 3);
            this.tableLayoutPanel1.Controls.Add(this.integrityPollControl, 1, 0);
            this.tableLayoutPanel1.Controls.Add(this.pollClass1Control, 1, 1);
            this.tableLayoutPanel1.Controls.Add(this.pollClass2Control, 1, 2);
            this.tableLayoutPanel1.Controls.Add(this.pollClass3Control, 1, 3);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            // 
            // integrityPollLabel
            // 
            resources.ApplyResources(this.integrityPollLabel, "integrityPollLabel");
            this.integrityPollLabel.Name = "integrityPollLabel";
            // 
            // pollClass1Label
            // 
            resources.ApplyResources(this.pollClass1Label, "pollClass1Label");
            this.pollClass1Label.Name = "pollClass1Label";
            // 
            // pollClass2Label
            // 
            resources.ApplyResources(this.pollClass2Label, "pollClass2Label");
            this.pollClass2Label.Name = "pollClass2Label";
            // 
            // pollClass3Label
            // 
            resources.ApplyResources(this.pollClass3Label, "pollClass3Label");
            this.pollClass3Label.Name = "pollClass3Label";
            // 
            // integrityPollControl
            // 
            resources.ApplyResources(this.integrityPollControl, "integrityPollControl");
            this.integrityPollControl.Name = "integrityPollControl";
            // 
            // pollClass1Control
            // 
            resources.ApplyResources(this.pollClass1Control, "pollClass1Control");
            this.pollClass1Control.Name = "pollClass1Control";
            // 
            // pollClass2Control
            // 
            resources.ApplyResources(this.pollClass2Control, "pollClass2Control");
            this.pollClass2Control.Name = "pollClass2Control";
            // 
            // pollClass3Control
            // 
            resources.ApplyResources(this.pollClass3Control, "pollClass3Control");
            this.pollClass3Control.Name = "pollClass3Control";
            // 
            // errorProvider
            // 
            this.errorProvider.ContainerControl = this;
            // 
            // selectCommandTimeoutControl
            // 
            resources.ApplyResources(this.selectCommandTimeoutControl, "selectCommandTimeoutControl");
            this.selectCommandTimeoutControl.Name = "selectCommandTimeoutControl";
            // 
            // selectCommandTimeoutLabel
            // 
            resources.ApplyResources(this.selectCommandTimeoutLabel, "selectCommandTimeoutLabel");
            this.selectCommandTimeoutLabel.Name = "selectCommandTimeoutLabel";
            // 
            // enableEventDetectionWhenLostCommunication
            // 
            resources.ApplyResources(this.enableEventDetectionWhenLostCommunication, "enableEventDetectionWhenLostCommunication");
            this.enableEventDetectionWhenLostCommunication.Name = "enableEventDetectionWhenLostCommunication";
            this.enableEventDetectionWhenLostCommunication.UseVisualStyleBackColor = true;
            // 
            // $this
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.mainLayout);
            this.Name = "OutstationApplicationLayerControl";
            this.applicationLayerSettingsLayout.ResumeLayout(false);
            this.applicationLayerSettingsLayout.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.timeWaitingControl)).EndInit();
            this.applicationLayerSettingsGb.ResumeLayout(false);
            this.applicationLayerSettingsGb.PerformLayout();
            this.autoRequestsGroup.ResumeLayout(false);
            this.autoRequestsGroup.PerformLayout();
            this.autoRequestLayout.ResumeLayout(false);
            this.autoRequestLayout.PerformLayout();
            this.mainLayout.ResumeLayout(false);
            this.mainLayout.PerformLayout();
            this.classessPollingGb.ResumeLayout(false);
            this.classessPollingGb.PerformLayout();
            this.tableLayoutPanel1.ResumeLayout(false);
            this.tableLayoutPanel1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.integrityPollControl)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pollClass1Control)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pollClass2Control)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pollClass3Control)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.selectCommandTimeoutControl)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion
    }

    /// <summary>
    /// Editor page that owns one control instance and forwards editing and selection calls to it.
    /// </summary>
    [TypeGuid("{2b0230f6-9574-42e9-8285-1ee3d7ecd536}")]
    public class OutstationApplicationLayerPage : ICodeBaseEditorPage
    {
        #region Construtor

        public OutstationApplicationLayerPage(IDeviceEditorFrame deviceEditorFrame)
        {
            // The control, and with it the loader and all bindings, is built as soon as the page
            // is constructed.
            _control = new OutstationApplicationLayerControl(deviceEditorFrame);
        }

        #endregion

        #region IEditorPage2 Members

        public Control Control
        {
            get
            {
                return _control;
            }
        }

        /// <summary>
        /// No icon is supplied for this page.
        /// </summary>
        public Icon Icon
        {
            get { return null; }
        }

        public string PageName
        {
            get
            {
                return Strings.OutstationApplicationLayer_PageName;
            }
        }

        public string PageIdentifier
        {
            get
            {
                // Fixed identifier string, kept separate from the localized page name, and
                // returned exactly as written.
                return "OutstationApplicaitonLayer";
            }
        }

        #endregion

        #region IEditorPage Members

        public void Reload()
        {
            _control.Reload();
        }

        public void Save()
        {
            _control.Save();
        }

        #endregion

        #region IEditorPageAppearance Members

        /// <summary>
        /// No standard commands are supported, so ExecuteStandardCommand below does nothing.
        /// </summary>
        public bool CanExecuteStandardCommand(Guid commandGuid)
        {
            return false;
        }

        public void ExecuteStandardCommand(Guid commandGuid)
        {
        }

        #endregion

        #region ICodeBaseEditorPage Members

        /// <summary>
        /// Marking is not supported; Mark and UnmarkAll leave the page unchanged.
        /// </summary>
        public void Mark(long nPosition, int nLength, object tag)
        {
        }

        public void Select(long nPosition, int nLength)
        {
            _control.SelectPosition(nPosition, nLength);
        }

        public void UnmarkAll(object tag)
        {
        }

        /// <summary>
        /// Always reports no selection: position -1, offset 0, length 0.
        /// </summary>
        public void GetSelection(out long lPosition, out short sOffset, out int nLength)
        {
            lPosition = -1;
            sOffset = 0;
            nLength = 0;
        }

        public bool CanSelect(long position, int length)
        {
            return _control.CanSelectPosition(position, length);
        }

        /// <summary>
        /// Standard dispose pattern; the finalizer is suppressed because the page holds no
        /// unmanaged state of its own.
        /// </summary>
        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            // Clearing the field after disposing makes a second Dispose call a no-op.
            if (disposing && _control != null)
            {
                _control.Dispose();
                _control = null;
            }
        }

        #endregion

        #region Fields

        private OutstationApplicationLayerControl _control;

        #endregion
    }
}

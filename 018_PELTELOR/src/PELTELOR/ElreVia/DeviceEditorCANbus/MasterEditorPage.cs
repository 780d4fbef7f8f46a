/*
 * Edits the CAN manager settings held in one connector's host parameter set: NMT startup options
 * and error behaviour, SYNC producer and consumer, heartbeat with optional redundancy values, the
 * manager node ID, and the TIME producer. Reload copies parameter values into the controls while
 * _bReloadActive is set, so the change handlers it triggers do not write back. Afterwards each
 * handler writes its control's value through SetParameter or SetParameterWithAccessCheck, and
 * these end by running a CheckCANbusSettings pass. SetAccessRight is the single place that turns
 * parameter write rights or a boolean control Tag into disabled controls. A ParameterChanged event
 * from the hosting frame only raises a flag, and the reload runs the next time IsHidden is set to
 * false. Save with commit, after a SYNC edit, copies the SYNC COB-ID and period into every
 * sub-object of the manager device.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Text;
using System.Windows.Forms;

using PELTELOR.ElreVia;
using PELTELOR.ElreVia.CANopenCommon;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.DeviceEditor;
using PELTELOR.ElreVia.DeviceEditorCANbus.Controls;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.DeviceObject.Online;
using PELTELOR.ElreVia.Redundancy;


namespace PELTELOR.ElreVia.DeviceEditorCANbus
{
    /// <summary>
    /// The host must assign ConnectorEditorFrame, ConnectorId and Editor before calling Reload.
    /// Reload looks the connector up through the frame by ConnectorId and reads the stack features
    /// from Editor.
    /// </summary>
    [AssociatedOnlineHelpTopic("core_canbus_configuration_editor.chm::/_can_edt_canopen_manager_general.htm")]
    [AssociatedOnlineHelpTopic("core_canbus_configuration_editor.chm::/canopen_manager_dialog.htm")]
    public class MasterEditorPage : UserControl, IEditorPage, IEditorPageAppearance3, IEditorPageAppearance2, IEditorPageAppearance, IVisibleEditor
    {
        /// <summary>
        /// Container that owns toolTip1, so Dispose releases the tooltip together with the page.
        /// </summary>
        private IContainer components;

        /// <summary>
        /// Assigning this property attaches the page to the frame's ParameterChanged event and to
        /// the global object manager events, and assigning null detaches it again.
        /// </summary>
        private IConnectorEditorFrame _ParentFrame = null; // hosting editor frame

        private CheckBox _ckbSyncEnable;
        private Label label1;
        private NumericUpDown _numSyncPeriod;
        private ExpandableGroupBox _grpSync;
        private NumericUpDown _numSyncCobID;
        private Label label10;
        private HighQualitySmoothPictureBox pictureBox1;
        private ExpandableGroupBox _grpHeartbeat;
        private CheckBox _ckbHeartbeatEnable;
        private NumericUpDown _numCANNodeId;
        private Label label4;
        private Button _btCheckAndFix;
        private NumericUpDown _numWindowLength;
        private Label label8;
        private CheckBox _ckbSyncConsumer;
        private ExpandableGroupBox _grpNMT;
        private CheckBox _chkStartAll;
        private CheckBox _chkStartSlaves;
        private ToolTip toolTip1;
        private CheckBox _chkAutoStart;
        private CheckBox _chkPolling;
        private ExpandableGroupBox _grpTIME;
        private NumericUpDown _numTIMECOBID;
        private Label label5;
        private CheckBox _ckbTIMEProducing;
        private Label label6;
        private NumericUpDown _numTIMEProducerTime;
        private Label label7;
        /// <summary>
        /// Set by _ehParameterChanged when the frame reports a parameter edit; the IsHidden setter
        /// uses it to reload once when the page is shown again.
        /// </summary>
        private bool _bReload;
        /// <summary>
        /// True only while Reload fills the controls. Handlers and SetProjectChange test it so that
        /// values assigned during loading, including values clamped by new Minimum or Maximum
        /// limits, are not written back into the parameters.
        /// </summary>
        private bool _bReloadActive;
        /// <summary>
        /// Raised by the SYNC handlers. Save pushes SYNC values to the remote devices only when
        /// this is set, and clears it when it does.
        /// </summary>
        private bool _bSyncChanged;
        /// <summary>
        /// Ensures UpdateExpandableGroupboxes runs after the first Reload only, so that later
        /// reloads keep whatever collapse state the user chose.
        /// </summary>
        private bool _bFirstReloadDone;
        /// <summary>
        /// Only stores what the host passes to IsOnline; no other member of this page reads it.
        /// </summary>
        private bool _bOnline;
        private Label label9;
        private Label label11;
        private ComboBox _cmbNMTErrorBehaviour;
        private TableLayoutPanel tableLayoutPanel1;
        private Label label3;
        private NumericUpDown _numHeartbeatNodeId;
        private NumericUpDown _numHeartbeatTime;
        private Label label2;

        /// <summary>
        /// Starts as true, so a ParameterChanged event that arrives before the page is first shown
        /// still only sets _bReload.
        /// </summary>
        private bool _bIsHidden = true;
        private Panel panel1;
        private Label label12;
        private NumericUpDown _numRedundancyNodeID;
        private NumericUpDown _numRedundancyWaitTime;
        private Label label13;
        private Panel _pnlRedundancy;

        public MasterEditorPage()
        {
            // Must run before any other member, because every control field is created inside
            // InitializeComponent.
            InitializeComponent();
        }

        /// <summary>
        /// Besides the base cleanup, disposes the component container, which holds the tooltip.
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
        /// Builds the control tree and applies the localized layout, texts and tooltips from the
        /// resource file. The NMT group sits directly on the page, and a table holds the heartbeat
        /// group in row 0 and a panel with the SYNC and TIME groups in row 1. The redundancy node
        /// ID and wait time live on _pnlRedundancy inside the heartbeat group, so their visibility
        /// can be switched separately. Both COB-ID boxes display hexadecimal and are capped at
        /// 2047. Reload replaces several of the numeric limits set here.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MasterEditorPage));
            this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
            this._chkPolling = new System.Windows.Forms.CheckBox();
            this._chkAutoStart = new System.Windows.Forms.CheckBox();
            this._chkStartAll = new System.Windows.Forms.CheckBox();
            this._chkStartSlaves = new System.Windows.Forms.CheckBox();
            this._numRedundancyWaitTime = new System.Windows.Forms.NumericUpDown();
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this._grpHeartbeat = new PELTELOR.ElreVia.Controls.Controls.ExpandableGroupBox();
            this._pnlRedundancy = new System.Windows.Forms.Panel();
            this.label13 = new System.Windows.Forms.Label();
            this._numRedundancyNodeID = new System.Windows.Forms.NumericUpDown();
            this.label12 = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this._numHeartbeatNodeId = new System.Windows.Forms.NumericUpDown();
            this._numHeartbeatTime = new System.Windows.Forms.NumericUpDown();
            this.label2 = new System.Windows.Forms.Label();
            this._ckbHeartbeatEnable = new System.Windows.Forms.CheckBox();
            this.panel1 = new System.Windows.Forms.Panel();
            this._grpSync = new PELTELOR.ElreVia.Controls.Controls.ExpandableGroupBox();
            this.label7 = new System.Windows.Forms.Label();
            this._ckbSyncConsumer = new System.Windows.Forms.CheckBox();
            this.label8 = new System.Windows.Forms.Label();
            this._numWindowLength = new System.Windows.Forms.NumericUpDown();
            this._numSyncCobID = new System.Windows.Forms.NumericUpDown();
            this.label1 = new System.Windows.Forms.Label();
            this.label10 = new System.Windows.Forms.Label();
            this._numSyncPeriod = new System.Windows.Forms.NumericUpDown();
            this._ckbSyncEnable = new System.Windows.Forms.CheckBox();
            this._grpTIME = new PELTELOR.ElreVia.Controls.Controls.ExpandableGroupBox();
            this.label9 = new System.Windows.Forms.Label();
            this.label6 = new System.Windows.Forms.Label();
            this._numTIMECOBID = new System.Windows.Forms.NumericUpDown();
            this._numTIMEProducerTime = new System.Windows.Forms.NumericUpDown();
            this.label5 = new System.Windows.Forms.Label();
            this._ckbTIMEProducing = new System.Windows.Forms.CheckBox();
            this._grpNMT = new PELTELOR.ElreVia.Controls.Controls.ExpandableGroupBox();
            this._cmbNMTErrorBehaviour = new System.Windows.Forms.ComboBox();
            this.label11 = new System.Windows.Forms.Label();
            this._btCheckAndFix = new System.Windows.Forms.Button();
            this._numCANNodeId = new System.Windows.Forms.NumericUpDown();
            this.label4 = new System.Windows.Forms.Label();
            this.pictureBox1 = new PELTELOR.ElreVia.DeviceEditorCANbus.Controls.HighQualitySmoothPictureBox();
            ((System.ComponentModel.ISupportInitialize)(this._numRedundancyWaitTime)).BeginInit();
            this.tableLayoutPanel1.SuspendLayout();
            this._grpHeartbeat.SuspendLayout();
            this._pnlRedundancy.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this._numRedundancyNodeID)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._numHeartbeatNodeId)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._numHeartbeatTime)).BeginInit();
            this.panel1.SuspendLayout();
            this._grpSync.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this._numWindowLength)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._numSyncCobID)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._numSyncPeriod)).BeginInit();
            this._grpTIME.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this._numTIMECOBID)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._numTIMEProducerTime)).BeginInit();
            this._grpNMT.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this._numCANNodeId)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
            this.SuspendLayout();
            // 
            // toolTip1
            // 
            this.toolTip1.AutomaticDelay = 1000;
            this.toolTip1.AutoPopDelay = 32766;
            this.toolTip1.InitialDelay = 1000;
            this.toolTip1.ReshowDelay = 200;
            // 
            // _chkPolling
            // 
            resources.ApplyResources(this._chkPolling, "_chkPolling");
            this._chkPolling.Name = "_chkPolling";
            this.toolTip1.SetToolTip(this._chkPolling, resources.GetString("_chkPolling.ToolTip"));
            this._chkPolling.UseVisualStyleBackColor = true;
            this._chkPolling.CheckedChanged += new System.EventHandler(this._chkPolling_CheckedChanged);
            // 
            // _chkAutoStart
            // 
            resources.ApplyResources(this._chkAutoStart, "_chkAutoStart");
            this._chkAutoStart.Name = "_chkAutoStart";
            this.toolTip1.SetToolTip(this._chkAutoStart, resources.GetString("_chkAutoStart.ToolTip"));
            this._chkAutoStart.UseVisualStyleBackColor = true;
            this._chkAutoStart.CheckedChanged += new System.EventHandler(this._chkAutoStart_CheckedChanged);
            // 
            // _chkStartAll
            // 
            resources.ApplyResources(this._chkStartAll, "_chkStartAll");
            this._chkStartAll.Name = "_chkStartAll";
            this.toolTip1.SetToolTip(this._chkStartAll, resources.GetString("_chkStartAll.ToolTip"));
            this._chkStartAll.UseVisualStyleBackColor = true;
            this._chkStartAll.CheckedChanged += new System.EventHandler(this._chkStartAll_CheckedChanged);
            // 
            // _chkStartSlaves
            // 
            resources.ApplyResources(this._chkStartSlaves, "_chkStartSlaves");
            this._chkStartSlaves.Name = "_chkStartSlaves";
            this.toolTip1.SetToolTip(this._chkStartSlaves, resources.GetString("_chkStartSlaves.ToolTip"));
            this._chkStartSlaves.UseVisualStyleBackColor = true;
            this._chkStartSlaves.CheckedChanged += new System.EventHandler(this._chkStartSlaves_CheckedChanged);
            // 
            // _numRedundancyWaitTime
            // 
            resources.ApplyResources(this._numRedundancyWaitTime, "_numRedundancyWaitTime");
            this._numRedundancyWaitTime.Maximum = new decimal(new int[] {
            -1,
            0,
            0,
            0});
            this._numRedundancyWaitTime.Name = "_numRedundancyWaitTime";
            this.toolTip1.SetToolTip(this._numRedundancyWaitTime, resources.GetString("_numRedundancyWaitTime.ToolTip"));
            this._numRedundancyWaitTime.Value = new decimal(new int[] {
            5000,
            0,
            0,
            0});
            this._numRedundancyWaitTime.ValueChanged += new System.EventHandler(this._numRedundancyWaitTime_ValueChanged);
            // 
            // tableLayoutPanel1
            // 
            resources.ApplyResources(this.tableLayoutPanel1, "tableLayoutPanel1");
            this.tableLayoutPanel1.Controls.Add(this._grpHeartbeat, 0, 0);
            this.tableLayoutPanel1.Controls.Add(this.panel1, 0, 1);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            // 
            // _grpHeartbeat
            // 
            this._grpHeartbeat.BackColor = System.Drawing.Color.Transparent;
            this._grpHeartbeat.Collapsible = true;
            this._grpHeartbeat.Controls.Add(this._pnlRedundancy);
            this._grpHeartbeat.Controls.Add(this.label3);
            this._grpHeartbeat.Controls.Add(this._numHeartbeatNodeId);
            this._grpHeartbeat.Controls.Add(this._numHeartbeatTime);
            this._grpHeartbeat.Controls.Add(this.label2);
            this._grpHeartbeat.Controls.Add(this._ckbHeartbeatEnable);
            resources.ApplyResources(this._grpHeartbeat, "_grpHeartbeat");
            this._grpHeartbeat.ExpandedHeight = 110;
            this._grpHeartbeat.HeaderFont = new System.Drawing.Font("Tahoma", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this._grpHeartbeat.HeaderTooltip = null;
            this._grpHeartbeat.Name = "_grpHeartbeat";
            this._grpHeartbeat.TabStop = true;
            // 
            // _pnlRedundancy
            // 
            this._pnlRedundancy.Controls.Add(this.label13);
            this._pnlRedundancy.Controls.Add(this._numRedundancyNodeID);
            this._pnlRedundancy.Controls.Add(this._numRedundancyWaitTime);
            this._pnlRedundancy.Controls.Add(this.label12);
            resources.ApplyResources(this._pnlRedundancy, "_pnlRedundancy");
            this._pnlRedundancy.Name = "_pnlRedundancy";
            // 
            // label13
            // 
            resources.ApplyResources(this.label13, "label13");
            this.label13.Name = "label13";
            // 
            // _numRedundancyNodeID
            // 
            resources.ApplyResources(this._numRedundancyNodeID, "_numRedundancyNodeID");
            this._numRedundancyNodeID.Maximum = new decimal(new int[] {
            127,
            0,
            0,
            0});
            this._numRedundancyNodeID.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this._numRedundancyNodeID.Name = "_numRedundancyNodeID";
            this._numRedundancyNodeID.Value = new decimal(new int[] {
            126,
            0,
            0,
            0});
            this._numRedundancyNodeID.ValueChanged += new System.EventHandler(this._numRedundancyNodeID_ValueChanged);
            // 
            // label12
            // 
            resources.ApplyResources(this.label12, "label12");
            this.label12.Name = "label12";
            // 
            // label3
            // 
            resources.ApplyResources(this.label3, "label3");
            this.label3.Name = "label3";
            // 
            // _numHeartbeatNodeId
            // 
            resources.ApplyResources(this._numHeartbeatNodeId, "_numHeartbeatNodeId");
            this._numHeartbeatNodeId.Maximum = new decimal(new int[] {
            127,
            0,
            0,
            0});
            this._numHeartbeatNodeId.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this._numHeartbeatNodeId.Name = "_numHeartbeatNodeId";
            this._numHeartbeatNodeId.Value = new decimal(new int[] {
            127,
            0,
            0,
            0});
            this._numHeartbeatNodeId.ValueChanged += new System.EventHandler(this._numNodeId_ValueChanged);
            // 
            // _numHeartbeatTime
            // 
            resources.ApplyResources(this._numHeartbeatTime, "_numHeartbeatTime");
            this._numHeartbeatTime.Name = "_numHeartbeatTime";
            this._numHeartbeatTime.ValueChanged += new System.EventHandler(this._numHeartbeatTime_ValueChanged);
            // 
            // label2
            // 
            resources.ApplyResources(this.label2, "label2");
            this.label2.Name = "label2";
            // 
            // _ckbHeartbeatEnable
            // 
            resources.ApplyResources(this._ckbHeartbeatEnable, "_ckbHeartbeatEnable");
            this._ckbHeartbeatEnable.Name = "_ckbHeartbeatEnable";
            this._ckbHeartbeatEnable.UseVisualStyleBackColor = true;
            this._ckbHeartbeatEnable.CheckedChanged += new System.EventHandler(this._ckbHeartbeatEnable_CheckedChanged);
            // 
            // panel1
            // 
            resources.ApplyResources(this.panel1, "panel1");
            this.panel1.Controls.Add(this._grpSync);
            this.panel1.Controls.Add(this._grpTIME);
            this.panel1.Name = "panel1";
            // 
            // _grpSync
            // 
            this._grpSync.BackColor = System.Drawing.Color.Transparent;
            this._grpSync.Collapsible = true;
            this._grpSync.Controls.Add(this.label7);
            this._grpSync.Controls.Add(this._ckbSyncConsumer);
            this._grpSync.Controls.Add(this.label8);
            this._grpSync.Controls.Add(this._numWindowLength);
            this._grpSync.Controls.Add(this._numSyncCobID);
            this._grpSync.Controls.Add(this.label1);
            this._grpSync.Controls.Add(this.label10);
            this._grpSync.Controls.Add(this._numSyncPeriod);
            this._grpSync.Controls.Add(this._ckbSyncEnable);
            this._grpSync.ExpandedHeight = 175;
            resources.ApplyResources(this._grpSync, "_grpSync");
            this._grpSync.HeaderFont = new System.Drawing.Font("Tahoma", 9.75F);
            this._grpSync.HeaderTooltip = null;
            this._grpSync.Name = "_grpSync";
            this._grpSync.TabStop = true;
            // 
            // label7
            // 
            resources.ApplyResources(this.label7, "label7");
            this.label7.Name = "label7";
            // 
            // _ckbSyncConsumer
            // 
            resources.ApplyResources(this._ckbSyncConsumer, "_ckbSyncConsumer");
            this._ckbSyncConsumer.Name = "_ckbSyncConsumer";
            this._ckbSyncConsumer.UseVisualStyleBackColor = true;
            this._ckbSyncConsumer.CheckedChanged += new System.EventHandler(this._ckbSyncConsumer_CheckedChanged);
            // 
            // label8
            // 
            resources.ApplyResources(this.label8, "label8");
            this.label8.Name = "label8";
            // 
            // _numWindowLength
            // 
            resources.ApplyResources(this._numWindowLength, "_numWindowLength");
            this._numWindowLength.Name = "_numWindowLength";
            this._numWindowLength.ValueChanged += new System.EventHandler(this._numWindowLength_ValueChanged);
            // 
            // _numSyncCobID
            // 
            this._numSyncCobID.Hexadecimal = true;
            resources.ApplyResources(this._numSyncCobID, "_numSyncCobID");
            this._numSyncCobID.Maximum = new decimal(new int[] {
            2047,
            0,
            0,
            0});
            this._numSyncCobID.Name = "_numSyncCobID";
            this._numSyncCobID.ValueChanged += new System.EventHandler(this._numSyncCobID_ValueChanged);
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // label10
            // 
            resources.ApplyResources(this.label10, "label10");
            this.label10.Name = "label10";
            // 
            // _numSyncPeriod
            // 
            resources.ApplyResources(this._numSyncPeriod, "_numSyncPeriod");
            this._numSyncPeriod.Name = "_numSyncPeriod";
            this._numSyncPeriod.ValueChanged += new System.EventHandler(this._numSyncPeriod_ValueChanged);
            // 
            // _ckbSyncEnable
            // 
            resources.ApplyResources(this._ckbSyncEnable, "_ckbSyncEnable");
            this._ckbSyncEnable.Name = "_ckbSyncEnable";
            this._ckbSyncEnable.UseVisualStyleBackColor = true;
            this._ckbSyncEnable.CheckedChanged += new System.EventHandler(this._ckbSyncEnable_CheckedChanged);
            // 
            // _grpTIME
            // 
            this._grpTIME.BackColor = System.Drawing.Color.Transparent;
            this._grpTIME.Collapsible = true;
            this._grpTIME.Controls.Add(this.label9);
            this._grpTIME.Controls.Add(this.label6);
            this._grpTIME.Controls.Add(this._numTIMECOBID);
            this._grpTIME.Controls.Add(this._numTIMEProducerTime);
            this._grpTIME.Controls.Add(this.label5);
            this._grpTIME.Controls.Add(this._ckbTIMEProducing);
            this._grpTIME.ExpandedHeight = 116;
            resources.ApplyResources(this._grpTIME, "_grpTIME");
            this._grpTIME.HeaderFont = new System.Drawing.Font("Tahoma", 9.75F);
            this._grpTIME.HeaderTooltip = null;
            this._grpTIME.Name = "_grpTIME";
            this._grpTIME.TabStop = true;
            // 
            // label9
            // 
            resources.ApplyResources(this.label9, "label9");
            this.label9.Name = "label9";
            // 
            // label6
            // 
            resources.ApplyResources(this.label6, "label6");
            this.label6.Name = "label6";
            // 
            // _numTIMECOBID
            // 
            resources.ApplyResources(this._numTIMECOBID, "_numTIMECOBID");
            this._numTIMECOBID.Hexadecimal = true;
            this._numTIMECOBID.Maximum = new decimal(new int[] {
            2047,
            0,
            0,
            0});
            this._numTIMECOBID.Name = "_numTIMECOBID";
            this._numTIMECOBID.Value = new decimal(new int[] {
            256,
            0,
            0,
            0});
            this._numTIMECOBID.ValueChanged += new System.EventHandler(this._numTIMECOBID_ValueChanged);
            // 
            // _numTIMEProducerTime
            // 
            resources.ApplyResources(this._numTIMEProducerTime, "_numTIMEProducerTime");
            this._numTIMEProducerTime.Increment = new decimal(new int[] {
            10,
            0,
            0,
            0});
            this._numTIMEProducerTime.Maximum = new decimal(new int[] {
            65535,
            0,
            0,
            0});
            this._numTIMEProducerTime.Name = "_numTIMEProducerTime";
            this._numTIMEProducerTime.Value = new decimal(new int[] {
            1000,
            0,
            0,
            0});
            this._numTIMEProducerTime.ValueChanged += new System.EventHandler(this._numTIMEProducerTime_ValueChanged);
            // 
            // label5
            // 
            resources.ApplyResources(this.label5, "label5");
            this.label5.Name = "label5";
            // 
            // _ckbTIMEProducing
            // 
            resources.ApplyResources(this._ckbTIMEProducing, "_ckbTIMEProducing");
            this._ckbTIMEProducing.Name = "_ckbTIMEProducing";
            this._ckbTIMEProducing.UseVisualStyleBackColor = true;
            this._ckbTIMEProducing.CheckedChanged += new System.EventHandler(this._ckbTIMEProducing_CheckedChanged);
            // 
            // _grpNMT
            // 
            this._grpNMT.BackColor = System.Drawing.Color.Transparent;
            this._grpNMT.Controls.Add(this._cmbNMTErrorBehaviour);
            this._grpNMT.Controls.Add(this.label11);
            this._grpNMT.Controls.Add(this._chkPolling);
            this._grpNMT.Controls.Add(this._chkAutoStart);
            this._grpNMT.Controls.Add(this._btCheckAndFix);
            this._grpNMT.Controls.Add(this._chkStartAll);
            this._grpNMT.Controls.Add(this._numCANNodeId);
            this._grpNMT.Controls.Add(this._chkStartSlaves);
            this._grpNMT.Controls.Add(this.label4);
            this._grpNMT.Controls.Add(this.pictureBox1);
            this._grpNMT.ExpandedHeight = 139;
            resources.ApplyResources(this._grpNMT, "_grpNMT");
            this._grpNMT.HeaderFont = new System.Drawing.Font("Tahoma", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this._grpNMT.HeaderTooltip = null;
            this._grpNMT.Name = "_grpNMT";
            // 
            // _cmbNMTErrorBehaviour
            // 
            this._cmbNMTErrorBehaviour.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this._cmbNMTErrorBehaviour.FormattingEnabled = true;
            resources.ApplyResources(this._cmbNMTErrorBehaviour, "_cmbNMTErrorBehaviour");
            this._cmbNMTErrorBehaviour.Name = "_cmbNMTErrorBehaviour";
            this._cmbNMTErrorBehaviour.SelectedIndexChanged += new System.EventHandler(this._cmbNMTErrorBehaviour_SelectedIndexChanged);
            // 
            // label11
            // 
            resources.ApplyResources(this.label11, "label11");
            this.label11.Name = "label11";
            // 
            // _btCheckAndFix
            // 
            resources.ApplyResources(this._btCheckAndFix, "_btCheckAndFix");
            this._btCheckAndFix.Name = "_btCheckAndFix";
            this._btCheckAndFix.UseVisualStyleBackColor = true;
            this._btCheckAndFix.Click += new System.EventHandler(this._btCheckAndFix_Click);
            // 
            // _numCANNodeId
            // 
            resources.ApplyResources(this._numCANNodeId, "_numCANNodeId");
            this._numCANNodeId.Maximum = new decimal(new int[] {
            127,
            0,
            0,
            0});
            this._numCANNodeId.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this._numCANNodeId.Name = "_numCANNodeId";
            this._numCANNodeId.Value = new decimal(new int[] {
            127,
            0,
            0,
            0});
            this._numCANNodeId.ValueChanged += new System.EventHandler(this._numCANNodeId_ValueChanged);
            // 
            // label4
            // 
            resources.ApplyResources(this.label4, "label4");
            this.label4.Name = "label4";
            // 
            // pictureBox1
            // 
            this.pictureBox1.Image = global::PELTELOR.ElreVia.DeviceEditorCANbus.Strings.logo;
            resources.ApplyResources(this.pictureBox1, "pictureBox1");
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.TabStop = false;
            // 
            // $this
            // 
            resources.ApplyResources(this, "$this");
            this.Controls.Add(this.tableLayoutPanel1);
            this.Controls.Add(this._grpNMT);
            this.Name = "MasterEditorPage";
            ((System.ComponentModel.ISupportInitialize)(this._numRedundancyWaitTime)).EndInit();
            this.tableLayoutPanel1.ResumeLayout(false);
            this.tableLayoutPanel1.PerformLayout();
            this._grpHeartbeat.ResumeLayout(false);
            this._grpHeartbeat.PerformLayout();
            this._pnlRedundancy.ResumeLayout(false);
            this._pnlRedundancy.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this._numRedundancyNodeID)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._numHeartbeatNodeId)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._numHeartbeatTime)).EndInit();
            this.panel1.ResumeLayout(false);
            this._grpSync.ResumeLayout(false);
            this._grpSync.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this._numWindowLength)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._numSyncCobID)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._numSyncPeriod)).EndInit();
            this._grpTIME.ResumeLayout(false);
            this._grpTIME.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this._numTIMECOBID)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._numTIMEProducerTime)).EndInit();
            this._grpNMT.ResumeLayout(false);
            this._grpNMT.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this._numCANNodeId)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #region IEditorPage Members

        /// <summary>
        /// The page is its own control, so the frame hosts this instance directly.
        /// </summary>
        public System.Windows.Forms.Control Control
        {
            get { return this; }
        }

        /// <summary>
        /// Returns null, so the page offers no icon.
        /// </summary>
        public System.Drawing.Icon Icon
        {
            get { return null; }
        }

        /// <summary>
        /// Page title, taken from the localized string resources.
        /// </summary>
        public string PageName
        {
            get { return Strings.CANManagerEditorPageName; }
        }

        #endregion

        /// <summary>
        /// Exposes the hosting frame, which every connector lookup on this page goes through.
        /// </summary>
        public IConnectorEditorFrame ConnectorEditorFrame
        {
            get { return _ParentFrame; }
            set
            {
                // Handlers are removed from the previous frame only when the new value differs
                // from it, so OnHandleDestroyed, which assigns null, removes all three
                // subscriptions.
                if ((_ParentFrame == null) || (!_ParentFrame.Equals(value)))
                {
                    if (_ParentFrame != null)
                    {
                        _ParentFrame.ParameterChanged -= _ehParameterChanged;

                        APEnvironment.ObjectMgr.ObjectAdded -= ObjectMgr_ObjectAdded;
                        APEnvironment.ObjectMgr.ObjectRemoved -= ObjectMgr_ObjectRemoved;
                    }
                }

                // The new frame is stored before subscribing, so the handlers below see it when
                // they run.
                _ParentFrame = value;

                // For a null value nothing is attached, and the page stays inert until the host
                // assigns a frame again.
                if (_ParentFrame != null)
                {
                    _ParentFrame.ParameterChanged += _ehParameterChanged;                    

                    APEnvironment.ObjectMgr.ObjectAdded += ObjectMgr_ObjectAdded;
                    APEnvironment.ObjectMgr.ObjectRemoved += ObjectMgr_ObjectRemoved;
                }
            }
        }

        /// <summary>
        /// Any removed redundancy object can change whether redundancy is still active for this
        /// device, so the panel visibility is recomputed. The project the object belonged to is not
        /// checked here.
        /// </summary>
        private void ObjectMgr_ObjectRemoved(object sender, ObjectRemovedEventArgs e)
        {
            if (e.MetaObject.Object is IRedundancyObject)
            {
                UpdateRedundancyControlVisibility();
            }
        }

        /// <summary>
        /// Reacts only to additions in the primary project whose object counts as a redundancy
        /// object, and then recomputes the visibility of the redundancy panel.
        /// </summary>
        private void ObjectMgr_ObjectAdded(object sender, ObjectEventArgs e)
        {
            if (APEnvironment.Engine.Projects.PrimaryProject != null &&
                APEnvironment.Engine.Projects.PrimaryProject.Handle == e.ProjectHandle &&
                DeviceObjectHelper.IsRedundancyObject(e.ObjectGuid))
            {
                UpdateRedundancyControlVisibility();
            }
        }

        /// <summary>
        /// Shows the redundancy node ID and wait-time panel only while redundancy is active for the
        /// device that owns this connector. When there is no frame or no meta object, the method
        /// returns and leaves the panel as it is.
        /// </summary>
        private void UpdateRedundancyControlVisibility()
        {
            var metaObject = ConnectorEditorFrame?.GetAssociatedDeviceObject(false).MetaObject;

            if (metaObject == null) return;

            var isActive = DeviceObjectHelper.IsRedundancyActive(metaObject.ProjectHandle, metaObject.ObjectGuid);

            _pnlRedundancy.Visible = isActive;
        }

        /// <summary>
        /// Source of SupportedStackFeatures, which Reload reads to decide whether the heartbeat
        /// node ID box may be edited.
        /// </summary>
        public CANopenMasterConnectorEditor Editor { get; set; }
        /// <summary>
        /// Selects the connector within the frame; every lookup passes this ID to GetConnector.
        /// </summary>
        public int ConnectorId { get; set; }

        /// <summary>
        /// Only records that a reload is needed, and the actual Reload waits until the page becomes
        /// visible through IsHidden. This avoids rebuilding the controls for every parameter edit
        /// made while the page is hidden.
        /// </summary>
        private void _ehParameterChanged(object sender, ParameterChangedEventArgs e)
        {
            _bReload = true;
        }

        /// <summary>
        /// Clearing the frame runs the setter's detach path, so the global object manager no longer
        /// calls into a page whose handle is gone.
        /// </summary>
        protected override void OnHandleDestroyed(EventArgs e)
        {

            ConnectorEditorFrame = null;
            base.OnHandleDestroyed(e);
        }



        /// <summary>
        /// Write paths use this to fetch the connector. It returns null while a reload is active,
        /// so handlers fired by Reload leave the parameters untouched. When no connector is found,
        /// it asks the frame's editor to reload itself. Unlike the read paths, which pass false, it
        /// requests the connector with true.
        /// </summary>
        private IConnector SetProjectChange()
        {
            if (_bReloadActive) return null;
            IConnector connector = ConnectorEditorFrame?.GetConnector(ConnectorId, true);
            if (connector == null)
                ConnectorEditorFrame?.Editor.Reload();
            return connector;
        }

        #region IEditorPage Members

        /// <summary>
        /// Copies the connector's host parameters into the controls. Each checkbox follows one
        /// pattern: when the parameter is missing, the box is set to a fixed state and disabled.
        /// When it is writable, its Value is shown. When it is read-only, its DefaultValue is
        /// written back into Value and then shown. The whole body sits in one try block, so an
        /// exception skips every later section and only resets the TIME controls.
        /// </summary>
        public void Reload()
        {
            IConverterFromIEC conv = APEnvironment.LanguageModelMgr.GetConverterFromIEC();
            // The flag is raised before the limits below are changed, because moving Minimum above
            // the current Value clamps it and raises ValueChanged.
            _bReloadActive = true;

            // These limits override the designer values. For example, the heartbeat node ID
            // minimum drops from 1 to 0, and the SYNC period box accepts values from 100 up to
            // uint.MaxValue in steps of 1000.
            _numSyncPeriod.Minimum = (decimal)100;
            _numSyncPeriod.Maximum = (decimal)uint.MaxValue;
            _numSyncPeriod.Increment = (decimal)1000;
            _numSyncCobID.Minimum = (decimal)1;
            _numSyncCobID.Maximum = (decimal)2047;
            _numSyncCobID.Increment = (decimal)1;
            _numHeartbeatNodeId.Minimum = (decimal)0;
            _numHeartbeatNodeId.Maximum = (decimal)127;
            _numHeartbeatNodeId.Increment = (decimal)1;
            _numHeartbeatTime.Minimum = (decimal)1;
            _numHeartbeatTime.Maximum = (decimal)65535;
            _numHeartbeatTime.Increment = (decimal)10;
            _numCANNodeId.Minimum = (decimal)1;
            _numCANNodeId.Maximum = (decimal)127;
            _numCANNodeId.Increment = (decimal)1;
            _numWindowLength.Minimum = (decimal)0;
            _numWindowLength.Maximum = (decimal)uint.MaxValue;
            _numWindowLength.Increment = (decimal)100;
            // Read paths fetch the connector with false. When no connector exists, only the limits
            // above and the first-time collapse below are applied.
            IConnector Connector = ConnectorEditorFrame?.GetConnector(ConnectorId, false);

            if (Connector != null)
            {
                try
                {
                    IParameter param;
                    string s;

                    #region NMT
                    // CAN_AUTOSTART
                    if (Connector.HostParameterSet.Contains((long)CANConstants.CAN_AUTOSTART))
                    {
                        param = Connector.HostParameterSet.GetParameter((long)CANConstants.CAN_AUTOSTART);
                        // SetAccessRight disables the checkbox when the parameter has no write
                        // right or the control is tagged read-only, and its result decides which
                        // branch runs.
                        if ((SetAccessRight(param, _chkAutoStart) & 
                            AccessRight.Write) != 0)        // write access
                        {
                            // The comparison ignores case, so "true" or "TRUE" checks the box and
                            // any other text, such as "FALSE" or "1", clears it. An empty value
                            // leaves the box unchanged.
                            s = param.Value;
                            if (!string.IsNullOrEmpty(s))
                                _chkAutoStart.Checked = string.Compare(s, "TRUE",
                                    StringComparison.OrdinalIgnoreCase) == 0;
                        }
                        else
                        {
                            // not writable
                            s = param.DefaultValue;
                            if (!string.IsNullOrEmpty(s))
                            {
                                // A read-only parameter is reset to its default here, so whatever
                                // value it held before is replaced by the default.
                                param.Value = param.DefaultValue;
                                _chkAutoStart.Checked = string.Compare(s, "TRUE",
                                    StringComparison.OrdinalIgnoreCase) == 0;
                            }
                        }
                    }
                    else
                    {
                        // When the device has no such parameter, auto start is shown as always on
                        // and locked.
                        _chkAutoStart.Checked = true;
                        _chkAutoStart.Enabled = false;
                    }


                    // CAN_START_SLAVES
                    if (Connector.HostParameterSet.Contains((long)CANConstants.CAN_START_SLAVES))
                    {
                        param = Connector.HostParameterSet.GetParameter((long)CANConstants.CAN_START_SLAVES);
                        if ((SetAccessRight(param, _chkStartSlaves) &
                            AccessRight.Write) != 0)        // write access
                        {
                            s = param.Value;
                            if (!string.IsNullOrEmpty(s))
                                _chkStartSlaves.Checked = string.Compare(s, "TRUE",
                                    StringComparison.OrdinalIgnoreCase) == 0;
                        }
                        else
                        {
                            // not writable
                            s = param.DefaultValue;
                            if (!string.IsNullOrEmpty(s))
                            {
                                param.Value = param.DefaultValue;
                                _chkStartSlaves.Checked = string.Compare(s, "TRUE",
                                    StringComparison.OrdinalIgnoreCase) == 0;
                            }
                        }
                    }
                    else
                    {
                        // A missing start-slaves parameter is shown as on and locked, the same way
                        // as auto start.
                        _chkStartSlaves.Checked = true;
                        _chkStartSlaves.Enabled = false;
                    }


                    // CAN_NMT_START_ALL
                    if (Connector.HostParameterSet.Contains((long)CANConstants.CAN_NMT_START_ALL))
                    {
                        param = Connector.HostParameterSet.GetParameter((long)CANConstants.CAN_NMT_START_ALL);
                        if ((SetAccessRight(param, _chkStartAll) & 
                            AccessRight.Write) != 0)        // write access
                        {
                            s = param.Value;
                            if (!string.IsNullOrEmpty(s))
                                _chkStartAll.Checked = string.Compare(s, "TRUE",
                                    StringComparison.OrdinalIgnoreCase) == 0;
                        }
                        else
                        {
                            // not writable
                            s = param.DefaultValue;
                            if (!string.IsNullOrEmpty(s))
                            {
                                param.Value = param.DefaultValue;
                                _chkStartAll.Checked = string.Compare(s, "TRUE",
                                    StringComparison.OrdinalIgnoreCase) == 0;
                            }
                        }
                    }
                    else
                    {
                        // A missing start-all parameter is shown as off and locked, unlike the
                        // other NMT options.
                        _chkStartAll.Checked = false;
                        _chkStartAll.Enabled = false;
                    }


                    // CAN_OPTIONAL_SLAVE_POLLING
                    if (Connector.HostParameterSet.Contains((long)CANConstants.CAN_OPTIONAL_SLAVE_POLLING))
                    {
                        param = Connector.HostParameterSet.GetParameter((long)CANConstants.CAN_OPTIONAL_SLAVE_POLLING);
                        if ((SetAccessRight(param, _chkPolling) &
                            AccessRight.Write) != 0)        // write access
                        {
                            s = param.Value;
                            if (!string.IsNullOrEmpty(s))
                                _chkPolling.Checked = string.Compare(s, "TRUE",
                                    StringComparison.OrdinalIgnoreCase) == 0;
                        }
                        else
                        {
                            // not writable
                            s = param.DefaultValue;
                            if (!string.IsNullOrEmpty(s))
                            {
                                param.Value = param.DefaultValue;
                                _chkPolling.Checked = string.Compare(s, "TRUE",
                                    StringComparison.OrdinalIgnoreCase) == 0;
                            }
                        }
                    }
                    else
                    {
                        // Missing optional-slave polling is shown as on and locked.
                        _chkPolling.Checked = true;
                        _chkPolling.Enabled = false;
                    }

                    // NMT error handling
                    _cmbNMTErrorBehaviour.Items.Clear();
                    // The item list is cleared before this test, so repeated reloads do not pile
                    // up duplicates and a missing or non-enumeration parameter leaves the list
                    // empty.
                    if (Connector.HostParameterSet.Contains((long)CANConstants.CAN_NMT_ERROR_BEHAVIOUR))
                    {
                        param = Connector.HostParameterSet.GetParameter((long)CANConstants.CAN_NMT_ERROR_BEHAVIOUR);
                        if (param is IEnumerationDataElement dataElement)
                        {
                            SetAccessRight(param, _cmbNMTErrorBehaviour);
                            foreach (IEnumerationValue value in dataElement.EnumerationValues)
                                _cmbNMTErrorBehaviour.Items.Add(value);
                            // The enumeration index of the parameter's current value selects the
                            // matching item. Because the items were added in enumeration order,
                            // index and item line up.
                            _cmbNMTErrorBehaviour.SelectedIndex = dataElement.GetValueEnumerationIndex();
                        }
                    }
                    // The combo box is enabled only when items were loaded. An enabled box can
                    // still have been disabled by SetAccessRight above, since this line overrides
                    // that.
                    _cmbNMTErrorBehaviour.Enabled = _cmbNMTErrorBehaviour.Items.Count > 0;

                    #endregion

                    #region Sync
                    if (Connector.HostParameterSet.Contains((long)CANConstants.CAN_SYNCPERIOD))
                    {
                        param = Connector.HostParameterSet.GetParameter((long)CANConstants.CAN_SYNCPERIOD);
                        SetAccessRight(param, _numSyncPeriod);
                        if (!string.IsNullOrEmpty(param.Value))
                        {
                            try
                            {
                                object objResult;
                                TypeClass typeClass;
                                // The converter parses the IEC literal into an integer object. A
                                // value that cannot be parsed, or one outside the box's range (for
                                // example 50 against the minimum of 100), throws, and the catch
                                // reports a read error and keeps the old value.
                                conv.GetInteger(param.Value, out objResult, out typeClass);
                                _numSyncPeriod.Value = Convert.ToUInt32(objResult);
                            }
                            catch
                            {
                                APEnvironment.Engine.MessageService.Error(Strings.ErrorReadingParams);
                            }
                        }
                    }
                    else
                    {
                        _numSyncPeriod.Enabled = false;
                    }

                    // No else branch here: when the SYNC enable parameter is missing, the checkbox
                    // keeps its state, and UpdateSyncControls later disables it.
                    if (Connector.HostParameterSet.Contains((long)CANConstants.CAN_SYNCENABLE))
                    {
                        param = Connector.HostParameterSet.GetParameter((long)CANConstants.CAN_SYNCENABLE);
                        if ((SetAccessRight(param, _ckbSyncEnable) &
                            AccessRight.Write) != 0)        // write access
                        {
                            s = param.Value;
                            if (!string.IsNullOrEmpty(s))
                                _ckbSyncEnable.Checked = string.Compare(s, "TRUE",
                                    StringComparison.OrdinalIgnoreCase) == 0;
                        }
                        else
                        {
                            // not writable
                            s = param.DefaultValue;
                            if (!string.IsNullOrEmpty(s))
                            {
                                param.Value = param.DefaultValue;
                                _ckbSyncEnable.Checked = string.Compare(s, "TRUE",
                                    StringComparison.OrdinalIgnoreCase) == 0;
                            }
                        }
                    }

                    if (Connector.HostParameterSet.Contains((long)CANConstants.CAN_SYNCCOBID))
                    {
                        param = Connector.HostParameterSet.GetParameter((long)CANConstants.CAN_SYNCCOBID);
                        // The value is taken before SetAccessRight runs, but it is read and
                        // converted the same way whatever the access right is.
                        s = param.Value;
                        SetAccessRight(param, _numSyncCobID);
                        if (!string.IsNullOrEmpty(s))
                        {
                            try
                            {
                                object objResult;
                                TypeClass typeClass;
                                conv.GetInteger(param.Value, out objResult, out typeClass);
                                _numSyncCobID.Value = Convert.ToUInt32(objResult);
                            }
                            catch
                            {
                                APEnvironment.Engine.MessageService.Error(Strings.ErrorReadingParams);
                            }
                        }
                    }

                    if (Connector.HostParameterSet.Contains((long)CANConstants.CAN_SYNCWINDOWLENGTH))
                    {
                        param = Connector.HostParameterSet.GetParameter((long)CANConstants.CAN_SYNCWINDOWLENGTH);
                        SetAccessRight(param, _numWindowLength);
                        if (!string.IsNullOrEmpty(param.Value))
                        {
                            try
                            {
                                object objResult;
                                TypeClass typeClass;
                                conv.GetInteger(param.Value, out objResult, out typeClass);
                                _numWindowLength.Value = Convert.ToUInt32(objResult);
                            }
                            catch
                            {
                                // Unlike the other numeric fields, a failed window length falls
                                // back to 0 before the error is reported.
                                _numWindowLength.Value = 0;
                                APEnvironment.Engine.MessageService.Error(Strings.ErrorReadingParams);
                            }
                        }
                    }
                    else
                    {
                        _numWindowLength.Enabled = false;
                    }

                    if (Connector.HostParameterSet.Contains((long)CANConstants.CAN_SYNCENABLECONSUMER))
                    {
                        param = Connector.HostParameterSet.GetParameter((long)CANConstants.CAN_SYNCENABLECONSUMER);
                        try
                        {
                            // This parameter uses bool.TryParse, so "TRUE", "true" and "False" are
                            // all understood, while unparsable text leaves recSync false and
                            // clears the box. Unlike the other checkboxes, an empty value also
                            // clears it.
                            bool recSync = false;
                            if ((SetAccessRight(param, _ckbSyncConsumer) &
                                AccessRight.Write) != 0)        // write access
                            {
                                s = param.Value;
                                if (!string.IsNullOrEmpty(s))
                                    bool.TryParse(s, out recSync);
                                _ckbSyncConsumer.Checked = recSync;
                            }
                            else
                            {
                                // not writable
                                s = param.DefaultValue;
                                // Here the default is written back even when it is empty, before
                                // the emptiness test that the other checkboxes apply first.
                                param.Value = param.DefaultValue;
                                if (!string.IsNullOrEmpty(s))
                                    bool.TryParse(s, out recSync);
                                _ckbSyncConsumer.Checked = recSync;
                            }
                        }
                        catch
                        {
                            _ckbSyncConsumer.Checked = false;
                            APEnvironment.Engine.MessageService.Error(Strings.ErrorReadingParams);
                        }
                    }
                    else
                    {
                        _ckbSyncConsumer.Enabled = false;
                    }


                    // Runs after both SYNC checkboxes hold their loaded state, because the
                    // enabling rules depend on both of them and on whether another SYNC producer
                    // exists.
                    UpdateSyncControls();
                    #endregion

                    #region Heartbeat

                    // SetAccessRight reads a boolean Tag as "may be edited". When the stack lacks
                    // master heartbeat node ID support the Tag is false, and the node ID box is
                    // always disabled with read access reported.
                    _numHeartbeatNodeId.Tag = (bool)Editor.SupportedStackFeatures.SupportsMasterHeartbeatNodeID;

                    if (Connector.HostParameterSet.Contains((long)CANConstants.CAN_HEARTBEATENABLE))
                    {
                        param = Connector.HostParameterSet.GetParameter((long)CANConstants.CAN_HEARTBEATENABLE);
                        SetAccessRight(param, _ckbHeartbeatEnable);
                        s = param.Value;
                        // Heartbeat enable has no separate read-only branch: the stored value is
                        // shown, and SetAccessRight above may already have disabled the box.
                        if (!string.IsNullOrEmpty(s))
                            _ckbHeartbeatEnable.Checked = string.Compare(s, "TRUE",
                                StringComparison.OrdinalIgnoreCase) == 0;
                    }

                    // The dependent fields follow the enable checkbox first. SetAccessRight is
                    // applied only to enabled fields below, and it can only disable them further.
                    _numHeartbeatTime.Enabled = _ckbHeartbeatEnable.Checked;
                    _numHeartbeatNodeId.Enabled = _ckbHeartbeatEnable.Checked;
                    _numRedundancyNodeID.Enabled = _ckbHeartbeatEnable.Checked;
                    _numRedundancyWaitTime.Enabled = _ckbHeartbeatEnable.Checked;

                    if (Connector.HostParameterSet.Contains((long)CANConstants.CAN_HEARRTBEATNODEID))
                    {
                        param = Connector.HostParameterSet.GetParameter((long)CANConstants.CAN_HEARRTBEATNODEID);
                        if (_ckbHeartbeatEnable.Checked)
                            SetAccessRight(param, _numHeartbeatNodeId);

                        s = param.Value;
                        if (!string.IsNullOrEmpty(s))
                        {
                            try
                            {
                                object objResult;
                                TypeClass typeClass;
                                conv.GetInteger(s, out objResult, out typeClass);
                                // Convert.ToByte throws for values above 255, and values from 128
                                // to 255 exceed the box's maximum of 127. Both cases land in the
                                // catch.
                                _numHeartbeatNodeId.Value = Convert.ToByte(objResult);
                            }
                            catch
                            {
                                APEnvironment.Engine.MessageService.Error(Strings.ErrorReadingParams);
                            }
                        }
                    }

                    if (Connector.HostParameterSet.Contains((long)CANConstants.CAN_HEARRTBEATTIME))
                    {
                        param = Connector.HostParameterSet.GetParameter(
                            (long)CANConstants.CAN_HEARRTBEATTIME);
                        if (_ckbHeartbeatEnable.Checked)
                            SetAccessRight(param, _numHeartbeatTime);

                        s = param.Value;
                        if (!string.IsNullOrEmpty(s))
                        {
                            try
                            {
                                object objResult;
                                TypeClass typeClass;
                                conv.GetInteger(s, out objResult, out typeClass);
                                // Heartbeat times above 65535 fail in Convert.ToUInt16 and are
                                // reported as a read error.
                                _numHeartbeatTime.Value = Convert.ToUInt16(objResult);
                            }
                            catch
                            {
                                APEnvironment.Engine.MessageService.Error(Strings.ErrorReadingParams);
                            }
                        }
                    }
                    
                    // Recomputed on each reload, because redundancy may have been switched on or
                    // off while the page was hidden.
                    UpdateRedundancyControlVisibility();

                    if (Connector.HostParameterSet.Contains((long)CANConstants.CAN_REDUNDANCY_NODEID))
                    {
                        param = Connector.HostParameterSet.GetParameter((long)CANConstants.CAN_REDUNDANCY_NODEID);
                        if (_ckbHeartbeatEnable.Checked)
                            SetAccessRight(param, _numRedundancyNodeID);

                        s = param.Value;
                        if (!string.IsNullOrEmpty(s))
                        {
                            try
                            {
                                object objResult;
                                TypeClass typeClass;
                                conv.GetInteger(s, out objResult, out typeClass);
                                _numRedundancyNodeID.Value = Convert.ToByte(objResult);
                            }
                            catch
                            {
                                APEnvironment.Engine.MessageService.Error(Strings.ErrorReadingParams);
                            }
                        }
                    }

                    if (Connector.HostParameterSet.Contains((long)CANConstants.CAN_REDUNDANCY_HEARTBEAT_WAITTIME))
                    {
                        param = Connector.HostParameterSet.GetParameter((long)CANConstants.CAN_REDUNDANCY_HEARTBEAT_WAITTIME);
                        if (_ckbHeartbeatEnable.Checked)
                            SetAccessRight(param, _numRedundancyWaitTime);

                        s = param.Value;
                        if (!string.IsNullOrEmpty(s))
                        {
                            try
                            {
                                object objResult;
                                TypeClass typeClass;
                                conv.GetInteger(s, out objResult, out typeClass);
                                // The wait time goes through Convert.ToUInt32, so negative
                                // literals are rejected and reported.
                                _numRedundancyWaitTime.Value = Convert.ToUInt32(objResult);
                            }
                            catch
                            {
                                APEnvironment.Engine.MessageService.Error(Strings.ErrorReadingParams);
                            }
                        }
                    }
                    
                    #endregion


                    if (Connector.HostParameterSet.Contains((long)CANConstants.CAN_CANMANAGERNODEID))
                    {
                        param = Connector.HostParameterSet.GetParameter((long)CANConstants.CAN_CANMANAGERNODEID);
                        SetAccessRight(param, _numCANNodeId);
                        s = param.Value;
                        if (!string.IsNullOrEmpty(s))
                        {
                            try
                            {
                                object objResult;
                                TypeClass typeClass;
                                conv.GetInteger(s, out objResult, out typeClass);
                                _numCANNodeId.Value = Convert.ToByte(objResult);
                            }
                            catch
                            {
                                APEnvironment.Engine.MessageService.Error(Strings.ErrorReadingParams);
                            }
                        }
                    }
                    else
                    {
                        // Without a manager node ID parameter the box keeps its designer default
                        // and is locked.
                        _numCANNodeId.Enabled = false;
                    }

                    #region Control Time Producer
                    // The TIME producer is offered only when both the COB-ID and the interval
                    // parameter exist. Its on/off state is the COB-ID parameter's Download flag,
                    // not a separate parameter.
                    if (Connector.HostParameterSet.Contains((long)CANConstants.CAN_TIMEPRODUCERCOBID) &&
                        Connector.HostParameterSet.Contains((long)CANConstants.CAN_TIMEPRODUCERINTERVALL))
                    {
                        // Producer enabled:
                        IParameter4 param2 = Connector.HostParameterSet.GetParameter((long)CANConstants.CAN_TIMEPRODUCERCOBID) as IParameter4;
                        _ckbTIMEProducing.Checked = param2.Download;
                        // Both numeric boxes follow the producing checkbox, so they stay disabled
                        // while the producer is off.
                        _numTIMECOBID.Enabled = _numTIMEProducerTime.Enabled = _ckbTIMEProducing.Checked;
                        // Producer Cob-ID:
                        if (!string.IsNullOrWhiteSpace(param2.Value))
                        {
                            object timeProdCobId; TypeClass type;
                            // These conversions have no inner try, so a parse or range failure
                            // falls through to the outer catch, which switches the TIME producer
                            // controls off.
                            conv.GetInteger(param2.Value, out timeProdCobId, out type);
                            _numTIMECOBID.Value = Convert.ToInt32(timeProdCobId);
                        }
                        // Producer Time:
                        param2 = Connector.HostParameterSet.GetParameter((long)CANConstants.CAN_TIMEPRODUCERINTERVALL) as IParameter4;
                        if (!string.IsNullOrWhiteSpace(param2.Value))
                        {
                            object producerTime; TypeClass type;
                            conv.GetInteger(param2.Value, out producerTime, out type);
                            _numTIMEProducerTime.Value = Convert.ToInt32(producerTime);
                        }
                    }
                    else
                    {
                        _ckbTIMEProducing.Enabled = false;
                        _ckbTIMEProducing.Checked = false;
                        _numTIMECOBID.Enabled = false;
                        _numTIMEProducerTime.Enabled = false;
                    }
                    #endregion Control Time Producer
                }
                catch
                {
                    // Any exception in the sections above ends up here. Only the TIME controls are
                    // reset, and controls for sections not yet reached keep their previous
                    // contents.
                    _ckbTIMEProducing.Checked = false;
                    _numTIMECOBID.Enabled = false;
                    _numTIMEProducerTime.Enabled = false;
                }
            }

            // The collapse state reflects the loaded settings once; after that the user's own
            // expand or collapse choice is kept.
            if (!_bFirstReloadDone)
            {
                UpdateExpandableGroupboxes();
                _bFirstReloadDone = true;
            }

            _bReloadActive = false;
        }

        /// <summary>
        /// Collapses each group whose feature is off. SYNC counts as on when either producing or
        /// consuming is checked; for example, consumer on with producer off keeps the SYNC group
        /// expanded.
        /// </summary>
        private void UpdateExpandableGroupboxes()
        {
            _grpSync.Collapsed = !_ckbSyncEnable.Checked && !_ckbSyncConsumer.Checked;
            _grpTIME.Collapsed = !_ckbTIMEProducing.Checked;
            _grpHeartbeat.Collapsed = !_ckbHeartbeatEnable.Checked;
        }

        /// <summary>
        /// Acts only on a committing save after a SYNC edit, and returns without touching _bReload
        /// otherwise. The flag is cleared first, so a repeated call does not push the settings
        /// twice.
        /// </summary>
        public void Save(bool bCommit)
        {
            if (!_bSyncChanged || !bCommit)
                return;
            _bSyncChanged = false;

            IDeviceObject master = ConnectorEditorFrame?.GetAssociatedDeviceObject(false);
            if (master != null && master.MetaObject != null)
            {
                try  // update sync values in remote devices
                {
                    // Automatic remote device updates are switched off while the devices are
                    // rewritten one by one, and the finally block switches them back on even if
                    // one update throws.
                    CANNotification.SystemInstance.DisableRemoteDeviceUpdate = true;
                    foreach (Guid objGuid in master.MetaObject.SubObjectGuids)
                    {
                        UpdateSyncSettingsOfRemoteDevice(master, objGuid);
                    }
                }
                finally
                {
                    CANNotification.SystemInstance.DisableRemoteDeviceUpdate = false;
                }
            }
            // Cleared after a push, so a ParameterChanged flag set before the save does not
            // trigger a reload when the page is shown again.
            _bReload = false;
        }

        /// <summary>
        /// Copies the manager's SYNC COB-ID and period into one sub-object, then regenerates and
        /// saves its SDOs. For example, a COB-ID box showing 0x90 and a period of 10000 become
        /// CanId 144 and uiSyncCycleTime 10000. Sub-objects that are not devices are skipped. When
        /// ReadSyncParameter fails, the SYNC values are left alone, but the SDOs are still
        /// regenerated and the object is still stored.
        /// </summary>
        private void UpdateSyncSettingsOfRemoteDevice(IDeviceObject canmanager, Guid remotedeviceguid)
        {
            using (ModifiableDeviceObjectFromEditor canDeviceWraper = new ModifiableDeviceObjectFromEditor(
                    canmanager.MetaObject.ProjectHandle, remotedeviceguid, null))
            {
                IDeviceObject canDevice = canDeviceWraper.Device;
                if (canDevice == null)
                    return;


                
                if (CANConfigurationManager.Instance.ReadSyncParameter(canDevice, out SyncParameters syncPara))
                {
                    syncPara.CanId = (uint)_numSyncCobID.Value;
                    syncPara.uiSyncCycleTime = (uint)_numSyncPeriod.Value;
                    CANConfigurationManager.Instance.SetSyncParameter(canDevice, syncPara);
                }

                SDOHelper sdoHelper = new SDOHelper(canDevice, false, new EDSFileHelper(canDevice.MetaObject));
                sdoHelper.GenerateAndSaveSDOs();
                // Writes the edited device back through the wrapper before the using block
                // disposes it.
                canDeviceWraper.SetObject(true, false);
            }
        }

        // The parameter access right, depends on the ctrl tag;
        public AccessRight SetAccessRight(IParameter param, Control ctrl)
        {
            // Works out the parameter's access right and disables the control when writing is not
            // allowed, but never enables it. A bool Tag of false means "always read-only": access
            // is reported as Read and the control is disabled. With a Tag of true or no bool Tag,
            // the parameter decides. If its right lacks the Write bit the control is disabled, and
            // the parameter's own right is returned.
            AccessRight access;
            bool tag = false;

            if (ctrl.Tag is bool ctrlAlwaysReadOnly)
                tag = !ctrlAlwaysReadOnly; // negate
            if (tag == false)
            {
                access = param.GetAccessRight(false);
                tag = (access & AccessRight.Write) == 0;
            }
            else
            {
                access = AccessRight.Read;
            }
            if (tag == true)
                ctrl.Enabled = false;
            return access;
        }

        /// <summary>
        /// Sets which SYNC controls can be edited. It runs a CheckCANbusSettings pass with the baud
        /// rate, COB-ID, node ID and timing checks turned off, only to learn whether a SYNC
        /// producer is already present. SetAccessRight runs first for each control, so the Enabled
        /// values assigned afterwards apply only to writable parameters.
        /// </summary>
        public void UpdateSyncControls()
        {
            IParameter param;
            IConnector connector = ConnectorEditorFrame?.GetConnector(ConnectorId, false);
            if (connector == null)
                return;
            IDeviceObject canmanager = connector.GetDeviceObject();
            CheckCANbusSettings check = new CheckCANbusSettings();
            CheckCANbusSettings.CheckSpecification spec = new CheckCANbusSettings.CheckSpecification()
            { bBaudrateCheck = false, bCOBIDCheck = false, bNodeIDCheck = false, bTimingCheck = false };
            check.CheckErrors(canmanager, spec);

            if (connector.HostParameterSet.Contains((long)CANConstants.CAN_SYNCENABLECONSUMER))
            {
                param = connector.HostParameterSet.GetParameter((long)CANConstants.CAN_SYNCENABLECONSUMER);
                if ((SetAccessRight(param, _ckbSyncConsumer) &
                    AccessRight.Write) != 0)        // write access
                {
                    // When a SYNC producer is available, the consumer box is forced on and locked.
                    // Setting Checked here raises the consumer handler, which writes the parameter
                    // unless a reload is active.
                    if (check.SyncProducerAvailable)
                    {
                        _ckbSyncConsumer.Enabled = false;
                        _ckbSyncConsumer.Checked = true;
                    }
                    else
                    {
                        // Producing and consuming exclude each other: the consumer box can be
                        // edited only while producing is unchecked.
                        _ckbSyncConsumer.Enabled = !_ckbSyncEnable.Checked;
                    }
                }
            }
            else
            {
                _ckbSyncConsumer.Enabled = false;
            }

            if (connector.HostParameterSet.Contains((long)CANConstants.CAN_SYNCENABLE))
            {
                param = connector.HostParameterSet.GetParameter((long)CANConstants.CAN_SYNCENABLE);
                if ((SetAccessRight(param, _ckbSyncEnable) &
                    AccessRight.Write) != 0)        // write access
                {
                    // When a producer is found and this page's own producer box is checked, the
                    // box stays enabled so it can be switched off. Otherwise it is editable only
                    // while consuming is unchecked.
                    if (check.SyncProducerAvailable == true && _ckbSyncEnable.Checked)
                    {
                        _ckbSyncEnable.Enabled = true;
                    }
                    else
                    {
                        _ckbSyncEnable.Enabled = !_ckbSyncConsumer.Checked;
                    }
                }
            }
            else
            {
                _ckbSyncEnable.Enabled = false;
            }

            // The period, COB-ID and window length matter for producing and for consuming alike,
            // so they are editable when either box is checked.
            bool SyncEnabled = _ckbSyncEnable.Checked || _ckbSyncConsumer.Checked;

            if (connector.HostParameterSet.Contains((long)CANConstants.CAN_SYNCPERIOD))
            {
                param = connector.HostParameterSet.GetParameter((long)CANConstants.CAN_SYNCPERIOD);
                if ((SetAccessRight(param, _numSyncPeriod) &
                    AccessRight.Write) != 0)        // write access
                {
                    _numSyncPeriod.Enabled = SyncEnabled;
                }
            }
            else
            {
                _numSyncPeriod.Enabled = false;
            }

            if (connector.HostParameterSet.Contains((long)CANConstants.CAN_SYNCCOBID))
            {
                param = connector.HostParameterSet.GetParameter((long)CANConstants.CAN_SYNCCOBID);
                if ((SetAccessRight(param, _numSyncCobID) &
                    AccessRight.Write) != 0)        // write access
                {
                    _numSyncCobID.Enabled = SyncEnabled;
                }
            }
            else
            {
                _numSyncCobID.Enabled = false;
            }

            if (connector.HostParameterSet.Contains((long)CANConstants.CAN_SYNCWINDOWLENGTH))
            {
                param = connector.HostParameterSet.GetParameter((long)CANConstants.CAN_SYNCWINDOWLENGTH);
                if ((SetAccessRight(param, _numWindowLength) &
                    AccessRight.Write) != 0)        // write access
                {
                    _numWindowLength.Enabled = SyncEnabled;
                }
            }
            else
            {
                _numWindowLength.Enabled = false;
            }
        }

        /// <summary>
        /// The value is written as "TRUE" or "FALSE", because bool.ToString gives "True" or "False"
        /// and ToUpperInvariant turns that into the form Reload compares against. The sync flag
        /// makes the next committing Save push the settings to the remote devices.
        /// </summary>
        private void _ckbSyncEnable_CheckedChanged(object sender, EventArgs e)
        {
            if (_bReloadActive)
                return;
            _bSyncChanged = true;

            SetParameterWithAccessCheck((long)CANConstants.CAN_SYNCENABLE, _ckbSyncEnable.Checked.ToString().ToUpperInvariant(), _ckbSyncEnable);
            UpdateSyncControls();
            new CheckCANbusSettings().CheckData();
        }

        /// <summary>
        /// The decimal is written as plain text, for example "10000", and the converter parses it
        /// back on the next reload.
        /// </summary>
        private void _numSyncPeriod_ValueChanged(object sender, EventArgs e)
        {
            if (_bReloadActive)
                return;
            _bSyncChanged = true;

            SetParameter((long)CANConstants.CAN_SYNCPERIOD, _numSyncPeriod.Value.ToString());
        }

        /// <summary>
        /// Writes heartbeat enable and switches the dependent fields. During a reload
        /// SetProjectChange returns null, so this handler exits without writing anything.
        /// </summary>
        private void _ckbHeartbeatEnable_CheckedChanged(object sender, EventArgs e)
        {
            IConnector Connector = SetProjectChange();

            if (Connector == null) return;

            try
            {
                // Layout is suspended while several controls change their enabled state, and the
                // finally block resumes it even when a parameter access throws.
                this.SuspendLayout();
                if (Connector.HostParameterSet.Contains((long)CANConstants.CAN_HEARTBEATENABLE))
                {
                    Connector.HostParameterSet.GetParameter((long)CANConstants.CAN_HEARTBEATENABLE).Value =
                        _ckbHeartbeatEnable.Checked.ToString().ToUpperInvariant();
                }

                _numHeartbeatTime.Enabled = _ckbHeartbeatEnable.Checked;
                _numHeartbeatNodeId.Enabled = _ckbHeartbeatEnable.Checked;
                _numRedundancyNodeID.Enabled = _ckbHeartbeatEnable.Checked;
                _numRedundancyWaitTime.Enabled = _ckbHeartbeatEnable.Checked;

                if (Connector.HostParameterSet.Contains((long)CANConstants.CAN_HEARRTBEATTIME))
                {
                    IParameter param = Connector.HostParameterSet.GetParameter(
                        (long)CANConstants.CAN_HEARRTBEATTIME);
                    // Access rights are applied only to fields that were just enabled, so the
                    // read-only ones get locked again. Fields that were disabled stay disabled.
                    if (_numHeartbeatTime.Enabled)
                        SetAccessRight(param, _numHeartbeatTime);
                }

                if (Connector.HostParameterSet.Contains((long)CANConstants.CAN_HEARRTBEATNODEID))
                {
                    IParameter param = Connector.HostParameterSet.GetParameter(
                        (long)CANConstants.CAN_HEARRTBEATNODEID);

                    if (_numHeartbeatNodeId.Enabled)
                        SetAccessRight(param, _numHeartbeatNodeId);
                }

                if (Connector.HostParameterSet.Contains((long)CANConstants.CAN_REDUNDANCY_NODEID))
                {
                    IParameter param = Connector.HostParameterSet.GetParameter((long)CANConstants.CAN_REDUNDANCY_NODEID);
                    if (_numRedundancyNodeID.Enabled)
                        SetAccessRight(param, _numRedundancyNodeID);
                }

                if (Connector.HostParameterSet.Contains((long)CANConstants.CAN_REDUNDANCY_HEARTBEAT_WAITTIME))
                {
                    IParameter param = Connector.HostParameterSet.GetParameter((long)CANConstants.CAN_REDUNDANCY_HEARTBEAT_WAITTIME);
                    if (_numRedundancyWaitTime.Enabled)
                        SetAccessRight(param, _numRedundancyWaitTime);
                }


                CheckCANbusSettings check = new CheckCANbusSettings();
                check.CheckData();
            }
            finally
            {
                this.ResumeLayout();
            }


        }

        /// <summary>
        /// Bound to the heartbeat node ID box. It is also called indirectly when
        /// _numCANNodeId_ValueChanged mirrors the manager node ID into that box.
        /// </summary>
        private void _numNodeId_ValueChanged(object sender, EventArgs e)
        {
            if (_bReloadActive)
                return;

            SetParameter((long)CANConstants.CAN_HEARRTBEATNODEID, _numHeartbeatNodeId.Value.ToString());
        }

        private void _numHeartbeatTime_ValueChanged(object sender, EventArgs e)
        {
            if (_bReloadActive)
                return;

            SetParameter((long)CANConstants.CAN_HEARRTBEATTIME, _numHeartbeatTime.Value.ToString());
        }

        /// <summary>
        /// Writes a value only when the parameter has write access. As a side effect,
        /// SetAccessRight disables the control when writing is not allowed. Nothing happens during
        /// a reload or when there is no connector.
        /// </summary>
        private void SetParameterWithAccessCheck(long ParamID, string Value, Control ctrl)
        {
            if (!_bReloadActive)
            {
                IConnector Connector = ConnectorEditorFrame?.GetConnector(ConnectorId, false);
                if (Connector != null)
                {
                    IParameter param = Connector.HostParameterSet.GetParameter(ParamID);
                    if ((SetAccessRight(param, ctrl) & AccessRight.Write) != 0)        // write access
                    {
                        SetParameter(ParamID, Value);
                    }
                }
            }
        }

        /// <summary>
        /// Single write path for the numeric fields. It fetches the connector through
        /// SetProjectChange, so writes are suppressed during a reload, and it writes only when the
        /// parameter exists. The CheckCANbusSettings pass runs even when the parameter is absent.
        /// </summary>
        private void SetParameter(long ParamID, string Value)
        {
            IConnector Connector = SetProjectChange();

            if (Connector == null) return;

            if (Connector.HostParameterSet.Contains(ParamID))
            {
                Connector.HostParameterSet.GetParameter(ParamID).Value = Value;
            }
            CheckCANbusSettings check = new CheckCANbusSettings();
            check.CheckData();
        }

        private void _numRedundancyNodeID_ValueChanged(object sender, EventArgs e)
        {
            if (_bReloadActive)
                return;

            SetParameter((long)CANConstants.CAN_REDUNDANCY_NODEID, _numRedundancyNodeID.Value.ToString());
        }

        private void _numRedundancyWaitTime_ValueChanged(object sender, EventArgs e)
        {
            if (_bReloadActive)
                return;

            SetParameter((long)CANConstants.CAN_REDUNDANCY_HEARTBEAT_WAITTIME, _numRedundancyWaitTime.Value.ToString());
        }

        private void _numSyncCobID_ValueChanged(object sender, EventArgs e)
        {
            if (_bReloadActive)
                return;

            _bSyncChanged = true;

            SetParameter((long)CANConstants.CAN_SYNCCOBID, _numSyncCobID.Value.ToString());
        }

        /// <summary>
        /// While the heartbeat node ID box is disabled, it follows the manager node ID. For
        /// example, changing the manager to 5 also sets the heartbeat node ID box to 5, and its
        /// handler writes that value before the manager node ID itself is written.
        /// </summary>
        private void _numCANNodeId_ValueChanged(object sender, EventArgs e)
        {
            if (_bReloadActive)
                return;

            if (!_numHeartbeatNodeId.Enabled)
                _numHeartbeatNodeId.Value = _numCANNodeId.Value;

            SetParameter((long)CANConstants.CAN_CANMANAGERNODEID, _numCANNodeId.Value.ToString());
        }

        /// <summary>
        /// Saves the editor first, so the dialog works on the current state, and reloads after it
        /// closes to show any fixes it made. Any exception along the way is swallowed, and the page
        /// keeps its old contents.
        /// </summary>
        private void _btCheckAndFix_Click(object sender, EventArgs e)
        {
            try
            {
                ConnectorEditorFrame?.Editor.Save(true);
                using (CheckAndFix CheckAndFixDlg = new CheckAndFix(ConnectorEditorFrame?.GetAssociatedDeviceObject(false)))
                {
                    CheckAndFixDlg.ShowDialog(this);
                    Reload();
                }
            }
            catch 
            { }
        }

        private void _numWindowLength_ValueChanged(object sender, EventArgs e)
        {
            if (_bReloadActive)
                return;
            _bSyncChanged = true;

            SetParameter((long)CANConstants.CAN_SYNCWINDOWLENGTH, _numWindowLength.Value.ToString());
        }

        private void _ckbSyncConsumer_CheckedChanged(object sender, EventArgs e)
        {
            if (_bReloadActive)
                return;
            _bSyncChanged = true;

            SetParameterWithAccessCheck((long)CANConstants.CAN_SYNCENABLECONSUMER, _ckbSyncConsumer.Checked.ToString().ToUpperInvariant(), _ckbSyncConsumer);
            UpdateSyncControls();
            new CheckCANbusSettings().CheckData();

        }
        /// <summary>
        /// These NMT handlers do not test _bReloadActive themselves. SetParameterWithAccessCheck
        /// suppresses the write during a reload, but UpdateNMTControls still runs.
        /// </summary>
        private void _chkStartSlaves_CheckedChanged(object sender, EventArgs e)
        {
            SetParameterWithAccessCheck((long)CANConstants.CAN_START_SLAVES, _chkStartSlaves.Checked.ToString().ToUpperInvariant(), _chkStartSlaves);
            UpdateNMTControls();
        }

        /// <summary>
        /// Re-applies the NMT dependencies: start-all is only allowed together with start-slaves.
        /// Unchecking start-slaves also unchecks start-all, which raises the start-all handler, and
        /// that handler writes FALSE and calls this method again.
        /// </summary>
        public void UpdateNMTControls()
        {
            IParameter param;
            IConnector Connector = ConnectorEditorFrame?.GetConnector(ConnectorId, false);
            if (Connector == null) return;

            if (!_chkStartSlaves.Checked)
                _chkStartAll.Checked = false;
            if (Connector.HostParameterSet.Contains((long)CANConstants.CAN_START_SLAVES))
            {
                param = Connector.HostParameterSet.GetParameter((long)CANConstants.CAN_START_SLAVES);
                SetAccessRight(param, _chkStartSlaves);
            }
            else
            {
                _chkStartSlaves.Enabled = false;
            }

            if (Connector.HostParameterSet.Contains((long)CANConstants.CAN_NMT_START_ALL))
            {
                param = Connector.HostParameterSet.GetParameter((long)CANConstants.CAN_NMT_START_ALL);
                if ((SetAccessRight(param, _chkStartAll) &
            AccessRight.Write) != 0)        // write access
                {
                    // Runs only when start-all is writable. The box is then editable exactly while
                    // start-slaves is checked.
                    _chkStartAll.Enabled = _chkStartSlaves.Checked;
                }
            }
            else
            {
                _chkStartAll.Enabled = false;
            }

            if (Connector.HostParameterSet.Contains((long)CANConstants.CAN_AUTOSTART))
            {
                param = Connector.HostParameterSet.GetParameter((long)CANConstants.CAN_AUTOSTART);
                SetAccessRight(param, _chkAutoStart);
            }
            else
            {
                _chkAutoStart.Enabled = false;
            }

            if (Connector.HostParameterSet.Contains((long)CANConstants.CAN_OPTIONAL_SLAVE_POLLING))
            {
                param = Connector.HostParameterSet.GetParameter((long)CANConstants.CAN_OPTIONAL_SLAVE_POLLING);
                SetAccessRight(param, _chkPolling);
            }
            else
            {
                _chkPolling.Enabled = false;
            }

        }

        private void _chkStartAll_CheckedChanged(object sender, EventArgs e)
        {
            SetParameterWithAccessCheck((long)CANConstants.CAN_NMT_START_ALL, _chkStartAll.Checked.ToString().ToUpperInvariant(), _chkStartAll);
            UpdateNMTControls();
        }

        private void _chkAutoStart_CheckedChanged(object sender, EventArgs e)
        {
            SetParameterWithAccessCheck((long)CANConstants.CAN_AUTOSTART, _chkAutoStart.Checked.ToString().ToUpperInvariant(), _chkAutoStart);
            UpdateNMTControls();
        }

        private void _chkPolling_CheckedChanged(object sender, EventArgs e)
        {
            SetParameterWithAccessCheck((long)CANConstants.CAN_OPTIONAL_SLAVE_POLLING, _chkPolling.Checked.ToString().ToUpperInvariant(), _chkPolling);
            UpdateNMTControls();
        }
        #endregion
        #region IVisibleEditor Members

        /// <summary>
        /// Fixed identifier the host can use to find this page.
        /// </summary>
        public string PageIdentifier
        {
            get { return "CANManagerPage"; }
        }

        /// <summary>
        /// Switches the TIME producer by setting the Download flag of both the COB-ID and the
        /// interval parameter, not by changing their values. The numeric boxes follow the checkbox,
        /// and SetAccessRight can lock them again. During a reload SetProjectChange returns null,
        /// and nothing happens.
        /// </summary>
        private void _ckbTIMEProducing_CheckedChanged(object sender, EventArgs e)
        {
            IConnector Connector = SetProjectChange();
            if (Connector == null) return;

            _numTIMECOBID.Enabled = _numTIMEProducerTime.Enabled = _ckbTIMEProducing.Checked;
            // Control Producer Cob-ID:
            IParameter4 param2;
            param2 = Connector.HostParameterSet.GetParameter((long)CANConstants.CAN_TIMEPRODUCERCOBID) as IParameter4;
            if (param2 != null)
            {
                param2.SetDownload(_ckbTIMEProducing.Checked);
                if (_numTIMECOBID.Enabled)
                {
                    SetAccessRight(param2, _numTIMECOBID);
                }
            }
            // Control Producer Time:
            param2 = Connector.HostParameterSet.GetParameter((long)CANConstants.CAN_TIMEPRODUCERINTERVALL) as IParameter4;
            if (param2 != null)
            {
                param2.SetDownload(_ckbTIMEProducing.Checked);
                if (_numTIMEProducerTime.Enabled) 
                    SetAccessRight(param2, _numTIMEProducerTime);
            }
            CheckCANbusSettings check = new CheckCANbusSettings();
            check.CheckData();
        }

        /// <summary>
        /// Has no _bReloadActive test of its own; SetParameter suppresses the write during a reload
        /// through SetProjectChange.
        /// </summary>
        private void _numTIMECOBID_ValueChanged(object sender, EventArgs e)
        {
            SetParameter((long)CANConstants.CAN_TIMEPRODUCERCOBID, _numTIMECOBID.Value.ToString());
        }

        private void _numTIMEProducerTime_ValueChanged(object sender, EventArgs e)
        {
            SetParameter((long)CANConstants.CAN_TIMEPRODUCERINTERVALL, _numTIMEProducerTime.Value.ToString());
        }

        /// <summary>
        /// Showing the page triggers the reload that ParameterChanged deferred. The flag is cleared
        /// only after Reload returns.
        /// </summary>
        public bool IsHidden
        {
            get { return _bIsHidden; }
            set
            {
                _bIsHidden = value;
                if (!_bIsHidden && _bReload)
                {
                    Reload();
                    _bReload = false;
                }
            }
        }

        /// <summary>
        /// Handles two fixed position codes the host can pass in. One opens the COB-ID conflict
        /// dialog and reloads afterwards, the other runs the check-and-fix action. Any other
        /// position returns false, so the caller knows nothing was selected.
        /// </summary>
        public bool TrySelect(long nPosition, int nLength)
        {
            bool bSelected = false;
            if (nPosition == 4294967297L)
            {
                using (COBIDConflictsForm COBIDDlg = new COBIDConflictsForm(ConnectorEditorFrame?.GetAssociatedDeviceObject(false)))
                {
                    COBIDDlg.ShowDialog(this);
                    Reload();
                }
                bSelected = true;
            }
            else if (nPosition == 4294967296L)
            {
                _btCheckAndFix_Click(this, null);
                bSelected = true;
            }
            return bSelected;
        }

        /// <summary>
        /// Converts the chosen enumeration entry back into the parameter's value text through the
        /// data element. This is skipped when nothing is selected, which happens when Items.Clear
        /// in Reload resets the selection.
        /// </summary>
        private void _cmbNMTErrorBehaviour_SelectedIndexChanged(object sender, EventArgs e)
        {
            IConnector Connector = SetProjectChange();
            if (Connector == null) return;

            IParameter param = Connector.HostParameterSet.GetParameter((long)CANConstants.CAN_NMT_ERROR_BEHAVIOUR);

            if (param is IEnumerationDataElement && _cmbNMTErrorBehaviour.SelectedItem != null)
            {
                var dataElement = param as IEnumerationDataElement;
                param.Value = dataElement.GetValueForEnumeration(_cmbNMTErrorBehaviour.SelectedItem as IEnumerationValue);
            }
        }
        #endregion

        /// <summary>
        /// Returns a new empty list on every call, so no control is excluded from online handling.
        /// </summary>
        public IList<Control> OnlineModeExcludeList
        {
            get { return new List<Control>(); }
        }

        public bool IsOnline
        {
            get
            {
                return _bOnline;
            }

            // The value is stored, but all four groups are enabled whatever it is, so online mode
            // locks nothing on this page.
            set
            {
                _bOnline = value;
               _grpHeartbeat.Enabled  = true;
                _grpNMT.Enabled = true;
                _grpSync.Enabled = true;
                _grpTIME.Enabled = true;
            }
        }

         /// <summary>
         /// Reports that the page has no online mode of its own.
         /// </summary>
         public bool HasOnlineMode
        {
            get { return false; }
        }

    }



}

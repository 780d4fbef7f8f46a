/*
 * Shows live diagnosis data for one slave device as text boxes and a two-column tree table.
 * Register loads the device's GSD and slave configuration and starts a WatchpointMonitor; its
 * start event creates watchpoints on the fields of one connector parameter, and its stop event
 * removes them and clears the view. Each watchpoint callback writes one field into a DiagModel,
 * whose PropertyChanged event redraws the whole view through DisplayDiag. DisplayDiag fills the
 * text boxes and, when extended data is present, parses it with ExtDiag.Create and turns it into
 * DiagNode rows through CreateNodes, grouping rows under per-module nodes. DiagNode and
 * AbstractTreeNode are the row objects that DefaultTreeTableModel shows, and they raise model
 * events as children are added or removed.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.DeviceEditor;
using PELTELOR.ElreVia.DeviceEditorProfibus.Data;
using PELTELOR.ElreVia.DeviceObject;

namespace PELTELOR.ElreVia.DeviceEditorProfibus.OnlineStatus
{
    /// <summary>
    /// Editor page that shows live slave diagnosis. Register must be called before any data
    /// appears, and Unregister stops the monitoring it started.
    /// </summary>
    [AssociatedOnlineHelpTopic("core_ProfibusDP_Configuration_Editor.chm::/_pbdp_edt_slave_diagnosis.htm")]
    public class DiagMessageControl : UserControl, IStatusPageAdditionalControl, IDPEditorPage, IEditorPage, IEditorPageAppearance3, IEditorPageAppearance2, IEditorPageAppearance
    {
        /// <summary>
        /// Id of the connector host parameter whose sub-elements are watched. If the connector has
        /// no such parameter, no watchpoints are made and the view stays empty.
        /// </summary>
        private const long DiagParameterId = 327936L;

        private IConnectorEditorFrame _ParentFrame;
        private int _ConnectorId;
        /// <summary>
        /// Null until Register runs; Unregister checks for this.
        /// </summary>
        private WatchpointMonitor watchpointMonitor;
        /// <summary>
        /// May be null. Code that reads it either checks for null first or passes it on as it is,
        /// and the DPV1 flag then defaults to true.
        /// </summary>
        private GsdFile gsd;
        /// <summary>
        /// Module list used by GetModuleRef to map a channel diagnosis to a module reference; null
        /// leaves every reference at -1.
        /// </summary>
        private SlaveConfig slaveConfig;
        private IContainer components;
        public TreeTableView _diagTable;
        private Label _stationStatusLabel;
        private TextBox _stationStatusTextBox;
        private Label _masterAddressLabel;
        private TextBox _masterAddressTextBox;
        private Label _identNrLabel;
        private TextBox _identNrTextBox;
        private Label _extDiagLabel;
        private Panel panel1;
        private Panel panel2;
        /// <summary>
        /// Owns the live watchpoints; they are created on each monitor start and removed on each
        /// stop.
        /// </summary>
        private WatchpointManager wm = new WatchpointManager();
        /// <summary>
        /// Holds the last value received for each diagnosis field; every setter raises
        /// PropertyChanged, which triggers a full redraw.
        /// </summary>
        private DiagModel diagModel = new DiagModel();
        private DefaultTreeTableModel diagTreeModel = new DefaultTreeTableModel();

        /// <summary>
        /// The two columns match DiagNode.GetValue: column 0 is the row name and column 1 is its
        /// value. The model is assigned after InitializeComponent, which sets it to null.
        /// </summary>
        public DiagMessageControl()
        {
            InitializeComponent();
            diagTreeModel.AddColumn("Name", HorizontalAlignment.Left, LabelTreeTableViewRenderer.NormalString, TextBoxTreeTableViewEditor.TextBox, false);
            diagTreeModel.AddColumn("Value", HorizontalAlignment.Left, LabelTreeTableViewRenderer.NormalString, TextBoxTreeTableViewEditor.TextBox, false);
            _diagTable.Model = diagTreeModel;
        }

        public string PageName
        {
            get { return "Diagnosis"; }
        }

        public Icon Icon
        {
            get { return null; }
        }

        public Control Control
        {
            get { return this; }
        }

        public string PageIdentifier
        {
            get { return "PB-DiagPage"; }
        }

        public bool HasOnlineMode
        {
            get { return false; }
        }

        /// <summary>
        /// Returns a new empty list on each call, so no controls are excluded.
        /// </summary>
        public IList<Control> OnlineModeExcludeList
        {
            get { return new List<Control>(); }
        }

        public bool IsOnline { get; set; }

        public int ConnectorId
        {
            get { return _ConnectorId; }
            set { _ConnectorId = value; }
        }

        public IConnectorEditorFrame ConnectorEditorFrame
        {
            get { return _ParentFrame; }
            set { _ParentFrame = value; }
        }

        public UserControl GetControl()
        {
            return this;
        }

        /// <summary>
        /// Hooks the model's change event before the monitor starts, so values that arrive from the
        /// first watchpoints are already displayed.
        /// </summary>
        internal void Register(IDeviceObject deviceObject, IConnector con)
        {
            gsd = APEnvironment.ProfibusConfigController.GsdBuffer.GetGsd(deviceObject);
            slaveConfig = LoadSlaveConfig(deviceObject);
            diagModel.PropertyChanged += diagModel_PropertyChanged;

            IMetaObject metaObject = ((IObject)deviceObject).MetaObject;
            watchpointMonitor = new WatchpointMonitor(metaObject.ProjectHandle, metaObject.ObjectGuid);
            // Watchpoints are created again on each start, and the stop handler removes them, so a
            // stop followed by a start does not leave a second set behind.
            watchpointMonitor.StartMonitoring += (sender, e) => CreateWatchpoints(con);
            watchpointMonitor.StopMonitoring += (sender, e) =>
            {
                wm.RemoveWatchpoints();
                ClearDisplay();
            };
            watchpointMonitor.Start();
        }

        private SlaveConfig LoadSlaveConfig(IDeviceObject deviceObject)
        {
            ProfibusData profibusData = new ProfibusData();
            IDeviceManagerInfo info = ((IDeviceManager)APEnvironment.DeviceMgr).CreateInfo((IObject)deviceObject);
            return profibusData.LoadSlaveConfig(info, true);
        }

        /// <summary>
        /// Each of the eight callbacks stores one field in diagModel. Each store raises
        /// PropertyChanged, so the view is redrawn once for every field that arrives, and can show
        /// a partly updated set of fields between callbacks.
        /// </summary>
        private void CreateWatchpoints(IConnector con)
        {
            IParameter parameter = con.HostParameterSet.GetParameter(DiagParameterId);
            if (parameter == null)
                return;

            IDataElement diagData = (IDataElement)parameter;
            wm.CreateWatchpoint(diagData["Status1"], new OnlineVarRefEventHandler(varRef => diagModel.Status1 = (Status1)wm.GetValue<byte>(varRef)));
            wm.CreateWatchpoint(diagData["Status2"], new OnlineVarRefEventHandler(varRef => diagModel.Status2 = (Status2)wm.GetValue<byte>(varRef)));
            wm.CreateWatchpoint(diagData["Status3"], new OnlineVarRefEventHandler(varRef => diagModel.Status3 = wm.GetValue<byte>(varRef)));
            wm.CreateWatchpoint(diagData["MasterAddress"], new OnlineVarRefEventHandler(varRef => diagModel.MasterAddr = wm.GetValue<byte>(varRef)));
            wm.CreateWatchpoint(diagData["IdentNumberHigh"], new OnlineVarRefEventHandler(varRef => diagModel.IdentNrHigh = wm.GetValue<byte>(varRef)));
            wm.CreateWatchpoint(diagData["IdentNumberLow"], new OnlineVarRefEventHandler(varRef => diagModel.IdentNrLow = wm.GetValue<byte>(varRef)));
            wm.CreateWatchpoint(diagData["ExtDiagLen"], new OnlineVarRefEventHandler(varRef => diagModel.ExtDiagLen = wm.GetValue<byte>(varRef)));
            wm.CreateWatchpoint(diagData["ExtDiag"], new OnlineVarRefEventHandler(varRef => diagModel.ExtDiag = wm.GetArray<byte>(varRef)));
        }

        /// <summary>
        /// Does nothing if Register was never called.
        /// </summary>
        internal void Unregister()
        {
            if (watchpointMonitor != null)
                watchpointMonitor.Stop();
        }

        /// <summary>
        /// Any property change, whatever its name, redraws everything from the current model state.
        /// </summary>
        private void diagModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            DisplayDiag(diagModel);
        }

        /// <summary>
        /// Any exception raised while emptying the table is caught and discarded, so the stop
        /// handler carries on.
        /// </summary>
        private void ClearDisplay()
        {
            _stationStatusTextBox.Text = string.Empty;
            _masterAddressTextBox.Text = string.Empty;
            _identNrTextBox.Text = string.Empty;
            try
            {
                DisplayDiagNodes(null);
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Details are shown only when the DP flag is set in Status2; otherwise the station status
        /// reads "&lt;Unknown&gt;" and the other fields are emptied.
        /// </summary>
        private void DisplayDiag(DiagModel diagModel)
        {
            if ((diagModel.Status2 & Status2.DP) == Status2.DP)
            {
                _stationStatusTextBox.Text = GetStationStatusText(diagModel);
                _masterAddressTextBox.Text = diagModel.MasterAddr.ToString();
                // Combines the two bytes as high*256+low. For example, high 0x80 and low 0x5A give
                // 0x805A, shown as "0x805A".
                ushort identNr = (ushort)(diagModel.IdentNrHigh * 256 + diagModel.IdentNrLow);
                _identNrTextBox.Text = string.Format("0x{0:X4}", identNr);

                List<DiagNode> nodes = new List<DiagNode>();
                // Extended data is parsed only when both the length is positive and the byte array
                // has arrived, because the two come from separate watchpoints.
                if (diagModel.ExtDiagLen > 0 && diagModel.ExtDiag != null)
                {
                    try
                    {
                        // Without a GSD the data is parsed as DPV1.
                        bool isDPV1 = true;
                        if (gsd != null)
                            isDPV1 = gsd.IsDPV1Slave;
                        // If parsing or node building throws, the exception is swallowed and nodes
                        // stays empty. The table is then cleared while the text boxes still show
                        // the new values.
                        ExtDiag extDiag = ExtDiag.Create(diagModel.ExtDiagLen, diagModel.ExtDiag, isDPV1);
                        nodes = CreateNodes(extDiag);
                    }
                    catch (Exception)
                    {
                    }
                }
                try
                {
                    DisplayDiagNodes(nodes);
                }
                catch (Exception)
                {
                }
            }
            else
            {
                _stationStatusTextBox.Text = "<Unknown>";
                _masterAddressTextBox.Text = string.Empty;
                _identNrTextBox.Text = string.Empty;
                DisplayDiagNodes(null);
            }
        }

        /// <summary>
        /// Null or an empty list both clear the table. Rows are swapped inside
        /// BeginUpdate/EndUpdate, then expanded and fitted to the control.
        /// </summary>
        private void DisplayDiagNodes(List<DiagNode> nodes)
        {
            _diagTable.BeginUpdate();
            diagTreeModel.ClearRootNodes();
            if (nodes != null)
            {
                foreach (DiagNode node in nodes)
                    diagTreeModel.AddRootNode(node);
            }
            _diagTable.ExpandAll();
            _diagTable.EndUpdate();
            _diagTable.FitToControl(true, false, true);
        }

        /// <summary>
        /// Tests bits in a fixed priority order, and the first set bit decides the text. For
        /// example, Status1 0x0A has bits 2 and 8 set; bit 2 is checked first, so the result is
        /// "Slave not ready for data exchange". Status2 is consulted only when none of the tested
        /// Status1 bits are set. Status1 0x10 with no FREEZE or SYNC bit falls through to
        /// Status1.ToString().
        /// </summary>
        private string GetStationStatusText(DiagModel diagModel)
        {
            Status1 status1 = diagModel.Status1;
            if (((byte)status1 & 1) > 0)
                return "Slave doesn't exist.";
            if (((byte)status1 & 2) > 0)
                return "Slave not ready for data exchange";
            if (((byte)status1 & 4) > 0)
                return "Slave has mismatching configuration data";
            if (((byte)status1 & 64) > 0)
                return "Slave got wrong parameterization";
            if (((byte)status1 & 128) > 0)
                return "Slave has been parameterizedby another master";
            if (((byte)status1 & 8) > 0)
                return "see extended diagnosis data !";

            Status2 status2 = diagModel.Status2;
            if (((byte)status2 & 16) > 0)
                return "Slave is in FREEZE mode";
            if (((byte)status2 & 32) > 0)
                return "Slave is in SYNC mode";

            if ((byte)status1 == 0)
                return "OK";
            return status1.ToString();
        }

        /// <summary>
        /// Uses Identifier_Number as an index into slaveConfig.modules. A numeric moduleID above
        /// 10000 yields its remainder, so 10042 gives 42. A smaller numeric ID is matched against
        /// the GSD module Index, and the first match's Reference is returned. A non-numeric ID
        /// yields the number after its first underscore, so "Mod_17" gives 17. Returns -1 when
        /// nothing resolves.
        /// </summary>
        private long GetModuleRef(ChannelRelatedDiag channelDiag)
        {
            int moduleIndex = channelDiag.Identifier_Number;
            if (slaveConfig != null && moduleIndex < slaveConfig.modules.Count)
            {
                ModuleDevice module = slaveConfig.modules[moduleIndex];
                uint moduleId = 0u;
                if (uint.TryParse(module.moduleID, out moduleId))
                {
                    if (moduleId > 10000u)
                        return moduleId % 10000u;

                    ushort gsdIndex = (ushort)(moduleId & 65535u);
                    if (gsd != null)
                    {
                        foreach (Module gsdModule in gsd.Modules)
                        {
                            if (gsdModule.Index == gsdIndex)
                                return gsdModule.Reference;
                        }
                    }
                }
                else
                {
                    int separator = module.moduleID.IndexOf("_");
                    // An underscore at position 0 is not accepted as a separator.
                    if (separator > 0)
                    {
                        string refText = module.moduleID.Substring(separator + 1);
                        ushort moduleRef = 0;
                        if (ushort.TryParse(refText, out moduleRef))
                            return moduleRef;
                    }
                }
            }
            return -1L;
        }

        /// <summary>
        /// Rows are built in a fixed order: device-related GSD messages, then device-level status
        /// messages and raw manufacturer entries in arrival order. All module nodes come last,
        /// sorted by module number. Module nodes are created on first use by GetModuleNode, so only
        /// modules that have some entry appear.
        /// </summary>
        private List<DiagNode> CreateNodes(ExtDiag diag)
        {
            bool hasModuleStatus = false;
            List<DiagNode> nodes = new List<DiagNode>();
            SortedDictionary<int, DiagNode> moduleDiags = new SortedDictionary<int, DiagNode>();

            if (diag.deviceRelated != null && gsd != null)
            {
                List<DiagMessage> deviceMessages = DiagMessageFactory.GetMessages(gsd, diag.deviceRelated);
                AddDeviceMessages(nodes, deviceMessages);
            }

            foreach (ExtDiagnosisStatus status in diag.status)
            {
                // Type 1 messages go under the module node when slot_number is above 0, and are
                // added as root rows otherwise.
                if (status.status_type == 1)
                {
                    StatusMessage statusMessage = new StatusMessage(status);
                    List<DiagMessage> messages = statusMessage.GetResourceTxt(gsd);
                    if (status.slot_number > 0)
                    {
                        DiagNode moduleNode = GetModuleNode(status.slot_number, moduleDiags);
                        AddModuleMessages("Status Message", messages, moduleNode);
                    }
                    else
                    {
                        AddDeviceMessages(nodes, messages);
                    }
                }
                else if (status.status_type == 2)
                {
                    // Records that module status was reported, so the identifier-based "Diagnosis
                    // available" marks further down are skipped.
                    hasModuleStatus = true;
                    ModuleStatus moduleStatus = new ModuleStatus(status);
                    foreach (ModuleStatus.ModuleStatusEntry entry in moduleStatus.Entries)
                    {
                        DiagNode moduleNode = GetModuleNode(entry.ModuleNr, moduleDiags);
                        moduleNode.AddChild(new DiagNode("Module Status", entry.Status, diagTreeModel, moduleNode));
                    }
                }
                else if (status.status_type == 7)
                {
                    DiagNode moduleNode = GetModuleNode(status.slot_number, moduleDiags);
                    // Only the low two bits of byte 3 are read: 1 gives "Save" and 3 gives
                    // "Restore", and any other value leaves the text empty. For example, 0x05 & 3
                    // = 1 gives "Save".
                    uint iParCommand = status.Status_Data_Description[3];
                    string iParText = "";
                    if ((iParCommand & 3u) == 1u)
                        iParText = "Save";
                    else if ((iParCommand & 3u) == 3u)
                        iParText = "Restore";
                    moduleNode.AddChild(new DiagNode("iPar", iParText, diagTreeModel, moduleNode));
                }
                else if (status.status_type >= 32 && status.status_type <= 125)
                {
                    StatusMessage statusMessage = new StatusMessage(status);
                    List<DiagMessage> messages = statusMessage.GetResourceTxt(gsd);
                    string rawData = CreateIECArray<byte>(status.Status_Data_Description);
                    string title = string.Format("Status type={0} (Manufacturer Specific)", status.status_type);
                    if (status.slot_number > 0)
                    {
                        DiagNode moduleNode = GetModuleNode(status.slot_number, moduleDiags);
                        if (messages.Count > 0)
                            AddModuleMessages("Status Message", messages, moduleNode);
                        else
                            moduleNode.AddChild(new DiagNode(title, rawData, diagTreeModel, moduleNode));
                    }
                    else if (messages.Count > 0)
                    {
                        AddDeviceMessages(nodes, messages);
                    }
                    else
                    {
                        nodes.Add(new DiagNode(title, rawData, diagTreeModel, diagTreeModel.Sentinel));
                    }
                }
            }

            // Fills the module node's value column instead of adding a child, and creates the
            // module node if it does not exist yet.
            if (!hasModuleStatus && diag.identDiag != null)
            {
                foreach (int moduleNr in diag.identDiag.diagEntries)
                    GetModuleNode(moduleNr, moduleDiags).value = "Diagnosis available";
            }

            foreach (ExtDiagnosisAlarm alarm in diag.alarms)
            {
                // Each alarm gets a module node for its slot, including slot 0, which is shown as
                // "Module 0:".
                DiagNode moduleNode = GetModuleNode(alarm.slot_number, moduleDiags);
                if (alarm.Alarm_Type == 1)
                {
                    DiagnosisAlarm diagnosisAlarm = new DiagnosisAlarm(alarm);
                    List<DiagMessage> messages = diagnosisAlarm.GetResourceTxt(gsd);
                    string specifier = string.Empty;
                    // Specifier values other than 1 to 3 leave the value column empty.
                    switch (alarm.Alarm_Specifier)
                    {
                        case 1:
                            specifier = "Fault occured and slot is disturbed";
                            break;
                        case 2:
                            specifier = "Fault disappeared and slot is ok";
                            break;
                        case 3:
                            specifier = "One Fault disappeared and slot is still disturbed";
                            break;
                    }
                    DiagNode alarmNode = new DiagNode(
                        string.Format("Diagnosis Alarm (SequenceNr: {0}, {1})", alarm.Sequence_Number, alarm.Additional_Acknowledge ? "Acknowledge required" : "No acknowledge"),
                        specifier, diagTreeModel, moduleNode);
                    moduleNode.AddChild(alarmNode);
                    // The resource texts become children of the alarm row, not of the module row.
                    AddModuleMessages("   ", messages, alarmNode);
                }
                else
                {
                    string alarmText = string.Empty;
                    switch (alarm.Alarm_Type)
                    {
                        case 2:
                            alarmText = "Process Alarm";
                            break;
                        case 3:
                            alarmText = "Pull Alarm";
                            break;
                        case 4:
                            alarmText = "Plug Alarm";
                            break;
                        case 5:
                            alarmText = "Status Alarm";
                            break;
                        case 6:
                            alarmText = "Update Alarm";
                            break;
                        default:
                            alarmText = "type = " + alarm.Alarm_Type.ToString();
                            break;
                    }
                    moduleNode.AddChild(new DiagNode("Alarm", alarmText, diagTreeModel, moduleNode));
                }
            }

            foreach (ChannelRelatedDiag channelDiag in diag.channelDiags)
            {
                long moduleRef = GetModuleRef(channelDiag);
                // Called for its effect: it fills diagTxt and diagHelp on channelDiag, and those
                // fields are read below.
                channelDiag.GetResourceTxt(gsd, moduleRef);
                DiagNode moduleNode = GetModuleNode(channelDiag.Identifier_Number, moduleDiags);
                string channelName = string.Format("Channel {0}", channelDiag.Channel_Number);
                moduleNode.AddChild(new DiagNode(channelName, channelDiag.diagTxt, diagTreeModel, moduleNode));
                if (!string.IsNullOrEmpty(channelDiag.diagHelp))
                    moduleNode.AddChild(new DiagNode("", channelDiag.diagHelp, diagTreeModel, moduleNode));
            }

            // SortedDictionary enumerates in ascending key order, so the module rows come out
            // sorted by module number.
            nodes.AddRange(moduleDiags.Values);
            return nodes;
        }

        /// <summary>
        /// Root rows whose message text is in the name column and whose help text is in the value
        /// column, unlike module messages, which put the text in the value column.
        /// </summary>
        private void AddDeviceMessages(List<DiagNode> nodes, List<DiagMessage> messages)
        {
            foreach (DiagMessage message in messages)
            {
                DiagNode node = new DiagNode(message.diagTxt, message.diagHelp, diagTreeModel, diagTreeModel.Sentinel);
                nodes.Add(node);
            }
        }

        /// <summary>
        /// Adds a row with the given name and the message text, and a further unnamed row for the
        /// help text only when it is non-empty.
        /// </summary>
        private void AddModuleMessages(string name, List<DiagMessage> messages, DiagNode moduleDiagNode)
        {
            foreach (DiagMessage message in messages)
            {
                moduleDiagNode.AddChild(new DiagNode(name, message.diagTxt, diagTreeModel, moduleDiagNode));
                if (!string.IsNullOrEmpty(message.diagHelp))
                    moduleDiagNode.AddChild(new DiagNode("", message.diagHelp, diagTreeModel, moduleDiagNode));
            }
        }

        /// <summary>
        /// Get-or-create by module number. A new node is only stored in the dictionary; it reaches
        /// the table only after CreateNodes returns it and DisplayDiagNodes adds it as a root node.
        /// </summary>
        private DiagNode GetModuleNode(int moduleNr, SortedDictionary<int, DiagNode> moduleDiags)
        {
            DiagNode node = null;
            if (!moduleDiags.TryGetValue(moduleNr, out node))
            {
                node = new DiagNode(string.Format("Module {0}:", moduleNr), "", diagTreeModel, diagTreeModel.Sentinel);
                moduleDiags[moduleNr] = node;
            }
            return node;
        }

        /// <summary>
        /// Formats each element as hex with at least two digits. For example, {0x01, 0xAB} gives
        /// "[0x01, 0xAB]" and an empty array gives "[]".
        /// </summary>
        internal static string CreateIECArray<T>(T[] data) where T : IConvertible
        {
            StringBuilder sb = new StringBuilder();
            sb.Append("[");
            for (int i = 0; i < data.Length; i++)
            {
                sb.AppendFormat("0x{0:X2}", data[i]);
                if (i < data.Length - 1)
                    sb.Append(", ");
            }
            sb.Append("]");
            return sb.ToString();
        }

        public void Reload()
        {
        }

        public void Save(bool bCommit)
        {
        }

        public void UpdateParameter(IParameter parameter, IDataElement dataelement, string[] path)
        {
        }

        /// <summary>
        /// Disposes the designer container along with the control.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
                components.Dispose();
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the layout: panel1 holds the read-only status, master address and ident number
        /// boxes with their labels, and panel2 holds the read-only, header-less diagnosis table.
        /// Sizes, positions and texts come from the resource file.
        /// </summary>
        private void InitializeComponent()
        {
            components = new Container();
            ComponentResourceManager resources = new ComponentResourceManager(typeof(DiagMessageControl));
            _diagTable = new TreeTableView();
            _stationStatusLabel = new Label();
            _stationStatusTextBox = new TextBox();
            _masterAddressLabel = new Label();
            _masterAddressTextBox = new TextBox();
            _identNrLabel = new Label();
            _identNrTextBox = new TextBox();
            _extDiagLabel = new Label();
            panel1 = new Panel();
            panel2 = new Panel();
            panel1.SuspendLayout();
            panel2.SuspendLayout();
            SuspendLayout();
            // 
            // _diagTable
            // 
            _diagTable.AllowColumnReorder = false;
            _diagTable.AutoRestoreSelection = false;
            resources.ApplyResources(_diagTable, "_diagTable");
            ((Control)_diagTable).BackColor = SystemColors.Window;
            _diagTable.BorderStyle = BorderStyle.Fixed3D;
            _diagTable.DoNotShrinkColumnsAutomatically = false;
            _diagTable.ForceFocusOnClick = false;
            _diagTable.GridLines = true;
            _diagTable.HeaderStyle = ColumnHeaderStyle.None;
            _diagTable.HideSelection = false;
            _diagTable.ImmediateEdit = true;
            _diagTable.Indent = 20;
            _diagTable.KeepColumnWidthsAdjusted = false;
            _diagTable.Model = null;
            _diagTable.MultiSelect = false;
            ((Control)_diagTable).Name = "_diagTable";
            _diagTable.NoSearchStrings = false;
            _diagTable.OnlyWhenFocused = false;
            _diagTable.OpenEditOnDblClk = true;
            _diagTable.ReadOnly = true;
            _diagTable.Scrollable = true;
            _diagTable.ShowLines = true;
            _diagTable.ShowPlusMinus = true;
            _diagTable.ShowRootLines = true;
            _diagTable.ToggleOnDblClk = false;
            // 
            // _stationStatusLabel
            // 
            resources.ApplyResources(_stationStatusLabel, "_stationStatusLabel");
            _stationStatusLabel.Name = "_stationStatusLabel";
            // 
            // _stationStatusTextBox
            // 
            resources.ApplyResources(_stationStatusTextBox, "_stationStatusTextBox");
            _stationStatusTextBox.Name = "_stationStatusTextBox";
            _stationStatusTextBox.ReadOnly = true;
            // 
            // _masterAddressLabel
            // 
            resources.ApplyResources(_masterAddressLabel, "_masterAddressLabel");
            _masterAddressLabel.Name = "_masterAddressLabel";
            // 
            // _masterAddressTextBox
            // 
            resources.ApplyResources(_masterAddressTextBox, "_masterAddressTextBox");
            _masterAddressTextBox.Name = "_masterAddressTextBox";
            _masterAddressTextBox.ReadOnly = true;
            // 
            // _identNrLabel
            // 
            resources.ApplyResources(_identNrLabel, "_identNrLabel");
            _identNrLabel.Name = "_identNrLabel";
            // 
            // _identNrTextBox
            // 
            resources.ApplyResources(_identNrTextBox, "_identNrTextBox");
            _identNrTextBox.Name = "_identNrTextBox";
            _identNrTextBox.ReadOnly = true;
            // 
            // _extDiagLabel
            // 
            resources.ApplyResources(_extDiagLabel, "_extDiagLabel");
            _extDiagLabel.Name = "_extDiagLabel";
            // 
            // panel1
            // 
            panel1.Controls.Add(_extDiagLabel);
            panel1.Controls.Add(_stationStatusLabel);
            panel1.Controls.Add(_identNrLabel);
            panel1.Controls.Add(_identNrTextBox);
            panel1.Controls.Add(_stationStatusTextBox);
            panel1.Controls.Add(_masterAddressLabel);
            panel1.Controls.Add(_masterAddressTextBox);
            resources.ApplyResources(panel1, "panel1");
            panel1.Name = "panel1";
            // 
            // panel2
            // 
            panel2.Controls.Add(_diagTable);
            resources.ApplyResources(panel2, "panel2");
            panel2.Name = "panel2";
            // 
            // DiagMessageControl
            // 
            resources.ApplyResources(this, "$this");
            AutoScaleMode = AutoScaleMode.Font;
            Controls.Add(panel2);
            Controls.Add(panel1);
            Name = "DiagMessageControl";
            panel1.ResumeLayout(false);
            panel1.PerformLayout();
            panel2.ResumeLayout(false);
            ResumeLayout(false);
        }
    }

    /// <summary>
    /// Plain holder for the watched diagnosis fields. Each setter stores the value and raises
    /// PropertyChanged with the property name, even when the value is unchanged.
    /// </summary>
    internal class DiagModel : INotifyPropertyChanged
    {
        private Status1 status1;

        internal Status1 Status1
        {
            get { return status1; }
            set
            {
                status1 = value;
                NotifyPropertyChanged("Status1");
            }
        }

        private Status2 status2;

        internal Status2 Status2
        {
            get { return status2; }
            set
            {
                status2 = value;
                NotifyPropertyChanged("Status2");
            }
        }

        private byte status3;

        internal byte Status3
        {
            get { return status3; }
            set
            {
                status3 = value;
                NotifyPropertyChanged("Status3");
            }
        }

        private byte masterAddr;

        internal byte MasterAddr
        {
            get { return masterAddr; }
            set
            {
                masterAddr = value;
                NotifyPropertyChanged("MasterAddr");
            }
        }

        private byte identNrHigh;

        internal byte IdentNrHigh
        {
            get { return identNrHigh; }
            set
            {
                identNrHigh = value;
                NotifyPropertyChanged("IdentNrHigh");
            }
        }

        private byte identNrLow;

        internal byte IdentNrLow
        {
            get { return identNrLow; }
            set
            {
                identNrLow = value;
                NotifyPropertyChanged("IdentNrLow");
            }
        }

        private byte extDiagLen;

        internal byte ExtDiagLen
        {
            get { return extDiagLen; }
            set
            {
                extDiagLen = value;
                NotifyPropertyChanged("ExtDiagLen");
            }
        }

        private byte[] extDiag;

        internal byte[] ExtDiag
        {
            get { return extDiag; }
            set
            {
                extDiag = value;
                NotifyPropertyChanged("ExtDiag");
            }
        }

        #region INotifyPropertyChanged Member

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// No event is raised while EnableEvents is false or while no handler is attached.
        /// </summary>
        protected void NotifyPropertyChanged(string info)
        {
            if (PropertyChanged != null && EnableEvents)
                PropertyChanged(this, new PropertyChangedEventArgs(info));
        }

        private bool _bEnableEvents = true;

        public bool EnableEvents
        {
            get { return _bEnableEvents; }
            set { _bEnableEvents = value; }
        }

        /// <summary>
        /// Returns the three status fields on three lines for text output.
        /// </summary>
        internal string GetMessage()
        {
            return string.Format("s1: = {0}\ns2: = {1}\ns3: = {2}\n", status1, status2, status3);
        }

        #endregion
    }

    /// <summary>
    /// Read-only table row. The name is fixed at construction, while value stays writable so
    /// CreateNodes can mark a module as having diagnosis.
    /// </summary>
    internal class DiagNode : AbstractTreeNode
    {
        private readonly string name;
        internal string value;

        public DiagNode(string name, string value, ITreeTableModel treeTableModel, ITreeTableNode parent)
            : base(treeTableModel, parent)
        {
            this.name = name;
            this.value = value;
        }

        /// <summary>
        /// Column indexes other than 0 and 1 give an empty string.
        /// </summary>
        public override object GetValue(int nColumnIndex)
        {
            switch (nColumnIndex)
            {
                case 0:
                    return name;
                case 1:
                    return value;
                default:
                    return string.Empty;
            }
        }

        /// <summary>
        /// Ignores edits, which fits the table being set read-only.
        /// </summary>
        public override void SetValue(int nColumnIndex, object value)
        {
        }
    }

    /// <summary>
    /// Base tree row that keeps its children in a list and raises the model's Inserted and Removed
    /// events, so a view bound to the model follows changes.
    /// </summary>
    public abstract class AbstractTreeNode : ITreeTableNode
    {
        protected ITreeTableModel _model;

        protected ITreeTableNode _parent;
        public abstract object GetValue(int nColumnIndex);

        public abstract void SetValue(int nColumnIndex, object value);

        protected List<ITreeTableNode> _children = new List<ITreeTableNode>();

        protected AbstractTreeNode(ITreeTableModel treeTableModel, ITreeTableNode parent)
        {
            _model = treeTableModel;
            _parent = parent;
        }

        protected AbstractTreeNode()
        {
            ;
        }

        /// <summary>
        /// Overwrites the child's model and parent with this node's, so the parent given to the
        /// child's constructor is replaced. A DiagNode argument selects this overload.
        /// </summary>
        public void AddChild(AbstractTreeNode child)
        {
            child._model = _model;
            child._parent = this;
            AddChild((ITreeTableNode) child);
        }

        public void AddChild(ITreeTableNode child)
        {
            _children.Add(child);

            // The index is found after the add with IndexOf, so if the same child was already
            // present, the event reports its first position.
            TreeTableModelEventArgs e = new TreeTableModelEventArgs(this, GetIndex(child), child);
            _model.RaiseInserted(e);
        }

        /// <summary>
        /// Sets the model and parent the same way as AddChild, but inserts at the given position.
        /// </summary>
        public void InsertChild(int index, AbstractTreeNode child)
        {
            child._model = _model;
            child._parent = this;
            _children.Insert(index, child);

            TreeTableModelEventArgs e = new TreeTableModelEventArgs(this, GetIndex(child), child);
            _model.RaiseInserted(e);
        }

        /// <summary>
        /// Does nothing and raises no event when the node is not a child. Otherwise it removes the
        /// first occurrence and reports the index it had.
        /// </summary>
        internal void RemoveChild(ITreeTableNode child)
        {
            int index = GetIndex(child);
            if (index >= 0)
            {
                _children.Remove(child);

                TreeTableModelEventArgs e = new TreeTableModelEventArgs(this, index, child);
                _model.RaiseRemoved(e);
            }
        }

        public bool HasChildren
        {
            get { return ChildCount > 0; }
        }

        public int ChildCount
        {
            get { return _children.Count; }
        }

        /// <summary>
        /// An index outside 0 to ChildCount-1 throws, as the List indexer does.
        /// </summary>
        public ITreeTableNode GetChild(int nIndex)
        {
            return _children[nIndex];
        }

        public int GetIndex(ITreeTableNode node)
        {
            return _children.IndexOf(node);
        }

        /// <summary>
        /// No cell is editable unless a subclass overrides this.
        /// </summary>
        public virtual bool IsEditable(int nColumnIndex)
        {
            return false;
        }

        public ITreeTableNode Parent
        {
            get { return _parent; }
        }

        /// <summary>
        /// Leaves the child order unchanged.
        /// </summary>
        public void SwapChildren(int nIndex1, int nIndex2)
        {
        }
    }
}

/*
 * Shows the IED report rows of one device as a grid in the device editor, with two buttons that
 * generate disable and diagnostic variables. The constructor binds the grid to an adapter for
 * IedReportsBinding and creates one VariableGenerator for each kind. It also registers the grid
 * with an online-mode manager and a user-status manager, and the public methods pass editor
 * requests straight to the grid. A click on a data cell stores that cell so the grid's custom
 * button can hand it to the node provider when a report is added. Each generate handler saves the
 * editor, runs its generator and reloads; the diagnostic handler first makes sure a RepDiagnostics
 * GVL exists.
 */
using System;
using System.Windows.Forms;
using PELTELOR.ElreVia.DeviceEditor;
using MMS.Client.IEDs.Bindings;
using CodeBaseUI.Grid;
using MMS.Client.Nodes;
using CodeBase.Mappings;
using CodeBase.Helper;
using CodeObject;
using CodeBaseUI.OnlineMode;
using System.Globalization;
using CodeBaseUI.ControlUserStatus;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceObject;
using System.ComponentModel;
using System.Drawing;

namespace MMS.Client.IEDs.ModulePages
{
    public class IedReportsControl : UserControl
    {
        /// <summary>
        /// Title of the add-node window, formatted with the invariant culture.
        /// </summary>
        readonly string addReportWindowName = string.Format(CultureInfo.InvariantCulture, Strings.AddNodeWindow, "Report");
        private readonly VariableGenerator disableVariableGenerator;
        private readonly VariableGenerator diagnosticVariableGenerator;
        private readonly OnlineControlsManager onlineControlsMgr = new OnlineControlsManager();
        private readonly ControlUserStatusManager controlUserStatusMgr;
        /// <summary>
        /// Last data cell clicked. It is null until a data cell is clicked, and a header click does
        /// not replace it.
        /// </summary>
        private DataGridViewCell DataGridViewCellClicked { get; set; }
        private DeviceDataGrid ReportsDatagrid;
        private readonly IMetaObjectStub deviceStub;
        private readonly IDeviceEditorFrame deviceEditorFrame;

        private IContainer components;
        private TableLayoutPanel tableLayoutPanel1;
        private TableLayoutPanel tableLayoutPanel2;
        private Button button2;
        private Button button1;

        public IedReportsControl(IDeviceEditorFrame deviceEditorFrame)
        {
            // Creates ReportsDatagrid and both buttons before the code below uses them.
            InitializeComponent();

            // Rejects a null frame before its first use, which is the GetDeviceObject call on the
            // next line.
            CommunityToolkit.Diagnostics.Guard.IsNotNull(deviceEditorFrame, nameof(deviceEditorFrame));
            this.deviceStub = deviceEditorFrame.GetDeviceObject(false).ToStub();

            var dataAdapter = AP.Deps.DeviceAdapterFactory.Create(typeof(IedReportsBinding));
            this.deviceEditorFrame = deviceEditorFrame;
            var editor = this.deviceEditorFrame.Editor;
            // Disable variables always get the fixed type BOOL.
            this.disableVariableGenerator = new VariableGenerator(editor, "Disables", "DISABLE", "BOOL");
            // The type of the diagnostic variables is not fixed. It is read through the adapter as
            // the custom tag RepDiagnosticVarType for the device object open in the editor, and
            // then passed to the diagnostic generator.
            var rv = dataAdapter.GetCustomTag(typeof(IedReportsBinding), (IDeviceObject)editor.GetObjectToRead().Object, "RepDiagnosticVarType");
            this.diagnosticVariableGenerator = new VariableGenerator(editor, "RepDiagnostics", "REPDG", rv);

            var devObjGuid = editor.ObjectGuid;
            this.ReportsDatagrid.Setup(dataAdapter, editor.ProjectHandle, devObjGuid, false, true, true);
            this.onlineControlsMgr.AddHandler(new OnlineDeviceDataGridHandler(this.ReportsDatagrid));

            // The user-status manager is keyed by the device object's guid and this control's full
            // type name.
            this.controlUserStatusMgr = new ControlUserStatusManager(devObjGuid, this.GetType().FullName);
            this.controlUserStatusMgr.AddHandler(new DeviceDataGridUserStatusHandler(this.ReportsDatagrid));

            ReportsDatagrid.CustomButtonClickHandler += OnButtonClick;
            ReportsDatagrid.CellClick += CellClicked;
        }

        public System.Collections.Generic.IList<Control> OnlineModeExcludeList
        {
            get { return onlineControlsMgr.Controls; }
        }

        public void UpdateOnlineMode(bool isOnline)
        {
            onlineControlsMgr.UpdateOnlineMode(isOnline);
        }

        public void Reload()
        {
            this.ReportsDatagrid.Reload();
            // Status is restored only after the grid has reloaded, so it applies to the newly
            // loaded rows.
            controlUserStatusMgr.RestoreAll();
        }

        public void Save()
        {
            this.ReportsDatagrid.Save();
        }

        public bool CanSelectPosition(long position, int length)
        {
            return this.ReportsDatagrid.CanSelectPosition(position, length);
        }

        public void SelectPosition(long position, int length)
        {
            this.ReportsDatagrid.SelectPosition(position, length);
        }

        public bool CanExecuteStandardCommand(Guid commandGuid)
        {
            return this.ReportsDatagrid.CanExecuteStandardCommand(commandGuid);
        }

        public void ExecuteStandardCommand(Guid commandGuid)
        {
            this.ReportsDatagrid.ExecuteStandardCommand(commandGuid);
        }

        private void CellClicked(object sender, DataGridViewCellEventArgs e)
        {
            // A negative index means a row or column header was clicked, and such clicks leave the
            // stored cell unchanged.
            if (e.RowIndex >= 0 && e.ColumnIndex >= 0)
            {
                DataGridViewCellClicked = ReportsDatagrid[e.ColumnIndex, e.RowIndex];
            }
        }

        private void OnButtonClick(object sender, EventArgs e)
        {
            // Builds the tree with CreateLN0TreeView, where the mappings page uses
            // CreateLNTreeView. The stored cell, which is null if no data cell was clicked, is
            // passed along with Report.
            var treeView = AP.Deps.NodeProvider.CreateLN0TreeView(this.deviceStub);
            var userWindow = new AddNodeWindow(treeView, this.addReportWindowName, true);
            AP.Deps.NodeProvider.AddNode(userWindow, this.ReportsDatagrid, DataGridViewCellClicked, "Report");
        }

        private void OnGenerateDisableVariablesClick(object sender, EventArgs e)
        {
            // Pending grid edits are saved before generation and the editor is reloaded after it,
            // so generation works on stored data and the page then shows the result.
            this.deviceEditorFrame.Editor.Save(true);
            // Reads the names from the VariableName column of the report rows.
            this.disableVariableGenerator.GenerateVariables(typeof(IedReportsBinding), "VariableName");
            this.deviceEditorFrame.Editor.Reload();
        }

        private void OnGenerateDiagnosticVariablesClick(object sender, EventArgs e)
        {
            // The UserGVLs folder of the active application is looked up on every click, but it is
            // used only when the RepDiagnostics GVL does not exist yet and must be created.
            var gvlFolder = FolderHelper.FindFolder(Finder.GetActiveApplication(deviceStub.ProjectHandle), "UserGVLs");
            if (!Finder.ExistsGvlFrom(deviceStub, "RepDiagnostics"))
            {
                GvlHelper.CreateGvl("RepDiagnostics", gvlFolder);
            }
            // After the GVL check, the handler follows the same save, generate and reload order as
            // the disable handler, this time using the DiagnosticVariableName column.
            this.deviceEditorFrame.Editor.Save(true);
            this.diagnosticVariableGenerator.GenerateVariables(typeof(IedReportsBinding), "DiagnosticVariableName");
            this.deviceEditorFrame.Editor.Reload();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the layout: the outer table holds the grid in row 0 and an inner table in row 1.
        /// The inner table has button1 (disable variables) in column 0 and button2 (diagnostic
        /// variables) in column 1, and ApplyResources takes sizes and texts from the resource file.
        /// </summary>
        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(IedReportsControl));
            this.tableLayoutPanel1 = new TableLayoutPanel();
            this.ReportsDatagrid = new DeviceDataGrid();
            this.tableLayoutPanel2 = new TableLayoutPanel();
            this.button2 = new Button();
            this.button1 = new Button();
            this.tableLayoutPanel1.SuspendLayout();
            ((ISupportInitialize)this.ReportsDatagrid).BeginInit();
            this.tableLayoutPanel2.SuspendLayout();
            this.SuspendLayout();
            // 
            // tableLayoutPanel1
            // 
            this.tableLayoutPanel1.BackColor = Color.White;
            resources.ApplyResources(this.tableLayoutPanel1, "tableLayoutPanel1");
            this.tableLayoutPanel1.Controls.Add(this.ReportsDatagrid, 0, 0);
            this.tableLayoutPanel1.Controls.Add(this.tableLayoutPanel2, 0, 1);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            // 
            // ReportsDatagrid
            // 
            this.ReportsDatagrid.BackgroundColor = Color.White;
            this.ReportsDatagrid.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            resources.ApplyResources(this.ReportsDatagrid, "ReportsDatagrid");
            this.ReportsDatagrid.Name = "ReportsDatagrid";
            // 
            // tableLayoutPanel2
            // 
            resources.ApplyResources(this.tableLayoutPanel2, "tableLayoutPanel2");
            this.tableLayoutPanel2.Controls.Add(this.button2, 1, 0);
            this.tableLayoutPanel2.Controls.Add(this.button1, 0, 0);
            this.tableLayoutPanel2.Name = "tableLayoutPanel2";
            // 
            // button2
            // 
            resources.ApplyResources(this.button2, "button2");
            this.button2.Name = "button2";
            this.button2.UseVisualStyleBackColor = true;
            this.button2.Click += new EventHandler(this.OnGenerateDiagnosticVariablesClick);
            // 
            // button1
            // 
            resources.ApplyResources(this.button1, "button1");
            this.button1.Name = "button1";
            this.button1.UseVisualStyleBackColor = true;
            this.button1.Click += new EventHandler(this.OnGenerateDisableVariablesClick);
            // 
            // IedReportsControl
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(this.tableLayoutPanel1);
            this.Name = "IedReportsControl";
            this.tableLayoutPanel1.ResumeLayout(false);
            ((ISupportInitialize)this.ReportsDatagrid).EndInit();
            this.tableLayoutPanel2.ResumeLayout(false);
            this.ResumeLayout(false);
        }
    }
}

/*
 * Shows the IED mapping rows of one device as a grid in the device editor, with a button that
 * generates quality variables. The constructor binds the grid to an adapter for IedMappingBinding
 * and registers it with an online-mode manager and a user-status manager. The public methods pass
 * editor requests straight to the grid: reload, save, selection, standard commands and online
 * mode. A click on a data cell stores that cell, and the grid's custom button hands it to the node
 * provider when a data attribute is added. Quality generation saves the editor, runs the variable
 * generator and then reloads.
 */
using System;
using PELTELOR.ElreVia.Core.Objects;
using System.Windows.Forms;
using PELTELOR.ElreVia.DeviceEditor;
using MMS.Client.IEDs.Bindings;
using CodeBaseUI.Grid;
using MMS.Client.Nodes;
using CodeBaseUI.OnlineMode;
using System.Globalization;
using CodeBaseUI.ControlUserStatus;
using CodeBase.Mappings;
using CodeObject;
using System.ComponentModel;
using System.Drawing;

namespace MMS.Client.IEDs.ModulePages
{
    public class IedMappingsControl : UserControl
    {
        /// <summary>
        /// Last data cell clicked. It is null until a data cell is clicked, and a header click does
        /// not replace it.
        /// </summary>
        private DataGridViewCell DataGridViewCellClicked { get; set; }
        private DeviceDataGrid MappingDatagrid;
        private readonly IMetaObjectStub deviceStub;
        private readonly OnlineControlsManager onlineControlsMgr = new OnlineControlsManager();
        private readonly ControlUserStatusManager controlUserStatusMgr;

        /// <summary>
        /// Title of the add-node window, built from the resource format string with
        /// culture-invariant formatting.
        /// </summary>
        readonly string addDataAttributeWindowName = string.Format(CultureInfo.InvariantCulture, Strings.AddNodeWindow, "Data Attribute");
        private readonly IDeviceEditorFrame deviceEditorFrame;
        private readonly VariableGenerator variableGenerator;

        private IContainer components;
        private TableLayoutPanel tableLayoutPanel1;
        private Button GenerateQualityVariable;

        public IedMappingsControl(IDeviceEditorFrame deviceEditorFrame)
        {
            // Runs first so that MappingDatagrid exists before Setup and the event subscriptions
            // below use it.
            InitializeComponent();

            // Rejects a null frame before its first use, which is the GetDeviceObject call on the
            // next line.
            CommunityToolkit.Diagnostics.Guard.IsNotNull(deviceEditorFrame, nameof(deviceEditorFrame));
            this.deviceEditorFrame = deviceEditorFrame;
            deviceStub = deviceEditorFrame.GetDeviceObject(false).ToStub();

            var dataAdapter = AP.Deps.DeviceAdapterFactory.Create(typeof(IedMappingBinding));
            var editor = deviceEditorFrame.Editor;
            this.variableGenerator = new VariableGenerator(editor, "Qualities", "QUALITY", "LibDataTypes.QUALITY");

            var devObjGuid = editor.ObjectGuid;
            this.MappingDatagrid.Setup(dataAdapter, editor.ProjectHandle, devObjGuid, false, true, true);
            this.onlineControlsMgr.AddHandler(new OnlineDeviceDataGridHandler(this.MappingDatagrid));

            // The user-status manager is keyed by the device object's guid and this control's full
            // type name.
            this.controlUserStatusMgr = new ControlUserStatusManager(devObjGuid, this.GetType().FullName);
            this.controlUserStatusMgr.AddHandler(new DeviceDataGridUserStatusHandler(this.MappingDatagrid));

            MappingDatagrid.CustomButtonClickHandler += OnButtonClick;
            MappingDatagrid.CellClick += CellClick;
        }

        public void Reload()
        {
            this.MappingDatagrid.Reload();
            // Status is restored only after the grid has reloaded, so it applies to the newly
            // loaded rows.
            this.controlUserStatusMgr.RestoreAll();
        }

        public void Save()
        {
            this.MappingDatagrid.Save();
        }

        public void UpdateOnlineMode(bool isOnline)
        {
            onlineControlsMgr.UpdateOnlineMode(isOnline);
        }

        public bool CanSelectPosition(long position, int length)
        {
            return this.MappingDatagrid.CanSelectPosition(position, length);
        }

        public void SelectPosition(long position, int length)
        {
            this.MappingDatagrid.SelectPosition(position, length);
        }

        public bool CanExecuteStandardCommand(Guid commandGuid)
        {
            return this.MappingDatagrid.CanExecuteStandardCommand(commandGuid);
        }

        public void ExecuteStandardCommand(Guid commandGuid)
        {
            this.MappingDatagrid.ExecuteStandardCommand(commandGuid);
        }

        public System.Collections.Generic.IList<Control> OnlineModeExcludeList
        {
            get { return onlineControlsMgr.Controls; }
        }

        private void CellClick(object sender, DataGridViewCellEventArgs e)
        {
            // A negative index means a row or column header was clicked, and such clicks leave the
            // stored cell unchanged.
            if (e.RowIndex >= 0 && e.ColumnIndex >= 0)
            {
                DataGridViewCellClicked = MappingDatagrid[e.ColumnIndex, e.RowIndex];
            }
        }

        private void OnButtonClick(object sender, EventArgs e)
        {
            var treeView = AP.Deps.NodeProvider.CreateLNTreeView(this.deviceStub);
            var userWindow = new AddNodeWindow(treeView, this.addDataAttributeWindowName, false);
            // The stored cell is passed as it is, so it is null if no data cell has been clicked
            // yet.
            AP.Deps.NodeProvider.AddNode(userWindow, this.MappingDatagrid, DataGridViewCellClicked, "DA");
        }

        private void OnGenerateQualityVariables(object sender, EventArgs e)
        {
            // Pending grid edits are saved before generation and the editor is reloaded after it,
            // so generation works on stored data and the page then shows the result.
            this.deviceEditorFrame.Editor.Save(true);
            this.variableGenerator.GenerateVariablesByMappingVariable(typeof(IedMappingBinding), "QualityVariable");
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
        /// Builds the layout: a table holds the grid in row 0 and the generate button in row 1.
        /// ApplyResources takes sizes and texts from the resource file, and the button's Click is
        /// wired to OnGenerateQualityVariables.
        /// </summary>
        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(IedMappingsControl));
            this.tableLayoutPanel1 = new TableLayoutPanel();
            this.MappingDatagrid = new DeviceDataGrid();
            this.GenerateQualityVariable = new Button();
            this.tableLayoutPanel1.SuspendLayout();
            ((ISupportInitialize)this.MappingDatagrid).BeginInit();
            this.SuspendLayout();
            // 
            // tableLayoutPanel1
            // 
            this.tableLayoutPanel1.BackColor = Color.White;
            resources.ApplyResources(this.tableLayoutPanel1, "tableLayoutPanel1");
            this.tableLayoutPanel1.Controls.Add(this.MappingDatagrid, 0, 0);
            this.tableLayoutPanel1.Controls.Add(this.GenerateQualityVariable, 0, 1);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            // 
            // MappingDatagrid
            // 
            this.MappingDatagrid.AllowUserToResizeRows = false;
            this.MappingDatagrid.BackgroundColor = Color.White;
            this.MappingDatagrid.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            resources.ApplyResources(this.MappingDatagrid, "MappingDatagrid");
            this.MappingDatagrid.Name = "MappingDatagrid";
            // 
            // GenerateQualityVariable
            // 
            resources.ApplyResources(this.GenerateQualityVariable, "GenerateQualityVariable");
            this.GenerateQualityVariable.Name = "GenerateQualityVariable";
            this.GenerateQualityVariable.UseVisualStyleBackColor = true;
            this.GenerateQualityVariable.Click += new EventHandler(this.OnGenerateQualityVariables);
            // 
            // IedMappingsControl
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(this.tableLayoutPanel1);
            this.Name = "IedMappingsControl";
            this.tableLayoutPanel1.ResumeLayout(false);
            ((ISupportInitialize)this.MappingDatagrid).EndInit();
            this.ResumeLayout(false);
        }
    }
}

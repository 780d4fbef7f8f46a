/*
 * Shows the client-connected mapping entries of the edited object in a DeviceDataGrid and
 * delegates reload, save, selection and standard commands to that grid. Two managers are attached
 * to the grid: one restricts it while the editor is online, and one restores the user's grid state
 * after each reload. The help URL points at the Mappings topic.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using CodeBaseUI.ControlUserStatus;
using CodeBaseUI.OnlineMode;
using DeviceBinding;
using Iec104.Server.Bindings;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.DeviceEditor;

namespace Iec104.Server.ModulePages
{
    public partial class ClientConnectedMappingControl : System.Windows.Forms.UserControl, IHasAssociatedOnlineHelpTopic
    {
        #region Fields (2)

        /// <summary>
        /// Keyed by the edited object's guid and this type's full name, so stored state is kept
        /// apart per object and per page type.
        /// </summary>
        private readonly ControlUserStatusManager _controlUserStatusMgr;
        /// <summary>
        /// Created with the field, so it exists before the constructor registers the grid handler.
        /// </summary>
        private readonly OnlineControlsManager _onlineControlsMgr = new OnlineControlsManager();

        #endregion Fields

        #region Constructors (1)

        public ClientConnectedMappingControl(IDeviceEditorFrame deviceEditorFrame)
        {
            InitializeComponent();

            var deviceAdapter = AP.Deps.DeviceAdapterFactory.Create();
            // Only the mapping binding is registered; the grid reads its rows through this
            // adapter.
            deviceAdapter.AddDeviceBindType(typeof(ClientConnectedMappingBinding));

            // Set up the data grid
            int projectHandle = deviceEditorFrame.Editor.ProjectHandle;
            // Unlike the data-link control, the grid is bound to the edited object itself, not to
            // its parent.
            Guid objectGuid = deviceEditorFrame.Editor.ObjectGuid;
            deviceDataGrid.Setup(deviceAdapter, projectHandle, objectGuid, false, true, true);          
            
            // Restrict access in readonly mode.
            _onlineControlsMgr.AddHandler(new OnlineDeviceDataGridHandler(deviceDataGrid));

            //Initialize and add handler for the data grid so that the user control/status info can be restored on editor reload.
            _controlUserStatusMgr = new ControlUserStatusManager(objectGuid, GetType().FullName);
            // The state recorded through this handler is restored in Reload, after the grid has
            // reloaded.
            _controlUserStatusMgr.AddHandler(new DeviceDataGridUserStatusHandler(deviceDataGrid));
        }

        #endregion Constructors

        #region Properties (1)

        public IList<System.Windows.Forms.Control> OnlineModeExcludeList
        {
            // Passed through from the online manager; the mapping page forwards it to the editor.
            get { return _onlineControlsMgr.Controls; }
        }

        #endregion Properties

        #region Methods (5)

        public void UpdateOnlineMode(bool isOnline)
        {
            // Forwarded to the online manager, which holds the grid handler added in the
            // constructor.
            _onlineControlsMgr.UpdateOnlineMode(isOnline);
        }

        public void Reload()
        {
            deviceDataGrid.Reload();
            // Restore runs after the grid reload so the saved user state is applied to the freshly
            // loaded rows.
            _controlUserStatusMgr.RestoreAll();
        }

        public void Save()
        {
            deviceDataGrid.Save();
        }

        public bool CanSelectPosition(long position, int length)
        {
            return deviceDataGrid.CanSelectPosition(position, length);
        }

        public void SelectPosition(long position, int length)
        {
            deviceDataGrid.SelectPosition(position, length);
        }

        public bool CanExecuteStandardCommand(Guid commandGuid)
        {
            // Command support is decided entirely by the grid.
            return deviceDataGrid.CanExecuteStandardCommand(commandGuid);
        }

        public void ExecuteStandardCommand(Guid commandGuid)
        {
            deviceDataGrid.ExecuteStandardCommand(commandGuid);
        }

        public string GetOnlineHelpKeyword()
        {
            return null;
        }

        [SuppressMessage("Microsoft.Design", "CA1055:UriReturnValuesShouldNotBeStrings", Justification = "The return type must be string to match interface implementation.")]
        public string GetOnlineHelpUrl()
        {
            // Same help file as the data-link page, topic Mappings.htm, formatted with the
            // invariant culture.
            return string.Format(CultureInfo.InvariantCulture, "{0}::/Mappings.htm", "Veltebex.Hadron.Iec104.Server.chm");
        }

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            // InitializeComponent here never assigns components, so it stays null and only
            // base.Dispose runs, which also disposes the grid as a child control.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #endregion Methods

        #region Component Designer generated code
        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.deviceDataGrid = new CodeBaseUI.Grid.DeviceDataGrid();
            ((System.ComponentModel.ISupportInitialize)(this.deviceDataGrid)).BeginInit();
            this.SuspendLayout();
            // 
            // deviceDataGrid
            // 
            this.deviceDataGrid.AllowUserToResizeRows = false;
            this.deviceDataGrid.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.deviceDataGrid.Dock = System.Windows.Forms.DockStyle.Fill;
            this.deviceDataGrid.Location = new System.Drawing.Point(0, 0);
            this.deviceDataGrid.Name = "deviceDataGrid";
            this.deviceDataGrid.Size = new System.Drawing.Size(150, 150);
            this.deviceDataGrid.TabIndex = 0;
            // 
            // ClientConnectedMappingControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.deviceDataGrid);
            this.Name = "ClientConnectedMappingControl";
            ((System.ComponentModel.ISupportInitialize)(this.deviceDataGrid)).EndInit();
            this.ResumeLayout(false);

        }
        #endregion
    }
}

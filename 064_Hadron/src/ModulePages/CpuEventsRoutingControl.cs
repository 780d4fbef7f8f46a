using static Hadron.AP;
using CodeBaseUI.ControlUserStatus;
using CodeBaseUI.Grid;
using CodeBaseUI.OnlineMode;
using DeviceBinding;
using CodeBus;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.DeviceEditor;

namespace Hadron.ModulePages
{
    /// <summary>
    /// Edit control for CPU events routing parameters.
    /// </summary>
    public class CpuEventsRoutingControl : UserControl, IHasAssociatedOnlineHelpTopic
    {
        /// <summary>
        /// Created at field initialisation, so it exists before the constructor registers the grid
        /// handler. It holds the controls that are disabled while online.
        /// </summary>
        private readonly OnlineControlsManager _onlineControlsMgr = new OnlineControlsManager();
        /// <summary>
        /// Assigned in the constructor rather than here, because its key needs the editor's object
        /// GUID.
        /// </summary>
        private readonly ControlUserStatusManager _controlUserStatusMgr;        
        private IContainer components;
        private TableLayoutPanel MainLayout;
        private DeviceDataGrid DeviceDataGrid;

        /// <summary>
        /// Initializes a new instance of the <see cref="CpuEventsRoutingControl"/> class.
        /// </summary>
        /// <param name="deviceEditorFrame">Device editor frame instance.</param>
        public CpuEventsRoutingControl(IDeviceEditorFrame deviceEditorFrame)
        {
            // Must run first: it creates DeviceDataGrid, which Setup and both handlers below use.
            InitializeComponent();

            // Get device adapter.
            IDeviceAdapter deviceAdapter = Deps.DeviceAdapterFactory.Create(typeof(Hadron.Bindings.CpuEventsRoutingBinding));

            // Get parent project and device editor objects handle and guid to initialize device adapter and data grid.
            IEditor editor = deviceEditorFrame.Editor;
            // The project handle and object GUID identify the device object the grid is bound to.
            // The same GUID also keys the user status manager.
            int projectHandle = editor.ProjectHandle;
            Guid parentObjectGuid = editor.ObjectGuid;

            // Setup device adapter and binding for control.
            DeviceDataGrid.Setup(deviceAdapter, projectHandle, parentObjectGuid, false, true, true);

            // Add handlers..
            this._onlineControlsMgr.AddHandler(new OnlineDeviceDataGridHandler(this.DeviceDataGrid));
            // The key is the object GUID plus this type's full name, so each device object keeps
            // its own stored grid status for this page.
            this._controlUserStatusMgr = new ControlUserStatusManager(parentObjectGuid, GetType().FullName);
            this._controlUserStatusMgr.AddHandler(new DeviceDataGridUserStatusHandler(this.DeviceDataGrid));
        }

        /// <summary>
        /// Gets the controls that must not be enabled in online mode.
        /// </summary>
        /// <value>The online mode exclude list.</value>
        public IList<Control> OnlineModeExcludeList
        {
            get
            {
                // The page passes this same list to the host, so both see one list.
                return this._onlineControlsMgr.Controls;
            }
        }

        /// <summary>
        /// Enables and disables all controls that depend on whether we are logged in or not.
        /// </summary>
        /// <param name="isOnline">True if logged in, False otherwise.</param>
        public void UpdateOnlineMode(bool isOnline)
        {
            // The grid handler is the only one registered, so online mode affects only the grid.
            _onlineControlsMgr.UpdateOnlineMode(isOnline);
        }

        #region Implementation of IHasAssociatedOnlineHelpTopic

        /// <summary>
        /// Gets the online help keyword.
        /// </summary>
        /// <returns>The keyword.</returns>
        public string GetOnlineHelpKeyword()
        {
            // We have no specific keyword.
            return null;
        }

        /// <summary>
        /// Gets the online help url.
        /// </summary>
        /// <returns>The url.</returns>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1055:UriReturnValuesShouldNotBeStrings", Justification = "The return type must be string to match interface implementation.")]
        public string GetOnlineHelpUrl()
        {
            const string CHM_FILE_NAME = "Veltebex.Hadron.chm";
            // Gives "Veltebex.Hadron.chm::/Events_Routing.htm". The "::/" part addresses a topic
            // inside the compiled help file.
            return string.Format(CultureInfo.InvariantCulture, "{0}::/Events_Routing.htm", CHM_FILE_NAME);
        }

        #endregion

        /// <summary>
        /// Reloads the control from the model.
        /// </summary>
        public void Reload()
        {
            DeviceDataGrid.Reload();
            // Runs after the grid reload, so the saved user status is applied to the reloaded
            // grid.
            _controlUserStatusMgr.RestoreAll();
        }

        /// <summary>
        /// Saves the control to the model.
        /// </summary>
        public void Save()
        {
            // Writes only the grid's values. The user status manager is not involved in saving.
            DeviceDataGrid.Save();
        }

        /// <summary>
        /// Determines whether highlight position.
        /// </summary>
        /// <param name="position">The position.</param>
        /// <param name="length">The length.</param>
        /// <returns>
        ///   <c>true</c> if this instance can select position; otherwise, <c>false</c>.
        /// </returns>
        public bool CanSelectPosition(long position, int length)
        {
            return this.DeviceDataGrid.CanSelectPosition(position, length);
        }

        /// <summary>
        /// Highlights the position.
        /// </summary>
        /// <param name="position">The item position.</param>
        /// <param name="length">The length of the item.</param>
        public void SelectPosition(long position, int length)
        {
            DeviceDataGrid.SelectPosition(position, length);
        }

        /// <summary>
        /// Determines whether this instance can execute standard command the specified command GUID.
        /// </summary>
        /// <param name="commandGuid">The command GUID.</param>
        /// <returns>
        ///   <c>true</c> if this instance can execute standard command the specified command GUID; otherwise, <c>false</c>.
        /// </returns>
        public bool CanExecuteStandardCommand(Guid commandGuid)
        {
            return this.DeviceDataGrid.CanExecuteStandardCommand(commandGuid);
        }

        /// <summary>
        /// Executes the standard command.
        /// </summary>
        /// <param name="commandGuid">The command GUID.</param>
        public void ExecuteStandardCommand(Guid commandGuid)
        {
            this.DeviceDataGrid.ExecuteStandardCommand(commandGuid);
        }

        #region Overridden Methods

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">True if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }

            // The base call disposes the child controls, including MainLayout and the grid inside
            // it.
            base.Dispose(disposing);
        }

        #endregion

        #region Component Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(CpuEventsRoutingControl));
            this.MainLayout = new TableLayoutPanel();
            this.DeviceDataGrid = new DeviceDataGrid();
            this.MainLayout.SuspendLayout();
            ((ISupportInitialize)(this.DeviceDataGrid)).BeginInit();
            this.SuspendLayout();
            // 
            // MainLayout
            // 
            resources.ApplyResources(this.MainLayout, "MainLayout");
            this.MainLayout.Controls.Add(this.DeviceDataGrid, 0, 0);
            this.MainLayout.Name = "MainLayout";
            // 
            // DeviceDataGrid
            // 
            this.DeviceDataGrid.AllowUserToResizeRows = false;
            this.DeviceDataGrid.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            resources.ApplyResources(this.DeviceDataGrid, "DeviceDataGrid");
            this.DeviceDataGrid.Name = "DeviceDataGrid";
            // 
            // CpuEventsRoutingControl
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(this.MainLayout);
            this.Name = "CpuEventsRoutingControl";
            this.MainLayout.ResumeLayout(false);
            ((ISupportInitialize)(this.DeviceDataGrid)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion
    }
}

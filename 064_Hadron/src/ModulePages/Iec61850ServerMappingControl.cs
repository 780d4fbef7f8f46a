using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using static Hadron.AP;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.DeviceEditor;
using Hadron.Bindings;
using CodeBaseUI.ControlUserStatus;
using CodeBaseUI.Grid;
using CodeBaseUI.OnlineMode;
using DeviceBinding;
using CodeBus;

namespace Hadron.ModulePages
{
    /// <summary>
    /// virtual values and status bits mapped in IEC 61850 server edit control.
    /// </summary>
    public class Iec61850ServerMappingControl : UserControl
    {
        /// <summary>
        /// Created at field initialisation, so it exists before the constructor registers the grid
        /// handler.
        /// </summary>
        private readonly OnlineControlsManager _onlineControlsMgr = new OnlineControlsManager();
        /// <summary>
        /// Assigned in the constructor, because its key needs the editor's object GUID.
        /// </summary>
        private readonly ControlUserStatusManager _controlUserStatusMgr;
        private IContainer components;
        private DeviceDataGrid deviceDataGrid;
        
        /// <summary>
        /// Initializes a new instance of the <see cref="Iec61850ServerMappingControl"/> class.
        /// </summary>
        /// <param name="deviceEditorFrame">Device editor frame instance.</param>
        public Iec61850ServerMappingControl(IDeviceEditorFrame deviceEditorFrame)
        {
            // Must run first: it creates deviceDataGrid, which Setup and the handlers below use.
            this.InitializeComponent();

            // Get device adapter.
            IDeviceAdapter deviceAdapter = Deps.DeviceAdapterFactory.Create();
            // The adapter is created without a binding, and the binding type is added before Setup
            // passes the adapter to the grid.
            deviceAdapter.AddDeviceBindType(typeof(Iec61850ServerMappingBinding));

            // Get parent project and device editor objects handle and guid to initialize device adapter and data grid.
            int projectHandle = deviceEditorFrame.Editor.ProjectHandle;
            // This GUID also keys the user status manager.
            Guid parentObjectGuid = deviceEditorFrame.Editor.ObjectGuid;

            // Setup device adapter and binding for control.
            this.deviceDataGrid.Setup(deviceAdapter, projectHandle, parentObjectGuid, false, true, true);

            // Add handlers.
            this._onlineControlsMgr.AddHandler(new OnlineDeviceDataGridHandler(this.deviceDataGrid));            
            // The key uses this type's full name. On the same device object, it differs from the
            // key of CpuEventsRoutingControl, so the two grids keep separate stored status.
            this._controlUserStatusMgr = new ControlUserStatusManager(parentObjectGuid, this.GetType().FullName);
            this._controlUserStatusMgr.AddHandler(new DeviceDataGridUserStatusHandler(this.deviceDataGrid));
        }

        /// <summary>
        /// Gets the controls that must not be enabled in online mode.
        /// </summary>
        /// <value>The online mode exclude list.</value>
        public IList<Control> OnlineModeExcludeList
        {
            get
            {
                // The page's exclude list comes from here.
                return this._onlineControlsMgr.Controls;
            }
        }

        /// <summary>
        /// Enables and disables all controls that depend on whether we are logged in or not.
        /// </summary>
        /// <param name="isOnline">True if logged in, False otherwise.</param>
        public void UpdateOnlineMode(bool isOnline)
        {
            // The grid handler is the only one registered, so only the grid is affected.
            _onlineControlsMgr.UpdateOnlineMode(isOnline);
        }

        /// <summary>
        /// Reloads the control from the model.
        /// </summary>
        public void Reload()
        {
            this.deviceDataGrid.Reload();
            // Runs after the grid reload, so the saved status is applied to the reloaded grid.
            this._controlUserStatusMgr.RestoreAll();
        }

        /// <summary>
        /// Saves the control to the model.
        /// </summary>
        public void Save()
        {
            // Writes only the grid's values. User status is not saved here.
            this.deviceDataGrid.Save();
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
            return this.deviceDataGrid.CanSelectPosition(position, length);
        }

        /// <summary>
        /// Highlights the position.
        /// </summary>
        /// <param name="position">The item position.</param>
        /// <param name="length">The length of the item.</param>
        public void SelectPosition(long position, int length)
        {
            this.deviceDataGrid.SelectPosition(position, length);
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
            return this.deviceDataGrid.CanExecuteStandardCommand(commandGuid);
        }

        /// <summary>
        /// Executes the standard command.
        /// </summary>
        /// <param name="commandGuid">The command GUID.</param>
        public void ExecuteStandardCommand(Guid commandGuid)
        {
            this.deviceDataGrid.ExecuteStandardCommand(commandGuid);
        }

        #region Overridden Methods

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">True if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }

            // The base call disposes child controls, including deviceDataGrid.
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
            this.deviceDataGrid = new DeviceDataGrid();
            ((ISupportInitialize)(this.deviceDataGrid)).BeginInit();
            this.SuspendLayout();
            // 
            // deviceDataGrid
            // 
            this.deviceDataGrid.AllowUserToResizeRows = false;
            this.deviceDataGrid.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.deviceDataGrid.Dock = DockStyle.Fill;
            this.deviceDataGrid.Location = new Point(0, 0);
            this.deviceDataGrid.Name = "deviceDataGrid";
            this.deviceDataGrid.Size = new Size(150, 150);
            this.deviceDataGrid.TabIndex = 0;
            // 
            // Iec61850ServerMappingControl
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(this.deviceDataGrid);
            this.Name = "CpuInternalPointsControl";
            ((ISupportInitialize)(this.deviceDataGrid)).EndInit();
            this.ResumeLayout(false);

        }
        #endregion
    }
}

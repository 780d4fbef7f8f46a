/*
 * Edits the engineering-conversion data of one device object through a single device data grid.
 * The constructor creates a device adapter for the engineering binding type and binds the grid to
 * the editor's project handle and object GUID. It then registers the grid with an online-mode
 * manager and a user-status manager. Reload refreshes the grid before restoring the saved user
 * status. Save, selection and standard commands go directly to the grid, and help is given as a
 * fixed topic in a compiled help file.
 */
#region Using Directives
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using CodeBaseUI.OnlineMode;
using CodeBaseUI.ControlUserStatus;
using PELTELOR.ElreVia.Core.OnlineHelp;
using CodeBaseUI.DeviceEditor;
using PELTELOR.ElreVia.DeviceEditor;
using CodeBaseUI.Common;
using CodeBaseUI.UpdateControl;
#endregion

namespace Hadron.ModulePages
{
    public class CpuEngineeringControl : UserControl, IHasAssociatedOnlineHelpTopic
    {
        #region Fields

        /// <summary>
        /// Receives the grid's handler in the constructor, and its Controls list is returned by
        /// OnlineModeExcludeList.
        /// </summary>
        private readonly OnlineControlsManager _onlineControlsMgr = new OnlineControlsManager();
        /// <summary>
        /// Keyed by the object GUID plus this type's full name, so the saved status stays per
        /// device object and per page type. It is assigned only in the constructor.
        /// </summary>
        private readonly ControlUserStatusManager _controlUserStatusMgr;
        #endregion

        #region OnlineMode Members


        public CpuEngineeringControl(IDeviceEditorFrame deviceEditorFrame)
        {
            // This must come first, because it creates deviceDataGrid, which every following step
            // uses.
            InitializeComponent();

            var deviceAdapter = AP.Deps.DeviceAdapterFactory.Create();
            // The binding type is registered before Setup, because the grid reads its device data
            // through this adapter.
            deviceAdapter.AddDeviceBindType(typeof(Bindings.CpuEngineeringBinding));

            var projectHandle = deviceEditorFrame.Editor.ProjectHandle;
            var objGuid = deviceEditorFrame.Editor.ObjectGuid;
            // The project handle is used only as a local here and goes straight into the grid
            // setup.
            deviceDataGrid.Setup(deviceAdapter, projectHandle, objGuid, false, true, true);

            // Setup Online mode manager
            _onlineControlsMgr.AddHandler(new OnlineDeviceDataGridHandler(deviceDataGrid));

            _controlUserStatusMgr = new ControlUserStatusManager(objGuid, GetType().FullName);
            _controlUserStatusMgr.AddHandler(new DeviceDataGridUserStatusHandler(deviceDataGrid));
        }



        /// <summary>
        /// Gets the list of controls on this panel which get disabled
        /// if the panel goes to online mode.
        /// </summary>
        public IList<Control> OnlineModeExcludeList
        {
            get { return _onlineControlsMgr.Controls; }
        }

        public void UpdateOnlineMode(bool isOnline)
        {
            _onlineControlsMgr.UpdateOnlineMode(isOnline);
        }

        #endregion

        #region IHasAssociatedOnlineHelpTopic Members

        public string GetOnlineHelpKeyword()
        {
            // No keyword is given; help is located only through GetOnlineHelpUrl.
            return null;
        }

        [SuppressMessage("Microsoft.Design", "CA1055:UriReturnValuesShouldNotBeStrings", Justification = "The return type must be string to match interface implementation.")]
        public string GetOnlineHelpUrl()
        {


            // The result has the form file::/page, which gives
            // Veltebex.Hadron.chm::/Engineering_Conversion.htm. Invariant culture keeps the string
            // independent of the user's locale.
            string helpFileName = "Veltebex.Hadron.chm";
            // Get topic
            string topic = string.Format(CultureInfo.InvariantCulture, "{0}::/Engineering_Conversion.htm", helpFileName);

            return topic;

        }

        #endregion

        #region Methods

        public void Reload()
        {
            deviceDataGrid.Reload();
            // User status is restored after the reload so that it is applied to the newly loaded
            // grid contents.
            _controlUserStatusMgr.RestoreAll();
        }
        public void Save()
        {
            deviceDataGrid.Save();
        }
        #endregion

        #region ICodeBaseEditorPage.ICodeBaseEditorPage Member

        /// <summary>
        /// Selection and command requests are handed to the grid unchanged, and the grid makes the
        /// decision.
        /// </summary>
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
            return deviceDataGrid.CanExecuteStandardCommand(commandGuid);
        }

        public void ExecuteStandardCommand(Guid commandGuid)
        {
            deviceDataGrid.ExecuteStandardCommand(commandGuid);
        }

        #endregion

        #region Windows Forms Designer

        private System.ComponentModel.IContainer components = null;
        private CodeBaseUI.Grid.DeviceDataGrid deviceDataGrid;


        protected override void Dispose(bool disposing)
        {
            // components stays null unless the designer fills it. The grid, as a child control, is
            // disposed by base.Dispose.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// A single grid is docked to fill the control, with row resizing disabled and header
        /// height sized automatically. The Begin/End and Suspend/Resume pairs make the settings
        /// apply as one batch.
        /// </summary>
        private void InitializeComponent()
        {
            this.deviceDataGrid = new CodeBaseUI.Grid.DeviceDataGrid();

            ((System.ComponentModel.ISupportInitialize)(deviceDataGrid)).BeginInit();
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
            // CpuEngineeringControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.deviceDataGrid);
            this.Name = "CpuEngineeringControl";

            ((System.ComponentModel.ISupportInitialize)(this.deviceDataGrid)).EndInit();
            this.ResumeLayout(false);
        }

        #endregion
    }
}

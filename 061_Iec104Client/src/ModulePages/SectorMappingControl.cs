/*
 * Shows the sector's mapping in a device data grid and lets the user generate quality variables
 * from it. The constructor sets up the grid for the sector mapping binding. It then hooks the grid
 * into an online-mode manager and a user-status manager, so switching online and restoring view
 * state both act on the grid. Reload, Save, selection and standard commands are forwarded to the
 * grid. The generate button saves the editor, runs the generator, then reloads.
 */
namespace Iec104.Client.ModulePages
{
    using System;
    using System.Collections.Generic;
    using System.Windows.Forms;

    using CodeBase.Mappings;
    using CodeBaseUI.ControlUserStatus;
    using CodeBaseUI.OnlineMode;

    using PELTELOR.ElreVia.DeviceEditor;
    using PELTELOR.ElreVia.Core.OnlineHelp;
    using PELTELOR.ElreVia.Core.Views;

    public partial class SectorMappingControl : UserControl, IHasAssociatedOnlineHelpTopic
    {
        /// <summary>
        /// Collects the handlers that react to online mode; its control list is exposed as
        /// OnlineModeExcludeList.
        /// </summary>
        private readonly OnlineControlsManager _onlineControlsMgr = new OnlineControlsManager();
        private readonly ControlUserStatusManager _controlUserStatusMgr;
        private readonly IDeviceEditorFrame _deviceEditorFrame;
        private readonly VariableGenerator _variableGenerator;
        /// <summary>
        /// Kept so the generator later receives the same binding type the grid was set up with.
        /// </summary>
        private readonly Type _deviceBindingType;

        public SectorMappingControl(IDeviceEditorFrame deviceEditorFrame)
        {
            this.InitializeComponent();

            this._deviceEditorFrame = deviceEditorFrame;
            this._deviceBindingType = typeof(Iec104.Client.Bindings.SectorMappingBinding);

            var deviceAdapter = AP.Deps.DeviceAdapterFactory.Create(this._deviceBindingType);

            var projectHandle = deviceEditorFrame.Editor.ProjectHandle;
            var deviceGuid = deviceEditorFrame.Editor.ObjectGuid;

            this.deviceDataGrid.Setup(deviceAdapter, projectHandle, deviceGuid, false, true, true);

            // One generator per control, built with three fixed strings; every button click reuses
            // it.
            this._variableGenerator = new VariableGenerator(this._deviceEditorFrame.Editor, "Qualities", "QUALITY", "LibDataTypes.QUALITY") { };

            this._onlineControlsMgr.AddHandler(new OnlineDeviceDataGridHandler(this.deviceDataGrid));

            // Keyed by the device GUID and this control's full type name.
            this._controlUserStatusMgr = new ControlUserStatusManager(deviceGuid, this.GetType().FullName);

            this._controlUserStatusMgr.AddHandler(new DeviceDataGridUserStatusHandler(this.deviceDataGrid));
        }

        public IList<Control> OnlineModeExcludeList
        {
            get { return this._onlineControlsMgr.Controls; }
        }

        public void UpdateOnlineMode(bool isOnline)
        {
            this._onlineControlsMgr.UpdateOnlineMode(isOnline);
        }

        public void Reload()
        {
            this.deviceDataGrid.Reload();
            // Restoring runs after the grid reload, so the saved status is applied to the reloaded
            // contents.
            this._controlUserStatusMgr.RestoreAll();
        }

        public void Save()
        {
            this.deviceDataGrid.Save();
        }

        public bool CanSelectPosition(long position, int length)
        {
            return this.deviceDataGrid.CanSelectPosition(position, length);
        }

        public void SelectPosition(long position, int length)
        {
            this.deviceDataGrid.SelectPosition(position, length);
        }

        public bool CanExecuteStandardCommand(Guid commandGuid)
        {
            return this.deviceDataGrid.CanExecuteStandardCommand(commandGuid);
        }

        public void ExecuteStandardCommand(Guid commandGuid)
        {
            this.deviceDataGrid.ExecuteStandardCommand(commandGuid);
        }

        // Methods from IHasAssociatedOnlineHelpTopic

        public string GetOnlineHelpKeyword()
        {
            return null;
        }

        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1055:UriReturnValuesShouldNotBeStrings", Justification = "The return type must be string to match interface implementation.")]
        public string GetOnlineHelpUrl()
        {
            return "Veltebex.Hadron.Iec104.Client.chm::/Sector_Mappings.htm";
        }

        /// <summary>
        /// This handler will create update the quality variables
        /// based on the mapping variables configured in the grid.
        /// </summary>
        private void OnGenerateQualityVarButtonClick(object sender, EventArgs e)
        {
            // The editor is saved first, so generation works from the mapping as last edited in
            // the grid.
            this._deviceEditorFrame.Editor.Save(true);

            // Uses the grid's binding type and names QualityVariable as the parameter that drives
            // generation.
            this._variableGenerator.GenerateVariablesByMappingVariable(this._deviceBindingType, "QualityVariable");

            // Reloads so the editor shows whatever the generation changed.
            this._deviceEditorFrame.Editor.Reload();
        }
    }
}

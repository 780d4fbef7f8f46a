using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.DeviceEditor;
using CodeBaseUI.ControlUserStatus;
using CodeBaseUI.OnlineMode;
using CodeBaseUI.Grid;

namespace Dnp3.Server.ModulePages
{
    /// <summary>
    ///  Mappings user control registration.
    /// </summary>
    public partial class ClientConnectedMappingControl : UserControl, IHasAssociatedOnlineHelpTopic
    {
        /// <summary>
        /// Initialize ClientConnectedMappingControl class.
        /// </summary>
        /// <param name="deviceEditorFrame">Device Editor Frame</param>
        public ClientConnectedMappingControl(IDeviceEditorFrame deviceEditorFrame)
        {
            // InitializeComponent must run first so deviceDataGrid exists before Setup is called.
            InitializeComponent();

            var adapter = AP.Deps.DeviceAdapterFactory.Create();

            // Only the mapping binding is registered, so the grid loads rows of that type only.
            adapter.AddDeviceBindType(typeof(Bindings.ClientConnectedMappingBinding));

            var projectHandle = deviceEditorFrame.Editor.ProjectHandle;
            // This is the editor's own object, unlike the data link page, which works on the
            // parent object.
            var objectGuid = deviceEditorFrame.Editor.ObjectGuid;

            deviceDataGrid.Setup(adapter, projectHandle, objectGuid, false, true, true);

            // Registering the grid here means UpdateOnlineMode reaches it.
            _onlineControlsMgr.AddHandler(new OnlineDeviceDataGridHandler(deviceDataGrid));

            // The key is the object guid plus this type's full name, so renaming the class changes
            // which stored user status is found.
            _controlUserStatusMgr = new ControlUserStatusManager(objectGuid, GetType().FullName);
            _controlUserStatusMgr.AddHandler(new DeviceDataGridUserStatusHandler(deviceDataGrid));
        }

        /// <summary>
        /// See base class for description.
        /// </summary>
        public IList<Control> OnlineModeExcludeList
        {
            get { return _onlineControlsMgr.Controls; }
        }

        /// <summary>
        /// Update Online Mode.
        /// </summary>
        /// <param name="isOnline">Online state.</param>
        public void UpdateOnlineMode(bool isOnline)
        {
            _onlineControlsMgr.UpdateOnlineMode(isOnline);
        }

        /// <summary>
        /// See base class for description.
        /// </summary>
        public void Reload()
        {
            deviceDataGrid.Reload();
            // Status is restored after the grid reload so it applies to the freshly loaded rows;
            // the other order would leave it on rows that are then replaced.
            _controlUserStatusMgr.RestoreAll();
        }

        /// <summary>
        /// See base class for description.
        /// </summary>
        public void Save()
        {
            deviceDataGrid.Save();
        }

        /// <summary>
        /// Check if gets position in control.
        /// </summary>
        /// <param name="position">Position.</param>
        /// <param name="length">Length.</param>
        /// <returns>Position Result.</returns>
        public bool CanSelectPosition(long position, int length)
        {
            return deviceDataGrid.CanSelectPosition(position, length);
        }

        /// <summary>
        /// Select position.
        /// </summary>
        /// <param name="position">Position.</param>
        /// <param name="length">Length.</param>
        public void SelectPosition(long position, int length)
        {
            deviceDataGrid.SelectPosition(position, length);
        }

        /// <summary>
        /// See base class for description.
        /// </summary>
        /// <param name="commandGuid">Command GUID.</param>
        /// <returns>Boolean: true if you can run stardand command. false if you can't run stardand command.</returns>
        public bool CanExecuteStandardCommand(Guid commandGuid)
        {
            // Standard commands are decided and run entirely by the grid.
            return deviceDataGrid.CanExecuteStandardCommand(commandGuid);
        }

        /// <summary>
        /// See base class for description.
        /// </summary>
        /// <param name="commandGuid">Command GUID.</param>
        public void ExecuteStandardCommand(Guid commandGuid)
        {
            deviceDataGrid.ExecuteStandardCommand(commandGuid);
        }

        /// <summary>
        /// See base class for description.
        /// </summary>
        /// <returns>String.</returns>
        public string GetOnlineHelpKeyword()
        {
            // Help is located by URL only, so no keyword is given.
            return null;
        }

        /// <summary>
        /// Realiza a leitura da URL de ajuda.
        /// </summary>
        /// <returns>Retorna URL do arquivo de ajuda, que relaciona os arquivos de ajuda do DNP3 Server</returns>
        [SuppressMessage("Microsoft.Design", "CA1055:UriReturnValuesShouldNotBeStrings", Justification = "The return type must be string to match interface implementation.")]
        public string GetOnlineHelpUrl()
        {
            // Same help file as the data link page, opened at the Mappings topic.
            return string.Format(CultureInfo.InvariantCulture, "{0}::/Mappings.htm", "Veltebex.Hadron.Dnp3.Server.chm");
        }
    }
}

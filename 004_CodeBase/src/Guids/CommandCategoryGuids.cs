using System;

namespace CodeBase.Guids
{
    /// <summary>
    /// The command set used for ConncecCommand.
    /// </summary>
    public static class CommandCategoryGuids
    {
        /// <summary>
        /// The GUID of the command category used for the "ConnectCommands"
        /// which are available in the DeviceMenu.
        /// </summary>
        public static readonly Guid DeviceCommandCategoryGuid = new Guid("{61ACA6D6-F298-47be-972E-99601E7E9410}");

        /// <summary>
        /// The GUID of the command category used for the "ConnectCommands" and
        /// "ContextConnectCommands" which are available in the ProjectMenu.
        /// </summary>
        public static readonly Guid ProjectMenuCategoryGuid = new Guid("{933fd0d8-81ea-4955-b480-24146f7ddd40}");

        /// <summary>
        /// The GUID of the command category used for the "ConnectCommands"
        /// and "ContextConnectCommands" which are available in the ViewMenu.
        /// </summary>
        public static readonly Guid ViewMenuCategoryGuid = new Guid("{7550cc92-8a35-4635-a6a8-7b1882215928}");

        /// <summary>
        /// The GUID of the command category used for the "ConnectCommands"
        /// which are available in the ToolsMenu.
        /// </summary>
        public static readonly Guid ToolsMenuCategory = new Guid("{5D307819-752A-4ea4-BCAC-D96D23491133}");
    }
}

using System;

namespace CodeBase.Guids
{
    /// <summary>
    /// The GUIDs of the editor IConnectCommands.
    /// </summary>
    public static class EditorGuids
    {
        /// <summary>
        /// The GUID of the editor IConnectCommand for the workspace editors.
        /// </summary>
        public static readonly Guid WorkspaceEditorGuid = new Guid("{0282a8a6-5d3e-40d4-a720-4182bb04c3d2}");

        /// <summary>
        /// The GUID of the editor IConnectCommand for the library editor.
        /// </summary>
        public static readonly Guid LibraryOptionEditorGuid = new Guid("{c02e5ef4-119f-41b2-ab63-80cdc73c02e7}");

        /// <summary>
        /// The GUID of the editor IConnectCommand for the library download window.
        /// </summary>
        public static readonly Guid LibraryDownloadOptionEditorGuid = new Guid("{7b86a377-fdf1-4df2-b534-41a2888bea13}");

        /// <summary>
        /// The GUID of the editor IConnectCommand for the device editor.
        /// </summary>
        public static readonly Guid DeviceEditorOptionEditorGuid = new Guid("{741c7dc6-0b10-436c-93ed-9da729b00b8a}");

        /// <summary>
        /// The GUID of the editor IConnectCommand for the task configuration editor.
        /// </summary>
        public static readonly Guid TaskConfigEditorGuid = new Guid("{00384ae8-6578-417f-8da6-a948331db309}");

        /// <summary>
        /// The GUID of the editor IConnectCommand for the Task Configuration Editor factory.
        /// </summary>
        public static readonly Guid TaskConfigEditorFactoryGuid = new Guid("{6a9aba34-b09d-49ad-9563-df41426a3701}");
    }
}

namespace DeviceBinding {
    /// <summary>
    /// Modo de salvar DeviceBinding no Device
    /// </summary>
    public enum SaveMode : int 
    {
        /// <summary>
        /// Grava usando o repositório de Device (relacionado com o ObjectManager)
        /// </summary>
        UseObjectManager = 0,

        /// <summary>
        /// Tenta Gravar usando o Editor de um dispositivo aberto
        /// Se o dispositivo não está aberto, usa o repositório de Device
        /// </summary>
        TryUseEditor,

        /// <summary>
        /// Like TryUseEditor, and also saves the editor after writing.
        /// </summary>
        TryUseEditorSave,

        /// <summary>
        /// The same as UseObjectManager: written through an editor on the stored device, then saved.
        /// </summary>
        Normal = UseObjectManager,

        /// <summary>
        /// The same as TryUseEditor: an open editor is written and left unsaved; without one the
        /// stored device is written and saved.
        /// </summary>
        OpenInvalid = TryUseEditor,

        /// <summary>
        /// The same as TryUseEditorSave.
        /// </summary>
        SaveInvalid = TryUseEditorSave,

        /// <summary>
        /// Written through an editor on the stored device and always saved.
        /// </summary>
        AlwaysSave,

        /// <summary>
        /// Modes that callers name for their own purposes; the adapter saves them as Normal.
        /// </summary>
        Update,
        Undoable,
        Replace,
        SaveWithDependencies
    }
}

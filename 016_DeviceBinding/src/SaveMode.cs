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
        TryUseEditorSave
    }
}

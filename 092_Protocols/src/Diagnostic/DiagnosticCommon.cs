namespace Protocols.Diagnostic
{
    /// <summary>
    /// Shared names and ids for diagnostic variables and their lists.
    /// </summary>
    public static class DiagnosticCommon
    {
        /// <summary>
        /// Id del parámetro para poner la variable de diagnóstico en el binding.
        /// </summary>
        public const long DiagnosticVariableParameterId = 0x80000016L;

        /// <summary>
        /// Nombre del tag en el VarDeclaration para guardar la referencia al objeto diagnóstico.
        /// </summary>
        public const string DiagnosticVarTypeTagName = "DiagnosticVarType";

        public const string DiagnosticObjectName = "Diagnostics";

        public const string SystemDiagnosticObjectName = "System_Diagnostics";
        public const string ModuleDiagnosticObjectName = "Module_Diagnostics";

        /// <summary>
        /// Format string; {0} takes the name, so "X" becomes "DG_X".
        /// </summary>
        public const string DiagnosticVariableName = "DG_{0}";

        /// <summary>
        /// A path relative to the tool configuration, not a file system path.
        /// </summary>
        public const string InstallGvlModuleDiagnostics = @"mastertool_configuration\diagnostics\install_gvl_module_diagnostics";
    }
}

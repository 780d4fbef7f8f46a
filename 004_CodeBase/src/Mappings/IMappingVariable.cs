using PELTELOR.ElreVia.Core.Objects;

namespace CodeBase.Mappings
{
    #region Interfaces

    /// <summary>
    /// Interface que define um mapRange de um IDeviceBinding
    /// </summary>

    public interface IMapRangeable : DeviceBinding.IDeviceIndexed, DeviceBinding.IDeviceBinding
    {
        /// <summary>
        /// Returns the map range of this indexed device binding.
        /// </summary>
        MapRange GetMapRange();
    }

    /// <summary>
    /// Constants for Quality.
    /// </summary>
    public static class QualityCommon
    {
        #region Constants

        /// <summary>
        /// Name of the GVL for Quality.
        /// </summary>
        public const string GvlName = "Qualities";

        /// <summary>
        /// Model variable name for Quality.
        /// </summary>
        public const string ModelVariableName = "QUALITY";

        /// <summary>
        /// Variable type for Quality.
        /// </summary>
        public const string VariableType = "QUALITY";

        /// <summary>
        /// Full path variable type for Quality.
        /// </summary>
        public const string FullPathVariableType = "LibDataTypes.QUALITY";

        #endregion Constants
    }

    /// <summary>
    /// Constants for report diagnostic.
    /// </summary>
    public static class ReportDiagnosticCommon
    {
        #region Constants

        /// <summary>
        /// Report Diagnostic tag custom type var.
        /// </summary>
        public const string CustomTagVarType = "RepDiagnosticVarType";

        /// <summary>
        /// User GVLs folder Name.
        /// </summary>
        public const string UserGVLsFolderName = "UserGVLs";

        /// <summary>
        /// GVL Name.
        /// </summary>
        public const string GvlName = "RepDiagnostics";

        /// <summary>
        /// Diagnostic variable name.
        /// </summary>
        public const string ModelVariableName = "REPDG";

        #endregion Constants
    }

    /// <summary>
    /// Constants for request diagnostic.
    /// </summary>
    public static class RequestDiagnosticCommon
    {
        #region Constants

        /// <summary>
        /// GVL Name.
        /// </summary>
        public const string GvlName = "ReqDiagnostics";

        /// <summary>
        /// Diagnostic variable name.
        /// </summary>
        public const string ModelVariableName = "REQDG";

        /// <summary>
        /// Request Diagnostic tag custom type var.
        /// </summary>
        public const string CustomTagVarType = "ReqDiagnosticVarType";

        #endregion Constants
    }

    #endregion Interfaces
}

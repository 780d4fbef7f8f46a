using System;

namespace CodeBase.Guids
{
    /// <summary>
    /// The GUIDs of the ExportableExtraParameters.
    /// </summary>
    public static class ImportExportGuids
    {
        /// <summary>
        /// The GUID of the ExportableExtraParameters.
        /// </summary>
        public static readonly Guid ExportableExtraParametersGuid = new Guid("{637975A6-500D-4B75-B8AC-05829B4B226A}");
    }
}

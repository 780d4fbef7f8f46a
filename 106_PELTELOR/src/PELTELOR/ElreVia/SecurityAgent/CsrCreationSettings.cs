using System;
using System.Collections.Generic;
namespace PELTELOR.ElreVia.SecurityAgent
{
    /// <summary>
    /// Settings for CreateCsr operation.
    /// </summary>
    internal class CsrCreationSettings
    {
        /// <summary>
        /// The argument for the cert-createcsr command.
        /// </summary>
        public string ComponentIdsAsArguments { get; private set; }

        /// <summary>
        /// The argument for encoding option for the cert-createcsr command.
        /// (Which encoding format the file has.)
        /// </summary>
        public string CsrEncoding { get; private set; }

        /// <summary>
        /// All component IDs for which a csr file is requested.
        /// </summary>
        public List<string> ComponentIdsOfCreatedCsrs { get; private set; }

        /// <summary>
        /// Filled before creation and used afterwards to decide which CSR files are new.
        /// </summary>
        public Dictionary<string, uint> ComponentIdToExistingCrcs = new Dictionary<string, uint>();

        public Dictionary<string, DateTime> ComponentIdToExistingTimestamps = new Dictionary<string, DateTime>();

        public CsrCreationSettings(string csrComponentId, string csrEncoding, List<string> csrFilesComponentIds)
        {
            ComponentIdsAsArguments = csrComponentId;
            CsrEncoding = csrEncoding;
            ComponentIdsOfCreatedCsrs = csrFilesComponentIds;
        }
    } // CsrCreationSettings
}

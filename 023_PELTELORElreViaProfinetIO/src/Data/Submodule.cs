/*
 * Holds the data of one configured submodule: its slot position, ident number, API, I/O status
 * mapping flags and its parameter records.
 */
using System.Collections.Generic;

namespace PELTELOR.ElreVia.ProfinetIO.Data
{
    /// <summary>
    /// The subslot, ident number and name of a submodule.
    /// </summary>
    internal class Submodule
    {
        internal ushort subslotNumber;
        internal uint identNr;
        internal string submoduleName;
        internal uint api;
        internal bool profiSafeSupported;
        internal bool mapIOPS;
        internal bool mapIOCS;
        internal List<RecordData> recordData = new List<RecordData>();

        /// <summary>
        /// Counts the list directly. The field is initialized, so this gives 0 rather than failing
        /// on a fresh submodule.
        /// </summary>
        internal int recordDataCount
        {
            get { return recordData.Count; }
        }
    }
}

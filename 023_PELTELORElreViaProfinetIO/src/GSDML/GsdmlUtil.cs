using System.Collections.Generic;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.ProfinetIO.GSDML_Schema;

namespace PELTELOR.ElreVia.ProfinetIO.GSDML
{
    /// <summary>
    /// Reads the GSDML data of a PROFINET device.
    /// </summary>
    internal static class GsdmlUtil
    {
        /// <summary>
        /// The device access point of the device's GSDML file. Its description keeps the GSDML
        /// file only where the GSDML importer made it, so there is none to read.
        /// </summary>
        internal static DeviceAccessPointItemT GetDAP(IConnector connector)
        {
            throw new System.InvalidOperationException("The device keeps no GSDML file.");
        }
    }

    /// <summary>
    /// Keeps the parsed GSDML files while an editor or the IRT planning needs them.
    /// </summary>
    internal static class GsdmlBuffer
    {
        private static readonly HashSet<object> editors = new HashSet<object>();

        internal static void AddEditor(object editor)
        {
            editors.Add(editor);
        }

        internal static void RemoveEditor(object editor)
        {
            editors.Remove(editor);
        }
    }
}

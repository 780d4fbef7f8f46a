using PELTELOR.ElreVia.IniFiles;
using System;
using System.Linq;

namespace PELTELOR.ElreVia.EdsDeviceDescriptionConverter
{
    /// <summary>
    /// The [Modular] section of an EDS. A module lists the racks it fits into ("Rack1", "Rack2",
    /// ...); a modular EDS without such entries describes the chassis itself.
    /// </summary>
    public class CipModular
    {
        public bool IsModular { get; private set; }

        public bool IsChassis { get; private set; }

        /// <summary>
        /// Returns true when the EDS has a [Modular] section.
        /// </summary>
        public bool ReadModularSection(IniFile iniFile)
        {
            var section = iniFile.Find(CipImporter.MODULAR_SECTION);
            IsModular = section != null;
            IsChassis = IsModular && !section.Entries.Any(e => e.Name.StartsWith("Rack", StringComparison.OrdinalIgnoreCase));
            return IsModular;
        }
    }
}

/*
 * Collects the PLC entries listed in the OEM wizard configuration and uses their ids to narrow a
 * set of device descriptions down to PLC-type devices that the wizard offers. Both lookups read
 * Oem.Wizard, so the first call loads the OEM file.
 */
using System.Collections.Generic;
using System.Linq;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.DeviceObject;
using CodeBase.Customization.Serializable;

namespace CodeBase.Customization.Helpers
{
    public static class OemWizardHelper
    {
        /// <summary>
        /// Flattens categories into sub-categories and then into PLCs. Categories without a
        /// sub-category array are skipped.
        /// </summary>
        public static IEnumerable<OemWizardPLC> GetWizardPlcs()
        {
            return Oem.Wizard.PLCCategories
                .Where(plcCategory => plcCategory.PLCSubCategories != null)
                .SelectMany(plcCategory => plcCategory.PLCSubCategories, (plcCategory, plcSubcategories) => (plcCategory, plcSubcategories))
                .SelectMany(c => c.plcSubcategories.PLCs, (c, plc) => plc);
        }

        public static IEnumerable<string> GetWizardPlcIds()
        {
            return GetWizardPlcs().Select(plc => plc.Id);
        }

        public static IEnumerable<IDeviceDescription> GetAllowedPlcs(IEnumerable<IDeviceDescription> deviceDescriptions)
        {
            // The hash set makes each per-device id check a constant-time lookup.
            var allowedPlcs = GetWizardPlcIds().ToHashSet();

            // A device passes only if its type is a PLC type and its id appears in the wizard
            // list. The id set is built eagerly, but this query runs only when the result is
            // enumerated.
            var result = from devDesc in deviceDescriptions
                         let identification = devDesc.DeviceIdentification
                         let type = identification.Type
                         let id = identification.Id
                         where CodeObject.Devicer.IsPlcType(type)
                         where allowedPlcs.Contains(id)
                         select devDesc;
            return result;
        }
    }
}

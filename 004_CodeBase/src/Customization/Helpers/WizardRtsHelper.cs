/*
 * Looks up runtime systems in the OEM wizard PLC definitions by device id. GetRtsAllowed is the
 * base of every other lookup. It first keeps only the PLCs whose RuntimeSystems list is non-null.
 * It then keeps the PLCs that list the device id and flattens all of their runtime systems into
 * one sequence.
 */
using CodeBase.Customization.Serializable;
using NetExtensions;
using System;
using System.Collections.Generic;
using System.Linq;

namespace CodeBase.Customization.Helpers
{
    public static class WizardRtsHelper
    {
        public static IEnumerable<OemWizardPLC> GetAllPlcWithRts()
        {
            return OemWizardHelper.GetWizardPlcs().Where(plc => plc.RuntimeSystems != null);
        }

        public static IEnumerable<RTS> GetRtsByValue(string deviceId, string rtsValue)
        {
            return GetRtsAllowed(deviceId)
                .Where(rts => rts.Value.Equals(rtsValue, StringComparison.OrdinalIgnoreCase));
        }

        public static IEnumerable<RTS> GetRtsDefinedById(string deviceId, string deviceVersion)
        {
            // A matching PLC may also list runtime systems for other ids, so the id filter runs
            // again. Then only entries where SemVer.Satisfies accepts deviceVersion against
            // rts.Version are kept.
            return GetRtsAllowed(deviceId)
                .Where(rts => rts.Id.Equals(deviceId, StringComparison.OrdinalIgnoreCase))
                .Where(rts => SemVer.Satisfies(deviceVersion, rts.Version));
        }

        public static IEnumerable<string> GetRtsValues(string deviceId)
        {
            return GetRtsAllowed(deviceId).Select(rts => rts.Value);
        }

        public static IEnumerable<RTS> GetRtsAllowed(string deviceId)
        {
            // Example: a PLC lists runtime systems with ids A and B, and deviceId is "a". The PLC
            // matches case-insensitively, so both A and B are returned.
            return GetAllPlcWithRts()
                .Where(plc => HasRtsSpecifiedById(plc, deviceId))
                .SelectMany(plc => plc.RuntimeSystems, (plc, rts) => rts);
        }

        public static bool HasRtsSpecifiedById(OemWizardPLC plc, string deviceId)
        {
            // Needs a non-null RuntimeSystems list. GetAllPlcWithRts ensures this for callers
            // inside this class.
            return plc.RuntimeSystems.Any(r => r.Id.Equals(deviceId, StringComparison.OrdinalIgnoreCase));
        }
    }
}

/*
 * Matches targets for separated diagnostic variables with the same IsDevice target check, and
 * unconditionally reports true for the old-projects separated diagnostic variable query.
 */
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Device;
using Protocols.Diagnostic;


namespace Hadron.Diagnostics
{
    [TypeGuid("D68735B0-7D78-4A94-A3D8-2832EA2B0CC5")]
    public class SeparatedDiagnosticVariable
        : ISeparatedDiagnosticVariable
    {
        public bool IsMatch(IDeviceIdentification targetIdentification)
            => AP.NextoHX.Looks.Target.IsDevice(targetIdentification);

        public bool IsOldProjectsSeparatedDiagnosticVariable() => true;
    }
}

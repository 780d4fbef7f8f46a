/*
 * Matches a target device identification, and separately reports a flag that is checked without
 * any arguments.
 */
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace Protocols.Diagnostic
{
    public interface ISeparatedDiagnosticVariable
    {
        bool IsMatch(IDeviceIdentification targetIdentification);

        bool IsOldProjectsSeparatedDiagnosticVariable();
   }
}

using _3S.ElreVia.Core.Device;
using _3S.ElreVia.Core.LanguageModel;

namespace Protocols.Diagnostic
{
    public interface ISeparatedDiagnosticVariable
    {
        /// <summary>
        /// Tells whether this separate-list behavior applies to the given target.
        /// </summary>
        bool IsMatch(IDeviceIdentification targetIdentification);

        bool IsOldProjectsSeparatedDiagnosticVariable();
   }
}

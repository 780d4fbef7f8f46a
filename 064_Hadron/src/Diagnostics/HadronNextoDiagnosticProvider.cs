/*
 * Decides per PLC whether symbolic diagnostics are used: the answer is true exactly when
 * AP.NextoHX.Looks.Target.IsDevice accepts the given identification.
 */
using PELTELOR.ElreVia.Core.Components;
using Evsatro.DiagramEditor;

namespace Hadron.Diagnostics
{
    [TypeGuid("D201D2D3-F923-42AE-8543-AA26DBF75071")]
    public class HadronNextoDiagnosticProvider
        : INextoDiagnosticProvider
    {
        public bool UseSymbolicDiagnostic(PELTELOR.ElreVia.Core.Device.IDeviceIdentification plcIdentification)
        {
            return AP.NextoHX.Looks.Target.IsDevice(plcIdentification);
        }
    }
}

using PELTELOR.ElreVia.Core.Device;

namespace Evsatro.DiagramEditor
{
    /// <summary>
    /// Tells whether a controller's diagnostics are read through symbolic variables.
    /// </summary>
    public interface INextoDiagnosticProvider
    {
        bool UseSymbolicDiagnostic(IDeviceIdentification plcIdentification);
    }
}

/*
 * Treats an object stub as a system diagnostic target exactly when the IsDevice target check
 * accepts that stub.
 */
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using Protocols.Diagnostic;


namespace Hadron.Diagnostics
{
    [TypeGuid("{315B1B55-4933-47B4-BB00-44D517B0A885}")]
    public class ServerDiagnosticProvider
        : IServerDiagnosticProvider
    {
        public bool IsSystemDiagnostic(IMetaObjectStub targetStub) => AP.NextoHX.Looks.Target.IsDevice(targetStub);
    }
}

/*
 * Decides, from a target object stub, whether it counts as system diagnostic.
 */
using PELTELOR.ElreVia.Core.Objects;

namespace Protocols.Diagnostic
{
    public interface IServerDiagnosticProvider
    {
        bool IsSystemDiagnostic(IMetaObjectStub targetStub);
    }
}

/*
 * Returns the variable declarations for a target stub, a DiagnosticKind and a GVL name; the result
 * is a sequence, so it may be empty.
 */
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.VarDeclObject;
using System.Collections.Generic;

namespace Protocols.Diagnostic
{
    public interface IDiagnosticVariable
    {
        IEnumerable<IVarDeclaration> GetVariables(IMetaObjectStub targetStub, DiagnosticKind diagnosticKind, string gvlName);
    }
}

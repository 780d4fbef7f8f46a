/*
 * Registers a diagnostic variable form plugin provider under a fixed type GUID; its only member
 * reports the DNP server diagnostic kind.
 */
using PELTELOR.ElreVia.Core.Components;
using Protocols.Diagnostic;

namespace Dnp3.Server.Diagnostic
{
    [TypeGuid("{d8899a78-a53c-4e7b-811a-5848a1cd3395}")]
    public class DiagnosticVariableFormPluginProvider : IDiagnosticVariableFormPluginProvider
    {
        public DiagnosticKind DiagnosticKind
        {
            get { return DiagnosticKind.DnpServer; }
        }
    }
}

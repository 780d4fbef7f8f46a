/*
 * Registers a diagnostic variable form plugin provider under its TypeGuid that always reports the
 * by-device diagnostic kind.
 */
using PELTELOR.ElreVia.Core.Components;
using Protocols.Diagnostic;


namespace Hadron.Diagnostics
{
    [TypeGuid("{d565efdb-280f-42ae-aeb9-da3245701b2f}")]
    public class DiagnosticVariableFormPluginProvider
        : IDiagnosticVariableFormPluginProvider
    {
        public DiagnosticKind DiagnosticKind
        {
            get { return DiagnosticKind.ByDevice; }
        }
    }
}

/*
 * Registers a diagnostic variable form plugin whose DiagnosticKind is always PlcShell; the class
 * holds no state.
 */
using PELTELOR.ElreVia.Core.Components;
using Protocols.Diagnostic;

namespace MMS.Client.Diagnostics
{
  [TypeGuid("{67F75FDA-CC76-4EBF-9B6D-B28E52384654}")]
  class DiagnosticVariableFormPluginProvider : IDiagnosticVariableFormPluginProvider
  {
    public DiagnosticKind DiagnosticKind
    {
      get { return DiagnosticKind.PlcShell; }
    }
  }
}

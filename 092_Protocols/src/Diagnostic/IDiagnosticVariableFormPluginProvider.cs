/*
 * Exposes a single DiagnosticKind value to whoever queries the provider.
 */
namespace Protocols.Diagnostic
{
    public interface IDiagnosticVariableFormPluginProvider
    {
        DiagnosticKind DiagnosticKind { get; }
    }
}

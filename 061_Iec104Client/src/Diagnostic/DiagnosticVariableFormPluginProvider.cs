namespace Iec104.Client.Diagnostic
{
    using PELTELOR.ElreVia.Core;
    using PELTELOR.ElreVia.Core.Components;

    using Protocols.Diagnostic;

    /// <summary>
    /// Represents a provider for diagnostic form plugin capabilities.
    /// </summary>
    [TypeGuid("{aecdedae-1e28-45f7-9ff7-b925c3c3f78d}")]
    public class DiagnosticVariableFormPluginProvider : IDiagnosticVariableFormPluginProvider
    {
        /// <inheritdoc />
        public DiagnosticKind DiagnosticKind
        {
            // Selects which diagnostic form is offered for this device.
            get { return DiagnosticKind.ControlledStation; }
        }
    }
}

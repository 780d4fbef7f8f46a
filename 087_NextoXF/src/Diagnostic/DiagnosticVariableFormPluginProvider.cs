/*
 * Answers every query from the diagnostic variable form with the fixed value DiagnosticKind.None.
 */
namespace NextoXF.Diagnostic
{
	using PELTELOR.ElreVia.Core.Components;
	using Protocols.Diagnostic;

	[TypeGuid("{713311fc-ebc9-4711-9f86-f94fe6e893d9}")]
	public class DiagnosticVariableFormPluginProvider : IDiagnosticVariableFormPluginProvider
	{
		public DiagnosticKind DiagnosticKind => DiagnosticKind.None;
	}
}

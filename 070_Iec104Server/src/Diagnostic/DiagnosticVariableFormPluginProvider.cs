/*
 * Provider that reports DiagnosticKind.Server for the diagnostic variable form plugin.
 */
namespace Iec104.Server.Diagnostic
{
	using PELTELOR.ElreVia.Core.Components;
	using Protocols.Diagnostic;

	[TypeGuid("{16c3a701-9d50-4553-8553-1750df85b36e}")]
	public class DiagnosticVariableFormPluginProvider : IDiagnosticVariableFormPluginProvider
	{
		public DiagnosticKind DiagnosticKind
		{
			get { return DiagnosticKind.Server; }
		}
	}
}

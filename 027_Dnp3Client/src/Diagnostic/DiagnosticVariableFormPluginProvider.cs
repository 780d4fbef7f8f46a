/*
 * A diagnostic form plug-in provider that always reports DiagnosticKind.VariableForm5 for this
 * client.
 */
using Protocols.Diagnostic;
using PELTELOR.ElreVia.Core.Components;

namespace Dnp3.Client.Diagnostic
{
  [TypeGuid("{188d7729-ce5c-457b-8282-b7c1364aa1ce}")]
  public class DiagnosticVariableFormPluginProvider : IDiagnosticVariableFormPluginProvider
	{
		public DiagnosticKind DiagnosticKind
		{
			get
			{
				return DiagnosticKind.VariableForm5;
			}
		}
	}
}

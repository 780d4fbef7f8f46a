using PELTELOR.ElreVia.Core.Components;
using System;

namespace PELTELOR.ElreVia.ScriptEngine.BasicFunctionality {
	/// <summary>
	/// Provides the well known implementation language GUIDs to be used in the IScriptIecLanguageMemberContainer interface.
	/// </summary>
	[ReleasedInterface]
	[VersionHint("3.5.9.0")]
	public interface IScriptImplementationLanguages{
		/// <summary>
		/// Each property returns the GUID to pass as the language argument of the create methods. A
		/// null language argument there selects the default language.
		/// </summary>
		Guid st { get; }
		Guid cfc { get; }
		Guid page_oriented_cfc { get; }
		Guid fbd { get; }
		Guid instruction_list { get; }
		Guid ladder { get; }
		Guid sfc { get; }
		Guid uml_statechart { get; }
	}
}

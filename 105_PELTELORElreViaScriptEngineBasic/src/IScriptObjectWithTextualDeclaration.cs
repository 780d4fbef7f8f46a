using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.ScriptEngine.BasicFunctionality
{
	/// <summary>
	/// Provides access to the textual declaration object of script objects which provide a textual declaration like e.g. (normal, Special) FBs, Variable Lists, Functions, Methods
	/// </summary>
	[ReleasedInterface]
	[VersionHint("3.5.6.0")]
	public interface IScriptObjectWithTextualDeclaration : IScriptTextualObjectMarker
	{
		/// <summary>
		/// textual declaration of script object
		/// </summary>
		IScriptTextDocument textual_declaration { get; }
	}
}

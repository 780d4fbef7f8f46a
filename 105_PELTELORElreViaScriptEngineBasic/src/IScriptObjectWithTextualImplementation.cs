using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.ScriptEngine.BasicFunctionality
{
	/// <summary>
	/// Provides access to the textual implementation object of script objects which provide textual implementation like e.g. POUs
	/// </summary>
	[ReleasedInterface]
	[VersionHint("3.5.6.0")]
	public interface IScriptObjectWithTextualImplementation : IScriptTextualObjectMarker
	{
		/// <summary>
		/// textual implementation of object
		/// </summary>
		IScriptTextDocument textual_implementation { get; }

	}
}

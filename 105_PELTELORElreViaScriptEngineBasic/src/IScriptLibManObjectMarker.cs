using PELTELOR.ElreVia.Core.Components;
namespace PELTELOR.ElreVia.ScriptEngine.BasicFunctionality
{
	/// <summary>
	/// Marker interface for python scripting.
	/// Script object implementations shall implement this interface when they allow to use the methods from interface IScriptLibManObject.
	/// </summary>
	[ReleasedInterface]
	[Extends("All script objects", "3.4.3.0", typeof(IScriptObject))]
	public interface IScriptLibManObjectMarker{

		/// <summary>
		/// return whether this object is a library manager object. Should return \a true for IScriptLibManObject implementations and \a false otherwise.
		/// </summary>
		bool is_libman { get; }
	}
}

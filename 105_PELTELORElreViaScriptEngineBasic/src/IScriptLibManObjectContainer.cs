using PELTELOR.ElreVia.Core.Components;
namespace PELTELOR.ElreVia.ScriptEngine.BasicFunctionality {
	/// <summary>
	/// Accessor for libman objects, which may be contained by objects (e.g. applications or projects)
	/// </summary>
	[ReleasedInterface]
	[Extends("All IScriptProject instances.", "3.5.2.0", typeof(IScriptProject), typeof(IScriptObject))]
	[Extends("All IScriptObject instances representing an Application object.", "3.5.2.0", typeof(IScriptProject), typeof(IScriptObject))]
	public interface IScriptLibManObjectContainer{

		/// <summary>
		/// query for the availability of libman object
		/// </summary>
		bool has_library_manager { get; }

		/// <summary>
		/// retrieve the libman object
		/// </summary>
		IExtendedObject<IScriptObject> get_library_manager();
	}
}

using PELTELOR.ElreVia.Core.Components;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.ScriptEngine.BasicFunctionality
{

	/// <summary>
	/// One entry in a library manager. Placeholders and managed libraries are both represented by
	/// this interface. parameters holds the placeholder parameter values.
	/// </summary>
	[ReleasedInterface]
	public interface IScriptLibraryReference
	{
		long id { get; }
		bool is_placeholder { get; }
		bool is_managed { get; }
		string name { get; }
		/// <summary>
		/// Prefixed with @ because namespace is a C# keyword; Python scripts see the name
		/// namespace.
		/// </summary>
		string @namespace { get; set; }
		bool system_library { get; }
		IList<IScriptLibraryReference> get_dependencies();

		IScriptLibraryParameters parameters { get; }

		bool hide_when_referenced_as_depencency { get; set; }
		bool publish_symbols_in_container { get; set; }
		bool qualified_only { get; set; }
		bool optional { get; set; }
	}

	/// <summary>
	/// Container containing all library references for a specific library manager.
	/// As far as this interface is set up, it works exactly like a dictionary from names to IScriptLibraryReference.
	/// We need to release this as an interface since .Net does not allow to derive from Dictionary, which
	/// is the natural approach to achieve this result.
	/// </summary>
	[ReleasedInterface]
	public interface IScriptLibraryReferences : IEnumerable<IScriptLibraryReference>
	{
		/// <summary>
		/// Returning a length lets Python treat the object as a sized container in truth tests; an
		/// empty set of references is then falsy.
		/// </summary>
		int __len__();  // Needed to inhibit truth value testing in python

		IScriptLibraryReference this[string name] { get; }

		IScriptLibraryReference this[long id] { get; }
	}
}

using PELTELOR.ElreVia.Core.Components;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.ScriptEngine.BasicFunctionality
{
	/// <summary>
	/// Access to parameters for a placeholder.
	/// As far as this interface is set up, it works exactly like a string to string dictionary.
	/// We need to release this as an interface since .Net does not allow to derive from Dictionary, which
	/// is the natural approach to achieve this result.
	/// </summary>
	[ReleasedInterface]
	public interface IScriptLibraryParameters : IEnumerable<string>
	{

		/// <summary>
		/// Returning a length lets Python treat the object as a sized container in truth tests; an
		/// empty set of parameters is then falsy.
		/// </summary>
		int __len__();  // Needed to inhibit truth value testing in python

		/// <summary>
		/// Access to the value of a parameter.
		/// If a value for the parameter has not yet been set,
		/// accessing it as getter returns the default value as configured in in the interface of the corresponding library.
		/// </summary>
		/// <param name="name">name of parameter.</param>
		string this[string name] { get; set; }
	}
}

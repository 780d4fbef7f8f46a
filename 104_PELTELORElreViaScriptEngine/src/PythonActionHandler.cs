/*
 * Declares a delegate shaped like Python's warnings.showwarning, with IronPython's CodeContext
 * passed first.
 */
using IronPython.Runtime;
using IronPython.Runtime.Types;

namespace PELTELOR.ElreVia.ScriptEngine {
	#region delegates
	/// <summary>
	/// Callers may omit file and line, which then default to null.
	/// </summary>
	public delegate void ShowWarning(CodeContext context, object message, PythonType category,
		string filename, int lineno, object file = null, string line = null
	);
	#endregion
}

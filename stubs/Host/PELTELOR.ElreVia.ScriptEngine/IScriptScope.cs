// Stands in for the host framework's IScriptScope.
using System.Collections.Generic;

namespace PELTELOR.ElreVia.ScriptEngine
{
	public interface IScriptScope
	{
		void SetVariable(string name, object value);

		void RemoveVariable(string name);

		object GetVariable(string name);

		T GetVariable<T>(string name);

		bool ContainsVariable(string name);

		bool TryGetVariable(string name, out object value);

		bool TryGetVariable<T>(string name, out T value);

		IEnumerable<string> GetVariableNames();

		IEnumerable<KeyValuePair<string, object>> GetItems();
	}
}

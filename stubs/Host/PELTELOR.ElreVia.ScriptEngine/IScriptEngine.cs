// Stands in for the host framework's IScriptEngine.
using System;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.ScriptEngine
{
	public interface IScriptEngine
	{
		void Execute(string stScript);

		IScriptExecutor CreateScriptExecutor();

		object PrepareType(Type classOrEnum);

		IExtendedObject<T> CreateExtendedObject<T>(T baseObject) where T : IBaseObject<T>;

		IDictionary<object, object> CreatePythonDictionary();

		IList<object> CreatePythonList();

		IList<object> CreatePythonTuple(params object[] contents);

		IList<object> CreatePythonTuple(IEnumerable<object> contents);

		bool TracingEnabledByDefault { get; set; }

		string DebuggingMode { get; set; }
	}
}

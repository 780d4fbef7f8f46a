// Stands in for the host framework's IScriptEngine5.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;

namespace PELTELOR.ElreVia.ScriptEngine
{
	public interface IScriptEngine5 : IScriptEngine2
	{
		IScriptExecutor4 CreateScriptExecutor(ScriptExecutorFlags executorFlags, IDictionary<string, object> options = null);

		ScriptExecutorFlags DefaultExecutorFlags { get; }

		IList<string> DefaultSearchPath { get; }

		object CreateSlice(object start, object stop, object step);

		bool ParseSlice(object candidate, out object start, out object stop, out object step);

		Exception CreateAttributeErrorException(string stMessage = null, Exception innerException = null);

		void DumpScriptingApi(TextWriter outputWriter, LogCallback logCallback = null, DriverFilter allowedDrivers = null,
			Predicate<object> allowedObjects = null, IEnumerable<KeyValuePair<string, object>> additionalEntryPoints = null,
			IEnumerable<Assembly> additionalAssemblies = null, IScriptExecutor4 speciallyPreparedExecutor = null);
	}
}

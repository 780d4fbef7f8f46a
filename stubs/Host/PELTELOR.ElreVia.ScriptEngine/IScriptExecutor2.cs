// Stands in for the host framework's IScriptExecutor2.
using System;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.ScriptEngine
{
	public interface IScriptExecutor2 : IScriptExecutor
	{
		event EventHandler<ScriptCompilationEventArgs> Compiling;

		event EventHandler<ScriptCompilationEventArgs> Compiled;

		IScriptSource CompileSource(string stSource, string stModulePath, EventHandler<ScriptNotificationEventArgs> handler = null);

		IScriptSource CompileFile(string stFilePath, EventHandler<ScriptNotificationEventArgs> handler = null);

		void Execute(IScriptSource source, EventHandler<ScriptNotificationEventArgs> handler = null);

		void ExecuteSource(string stScriptSource, string stModulePath);

		IScriptScope ScriptScope { get; }

		void ResetMainScope();

		bool AddScriptDirectoryToPath { get; set; }

		bool RespectPathEnvironmentVariable { get; set; }

		bool ImplicitImport { get; set; }

		IEnumerable<KeyValuePair<string, object>> PythonOptions { get; }

		void Exit();

		void Exit(object exitArgs);
	}
}

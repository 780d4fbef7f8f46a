// Stands in for the host framework's IScriptExecutor.
using System;
using System.Collections.Generic;
using System.Drawing;
using PELTELOR.ElreVia.Core.Messages;

namespace PELTELOR.ElreVia.ScriptEngine
{
	public interface IScriptExecutor
	{
		IScriptEngine Engine { get; }

		void Execute(string stFileOrPath);

		void ExecuteFile(string stFilePath);

		void ExecuteSource(string stScriptSource);

		void LoadDrivers();

		bool TraceActive { get; set; }

		IList<string> SearchPath { get; }

		void ProvideObjectForScript(string name, object value);

		IMessageCategory ScriptMessageCategory { get; set; }

		IMessage AddScriptMessage(Severity sev, string stText);

		IMessage AddScriptMessage(Severity sev, string stText, Color messageColor);

		IMessage AddScriptMessage(Severity sev, string stText, int iProject, Guid obj, long lPosition, short sLength);

		event EventHandler<ScriptExecutionEventArgs> Executing;

		event EventHandler<ScriptExecutionEventArgs> Executed;
	}
}

// Stands in for the host framework's IScriptExecutor3.
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Messages;

namespace PELTELOR.ElreVia.ScriptEngine
{
	public interface IScriptExecutor3 : IScriptExecutor2
	{
		IList<object> ScriptArguments { get; }

		ProgressCallbackFactory ProgressCallbackFactory { get; set; }

		ProgressCallbackFactory DefaultProgressCallbackFactory { get; }

		IProgressCallback CurrentProgressCallback { get; }

		bool AbortAutocheck { get; set; }

		Action<IMessage> MessageHandler { get; set; }

		Action<IMessage> DefaultMessageHandler { get; }
	}
}

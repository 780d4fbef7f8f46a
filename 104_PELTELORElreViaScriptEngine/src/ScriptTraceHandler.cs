using System;
using System.Collections.Generic;
using IronPython.Runtime.Exceptions;
using IronPython.Runtime.Operations;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Messages;

namespace PELTELOR.ElreVia.ScriptEngine
{
	/// <summary>
	/// Script tracing: every event of the script's trace function becomes a script message. The
	/// position is "file line/lines"; a line event shows the code of the line, a call its
	/// arguments, a return its payload and an exception the exception. The running script's
	/// progress shows the position.
	/// </summary>
	internal static class ScriptTraceHandler
	{
		private const string MODULE_CODE_NAME = "<module>";

		internal static void HandleTraceback(TraceBackFrame stackFrame, string stEvent, object payload,
			Microsoft.Scripting.Hosting.ScriptSource source, IProgressCallback progressCallback, ScriptExecutor executor)
		{
			if (stackFrame == null)
				return;

			int nLine = Convert.ToInt32(stackFrame.f_lineno);
			string stFile = stackFrame.f_code.co_filename;
			bool bModule = stackFrame.f_code.co_name == MODULE_CODE_NAME;

			IList<string> lines = null;
			if (stFile == source.Path)
			{
				try
				{
					lines = SourceLineCache.GetSource(source);
				}
				catch (Exception ex)
				{
					executor.AddScriptMessage(Severity.Warning, string.Format(Resources.ErrorReadingSourceLines, stFile, ex.Message));
				}
			}
			string stPosition = string.Format(Resources.FormatFileNameAndLineNo, stFile, nLine, lines != null ? lines.Count : 0);

			string stText;
			switch (stEvent)
			{
				case "call":
					stText = bModule
						? string.Format(Resources.PositionX0_BeginOfScript, stPosition)
						: string.Format(Resources.PositionX0_CallingWithArgumentsX1,
							string.Format(Resources.FormatFileNameAndLineNo_Name_FirstLineNo, stackFrame.f_code.co_name, stackFrame.f_code.co_firstlineno),
							PythonOps.Repr(null, stackFrame.f_locals));
					break;
				case "return":
					stText = bModule
						? string.Format(Resources.PositionX0_ReturnFromScript, stPosition)
						: string.Format(Resources.PositionX0_Returning_PayloadX1, stPosition, PythonOps.Repr(null, payload));
					break;
				case "exception":
					stText = string.Format(Resources.PositionX0_Exception_X1, stPosition, PythonOps.Repr(null, payload));
					break;
				default:
					string stCode = lines != null && nLine >= 1 && nLine <= lines.Count ? lines[nLine - 1].Trim() : string.Empty;
					stText = stPosition + ": " + stCode;
					break;
			}

			executor.AddScriptMessage(Severity.Information, stText);
			if (progressCallback != null)
			{
				progressCallback.TaskProgress(stPosition);
			}
		}
	}
}

using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.ScriptEngine.BasicFunctionality
{
	/// <summary>
	/// Receives the messages of a native export.
	/// </summary>
	[ReleasedInterface]
	public interface INativeExportReporter
	{
		void skipped(string type_name, string serializable_value_name);

		void warn(string message);

		void cancel(string message);
	}
}

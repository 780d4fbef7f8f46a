/*
 * Declares what an XML export reports to: an error or a warning tied to an object, a notice that
 * an object is not exportable, and a read-only aborting flag.
 */
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.ScriptEngine.BasicFunctionality
{
	/// <summary>
	/// Receives the messages of an XML export.
	/// </summary>
	[ReleasedInterface]
	public interface IExportReporter
	{
		void error(IExtendedObject<IScriptObject> obj, string message);

		void warning(IExtendedObject<IScriptObject> obj, string message);

		/// <summary>
		/// Unlike error and warning, this takes only the object and no message text.
		/// </summary>
		void nonexportable(IExtendedObject<IScriptObject> obj);

		bool aborting { get; }
	}
}

/*
 * Callbacks for an XML import: error and warning texts, a ConflictResolve decision per existing
 * object, notices of objects added, replaced or skipped (the last by name only), and an aborting
 * flag.
 */
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Components;

using PELTELOR.ElreVia.PLCopenXML;

namespace PELTELOR.ElreVia.ScriptEngine.BasicFunctionality
{
	/// <summary>
	/// Receives the messages and conflicts of an XML import.
	/// </summary>
	[ReleasedInterface]
	public interface IImportReporter
	{
		void error(string message);

		void warning(string message);

		ConflictResolve resolve_conflict(IExtendedObject<IScriptObject> obj);

		void added(IExtendedObject<IScriptObject> obj);

		void replaced(IExtendedObject<IScriptObject> obj);

		void skipped(string objectname);

		bool aborting { get; }
	}
}

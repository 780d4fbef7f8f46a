/*
 * Import and export reporter that discards every message and notification, answers every conflict
 * with the resolution chosen at construction, and never asks for an abort.
 */
using PELTELOR.ElreVia.ScriptEngine;
using PELTELOR.ElreVia.ScriptEngine.BasicFunctionality;

namespace PELTELOR.ElreVia.ScriptDriverProjects
{
	internal class SilentReporter : IImportReporter, IExportReporter
	{
		/// <summary>
		/// Returned unchanged for every conflict; it is ResolveAllNew when the constructor is
		/// called without an argument.
		/// </summary>
		private readonly PLCopenXML.ConflictResolve _conflictResolve;

		public SilentReporter(
			PLCopenXML.ConflictResolve conflictResolve =
			PLCopenXML.ConflictResolve.ResolveAllNew)
		{
			_conflictResolve = conflictResolve;
		}

		public void error(string message) { }

		public void warning(string message) { }


		public PLCopenXML.ConflictResolve resolve_conflict(
			IExtendedObject<IScriptObject> obj)
		{
			return _conflictResolve;
		}

		public void added(IExtendedObject<IScriptObject> obj) { }

		public void replaced(IExtendedObject<IScriptObject> obj) { }

		public void skipped(string objectname) { }


		public void error(IExtendedObject<IScriptObject> obj, string message) { }

		public void warning(IExtendedObject<IScriptObject> obj, string message) { }

		public void nonexportable(IExtendedObject<IScriptObject> obj) { }

		/// <summary>
		/// Constantly false, so this reporter never asks a running import or export to stop.
		/// </summary>
		public bool aborting
		{
			get { return false; }
		}

	}
}

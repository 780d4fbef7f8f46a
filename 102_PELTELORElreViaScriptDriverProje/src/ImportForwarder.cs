/*
 * Adapts PLCopenXML import reports to the script-side IImportReporter held in _python. Plain
 * messages and skipped names pass straight through, while handle-and-GUID calls are first wrapped
 * as script objects through ScriptDriverProjects.Instance. The conflict answer and the Aborting
 * flag are read back from _python, so the script reporter steers the import.
 */
using System;
using PELTELOR.ElreVia.PLCopenXML;
using PELTELOR.ElreVia.ScriptEngine.BasicFunctionality;
namespace PELTELOR.ElreVia.ScriptDriverProjects {

  internal class ImportForwarder : IPLCopenXMLImportReporter {
    private readonly IImportReporter _python;
    internal ImportForwarder(IImportReporter python) {
      _python = python;
    }

    public void ReportError(string stMessage) {
      _python.error(stMessage);
    }

    public void ReportWarning(string stMessage) {
      _python.warning(stMessage);
    }

    public ConflictResolve ResolveConflict(int nProjectHandle, Guid objectGuid) {
      // Whatever ConflictResolve value resolve_conflict returns goes back to the importer
      // unchanged.
      return _python.resolve_conflict(ScriptDriverProjects.Instance.CreateScriptObject(ScriptDriverProjects.Instance.CreateScriptProject(nProjectHandle), objectGuid));
    }

    public void ReportAdded(int nProjectHandle, Guid objectGuid) {
      _python.added(ScriptDriverProjects.Instance.CreateScriptObject(ScriptDriverProjects.Instance.CreateScriptProject(nProjectHandle), objectGuid));
    }

    public void ReportReplaced(int nProjectHandle, Guid objectGuid) {
      _python.replaced(ScriptDriverProjects.Instance.CreateScriptObject(ScriptDriverProjects.Instance.CreateScriptProject(nProjectHandle), objectGuid));
    }

    public void ReportSkipped(string stObjectName) {
      _python.skipped(stObjectName);
    }

    public bool Aborting {
      // Read from the reporter on every access rather than cached, so a change during the import
      // is seen.
      get { return _python.aborting; }
    }
  }
}

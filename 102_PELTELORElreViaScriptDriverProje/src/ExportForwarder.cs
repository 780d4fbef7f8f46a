/*
 * Adapts PLCopenXML export reports to the script-side IExportReporter held in _python. Each call
 * turns the numeric project handle and object GUID into script wrappers through
 * ScriptDriverProjects.Instance, then passes them with the message to the reporter's error or
 * warning method.
 */
using System;
using PELTELOR.ElreVia.PLCopenXML;
using PELTELOR.ElreVia.ScriptEngine;
using PELTELOR.ElreVia.ScriptEngine.BasicFunctionality;
namespace PELTELOR.ElreVia.ScriptDriverProjects {
  internal class ExportForwarder : IPLCopenXMLExportReporter {
    private readonly IExportReporter _python;
    internal ExportForwarder(IExportReporter python) {
      _python = python;
    }

    public void ReportError(int nProjectHandle, Guid objectGuid, string stMessage) {
      // The project wrapper is built first because CreateScriptObject needs it to resolve the GUID
      // within that project.
      IExtendedObject<IScriptObject> obj = ScriptDriverProjects.Instance.CreateScriptObject(ScriptDriverProjects.Instance.CreateScriptProject(nProjectHandle), objectGuid);
      _python.error(obj, stMessage);
    }

    public void ReportWarning(int nProjectHandle, Guid objectGuid, string stMessage) {
      IExtendedObject<IScriptObject> obj = ScriptDriverProjects.Instance.CreateScriptObject(ScriptDriverProjects.Instance.CreateScriptProject(nProjectHandle), objectGuid);
      _python.warning(obj, stMessage);
    }
  }
}

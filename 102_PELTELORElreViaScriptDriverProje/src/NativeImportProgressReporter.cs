/*
 * Bridges the paste events of a native import into one project to a script-side
 * INativeImportHandler. Wrap yields no reporter when no handler is given. Conflicts are answered
 * one by one from the handler's choice, progress passes the pasted node as a script object when it
 * exists in the project, and skipped names are handed over as a Python tuple.
 */
using System;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.ObjectCommands;
using PELTELOR.ElreVia.ScriptEngine;
using PELTELOR.ElreVia.ScriptEngine.BasicFunctionality;

namespace PELTELOR.ElreVia.ScriptDriverProjects {
  internal class NativeImportProgressReporter : INativeImportProgressReporter {
    private readonly INativeImportHandler _handler;
    private readonly IExtendedObject<IScriptProject> _project;

    private NativeImportProgressReporter(INativeImportHandler handler, IExtendedObject<IScriptProject> project) {
      _handler = handler;
      _project = project;
    }

    internal static INativeImportProgressReporter Wrap(INativeImportHandler handler, IExtendedObject<IScriptProject> project) {
      if (handler == null) {
        return null;
      } else {
        return new NativeImportProgressReporter(handler, project);
      }
    }

    public void HandleConflict(object sender, StructuredViewPasteConflictEventArgs e) {
      // Conflicts are visited in order; a cancel answer stops at once, so later conflicts keep the
      // overwrite flags they already had. Any answer other than cancel, overwrite or append leaves
      // that conflict's flag as it was.
      for (int i = 0; i < e.Conflicts.Length; i++) {
        PasteConflict conflict = e.Conflicts[i];
        var resolve = _handler.conflict(conflict.Name, ScriptDriverProjects.Instance.CreateScriptObject(_project, conflict.ExistingObjectGuid), conflict.NewObjectGuid);
        if (resolve == NativeImportResolve.cancel) {
          e.Cancel = true;
          return;
        }
        if (resolve == NativeImportResolve.overwrite) {
          e.SetOverwriteFlag(i, true);
        } else if (resolve == NativeImportResolve.append) {
          e.SetOverwriteFlag(i, false);
        }
      }
    }

    public void HandleProgress(object sender, StructuredViewPasteNodeEventArgs e) {
      // The handler gets null instead of a script object when the object GUID is not present in
      // the project.
      var newGuid = (APEnvironment.ObjectMgr.ExistsObject(_project.BaseObject.handle, e.ObjectGuid) ? ScriptDriverProjects.Instance.CreateScriptObject(_project, e.ObjectGuid) : null);
      _handler.progress(e.Name, newGuid, e.Exception);
    }

    public void HandleSkip(object sender, StructuredViewPasteSkipEventArgs e) {
      _handler.skipped(APEnvironment.ScriptEngine.CreatePythonTuple(e.ObjectNames));
    }
  }
}

/*
 * Adapts archive-serializer reports to an INativeExportReporter, passing the skipped type's full
 * name instead of the Type itself. IgnoreReporter is a do-nothing reporter whose virtual methods a
 * subclass can override one by one.
 */
using System;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.ScriptEngine.BasicFunctionality;
namespace PELTELOR.ElreVia.ScriptDriverProjects {
  internal class NativeExportForwarder : IArchiveReporter2 {
    private readonly INativeExportReporter _pythonReporter;
    internal NativeExportForwarder(INativeExportReporter pythonReporter) {
      // Putting IgnoreReporter in place of a null argument means the forwarding methods need no
      // null checks.
      _pythonReporter = pythonReporter ?? new IgnoreReporter();
    }

    public void ReportDataSkipped(Type type, string stSerializableValueName) {
      _pythonReporter.skipped(type.FullName, stSerializableValueName);
    }

    public void Warn(string stMessage) {
      _pythonReporter.warn(stMessage);
    }

    public void Cancel(string stMessage) {
      _pythonReporter.cancel(stMessage);
    }
  }

  public class IgnoreReporter : INativeExportReporter {
    public virtual void skipped(string typeName, string serializableValueName) {
    }

    public virtual void warn(string message) {
    }

    public virtual void cancel(string message) {
    }
  }
}

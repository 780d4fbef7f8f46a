/*
 * Defines the core script handle for a project: close, save, save as and archive, read-only status
 * flags and path, the active application, documentation output, and XML export and import through
 * reporter callbacks. It is also equatable with other project handles.
 */
using System.Collections.Generic;
using System.Runtime.InteropServices;

using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.ScriptEngine.BasicFunctionality
{
    [IndexedProperties()]
    [ReleasedInterface()]
    [DispId((int)ProjectDispatchId.BaseId)]
    public interface IScriptProject : IScriptTreeObject, IMEquatable<IScriptProject>
    {
        [DispId((int)ProjectDispatchId.close)]
        void close();
        [DispId((int)ProjectDispatchId.save)]
        void save();
        /// <summary>
        /// password is Optional, so save_as(path) passes null.
        /// </summary>
        [DispId((int)ProjectDispatchId.save_as)]
        void save_as(string path, [Optional] string password);

        [DispId((int)ProjectDispatchId.save_archive)]
        void save_archive(string path);

        bool dirty { [DispId((int) CmdInterfaceDispatchId.project_dirty)] get; }
        bool primary { [DispId((int) ProjectDispatchId.project_primary)] get; }

        bool library { [DispId((int) ProjectDispatchId.project_library)] get; }

        string path { [DispId((int) ProjectDispatchId.project_path)] get; }

        /// <summary>
        /// active_application is the only settable property here, and its getter and setter carry
        /// separate dispatch ids.
        /// </summary>
        IExtendedObject<IScriptObject> active_application
        {
            [DispId((int) ProjectDispatchId.active_application_get)]
            get;
            [DispId((int) ProjectDispatchId.active_application_set)]
            set;
        }
        [DispId((int) ProjectDispatchId.document)]
        void document(IEnumerable<IExtendedObject<IScriptObject>> objects);
        /// <summary>
        /// This params form of document takes the objects as separate arguments and, unlike the
        /// sequence form above, has no dispatch id of its own.
        /// </summary>
        void document(params IExtendedObject<IScriptObject>[] objects);
        /// <summary>
        /// path and recursive are Optional, so they default to null and false; the export result is
        /// returned as a string.
        /// </summary>
        [DispId((int) ProjectDispatchId.export_xml)]
        string export_xml(IExportReporter reporter, IEnumerable<IExtendedObject<IScriptObject>> objects, [Optional] string path, [Optional] bool recursive);
        [DispId((int) ProjectDispatchId.import_xml)]
        void import_xml(IImportReporter reporter, string dataOrPath);
    }
}

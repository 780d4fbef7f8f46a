/*
 * Adapts a script object to IScriptApplication by passing every property, search, rename, move,
 * removal and XML import or export straight to the wrapped IScriptObject; the adapter holds no
 * state of its own. Equality and hash code are forwarded too, so the adapter answers as the
 * wrapped object would. NoScriptApplicationObject is a marker with no members and one shared
 * instance.
 */
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.ScriptEngine;
using PELTELOR.ElreVia.ScriptEngine.BasicFunctionality;

namespace PELTELOR.ElreVia.ScriptDriverProjects
{
    /// <summary>
    /// Extension of a script object that is an application; every member acts on the wrapped
    /// object itself.
    /// </summary>
    internal sealed class ScriptApplication : IScriptApplication
    {
        private readonly IScriptObject _object;

        internal ScriptApplication(IScriptObject scriptObject)
        {
            // Stored as given; every member below reads it on each call, so the adapter always
            // reflects the object's current state.
            _object = scriptObject;
        }

        public IExtendedObject<IScriptObject> Extender => _object.Extender;

        public IExtendedObject<IScriptProject> project => _object.project;

        public int handle => _object.handle;

        public bool is_root => _object.is_root;

        public Guid type => _object.type;

        public Guid guid => _object.guid;

        public IList<Guid> embedded_object_types => _object.embedded_object_types;

        public int index => _object.index;

        public bool is_folder => _object.is_folder;

        public object parent => _object.parent;

        public IList<IExtendedObject<IScriptObject>> find(params string[] names) => _object.find(names);

        public IList<IExtendedObject<IScriptObject>> find(string name, bool recursive = false) => _object.find(name, recursive);

        public IList<IExtendedObject<IScriptObject>> get_children(bool recursive = false) => _object.get_children(recursive);

        public string get_name(bool resolve_localized_display_name) => _object.get_name(resolve_localized_display_name);

        public void rename(string stNewName) => _object.rename(stNewName);

        public void remove() => _object.remove();

        public void move(IExtendedObject<IScriptObject> new_parent, int new_index = -1) => _object.move(new_parent, new_index);

        public void move(IExtendedObject<IScriptProject> new_parent, int new_index = -1) => _object.move(new_parent, new_index);

        public string export_xml(IExportReporter reporter, string path, bool recursive) => _object.export_xml(reporter, path, recursive);

        public void import_xml(IImportReporter reporter, string dataOrPath) => _object.import_xml(reporter, dataOrPath);

        /// <summary>
        /// Returns what the wrapped object's Equals gives for other, so comparing an adapter yields
        /// that object's answer rather than a reference test on the adapter.
        /// </summary>
        public bool Equals(IScriptObject other) => _object.Equals(other);

        public bool Equals(IExtendedObject<IScriptObject> other) => _object.Equals(other);

        public override bool Equals(object obj) => _object.Equals(obj);

        /// <summary>
        /// Uses the wrapped object's hash code, which keeps hashing consistent with the forwarded
        /// Equals.
        /// </summary>
        public override int GetHashCode() => _object.GetHashCode();
    }

    /// <summary>
    /// Null-object extension given to script objects that are no application.
    /// </summary>
    internal sealed class NoScriptApplicationObject
    {
        /// <summary>
        /// Created once, when the type is first used, and shared by every caller that reads it.
        /// </summary>
        internal static readonly NoScriptApplicationObject INSTANCE = new NoScriptApplicationObject();
    }
}

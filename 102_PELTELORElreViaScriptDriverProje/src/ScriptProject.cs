/*
 * Exposes one open project to the scripting engine, keyed only by its integer handle: every member
 * looks the live core project up again through that handle instead of holding it. Searches and
 * child listings wrap project-structure nodes into script objects. PLCopenXML export builds a
 * cache of export objects per top-level tree, marks the requested objects with their required
 * parents first, and writes to a string or a file. PLCopenXML import reads XML text or a file,
 * drops objects the target parent rejects and passes a flattened list to the import service.
 * Native export and import run under an installed message catcher and turn any captured error text
 * into an exception, while saving, archiving, compiled-library creation and clean-all delegate to
 * environment services or command GUIDs, several of them only for the primary project.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

using PELTELOR.ElreVia.ApplicationObject;
using PELTELOR.ElreVia.Compiler;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DocExport;
using PELTELOR.ElreVia.LibManObject;
using PELTELOR.ElreVia.ObjectCommands;
using PELTELOR.ElreVia.PLCopenXML;
using PELTELOR.ElreVia.ProjectArchive;
using PELTELOR.ElreVia.ProjectInfoObject;
using PELTELOR.ElreVia.ProjectCompare;
using PELTELOR.ElreVia.ScriptEngine;
using PELTELOR.ElreVia.ScriptEngine.BasicFunctionality;
using PELTELOR.ElreVia.UserManagement;
using PELTELOR.ElreVia.Utilities;


namespace PELTELOR.ElreVia.ScriptDriverProjects
{
    /// <summary>
    /// Equality and hashing rest on the handle alone, so two wrapper instances for the same project
    /// compare equal and hash alike.
    /// </summary>
    internal sealed class ScriptProject : TreeObject<IScriptProject>, IScriptProject13, IScriptProject12, IScriptProject11, IScriptProject10,
        IScriptProject9, IScriptProject8, IScriptProject7, IScriptProject6, IScriptProject5, IScriptProject4, IScriptProject3, IScriptProject2,
        IScriptProject, IEquatable<IScriptProject>, IEquatable<IExtendedObject<IScriptProject>>
    {
        /// <summary>
        /// The only per-instance state besides the extender; properties such as dirty, path and
        /// primary resolve the core project from it on each call.
        /// </summary>
        readonly int _handle;

        internal ScriptProject(int iHandle)
            : base()
        {
            _handle = iHandle;
            // The extender set here is what the project property returns and what is handed to
            // every script object this class creates, so it must exist before any wrapping or find
            // call.
            this.Extender = APEnvironment.ScriptEngine.CreateExtendedObject<IScriptProject>(this);
        }

        internal ScriptProject(IProject project)
            : this(project.Handle)
        {
        }

        #region Properties

        public override IExtendedObject<IScriptProject> project
        {
            get
            {
                return this.Extender;
            }
        }

        public override int handle
        {
            get
            {
                return _handle;
            }
        }

        public bool dirty
        {
            get
            {
                return this.CoreProject.Dirty;
            }
        }

        public bool primary
        {
            get
            {
                return this.CoreProject.Primary;
            }
        }

        public bool library
        {
            get
            {
                return this.CoreProject.Library;
            }
        }

        public string path
        {
            get
            {
                return this.CoreProject.Path;
            }
        }

        public IExtendedObject<IScriptObject> active_application
        {
            get
            {
                // The core project stores the active application as a GUID; the getter wraps that
                // GUID into a script object owned by this project's extender.
                return ScriptDriverProjects.Instance.CreateScriptObject(this.Extender, this.CoreProject.ActiveApplication);
            }

            set
            {
                Guid id = value.BaseObject.guid;
                // The meta stub is looked up under the handle of the passed object, so an object
                // that cannot be resolved there yields null and is rejected together with
                // non-application objects.
                var meta = APEnvironment.ObjectMgr.GetMetaObjectStub(value.BaseObject.handle, id);
                if (meta == null || !typeof(IApplicationObject).IsAssignableFrom(meta.ObjectType))
                {
                    throw new InvalidOperationException("This command only works application objects!");
                }
                // Only the GUID is stored, which is why the type check above has to come first.
                this.CoreProject.ActiveApplication = id;
            }
        }

        #endregion //Properties

        public override IList<IExtendedObject<IScriptObject>> find(params string[] namePath)
        {
            // FindPath receives the top-level nodes, the first name, the whole name path and the
            // start index 1.
            return this.Wrap(this.FindPath(this.ProjectStructure.GetNodes(), namePath[0], namePath, 1));
        }

        public override IList<IExtendedObject<IScriptObject>> find(string stName, bool recursive)
        {
            // Recursive search looks at every level of the structure; the non-recursive branch
            // matches only against top-level nodes.
            if (recursive)
            {
                return this.Wrap(this.FindRecursive(this.ProjectStructure.GetNodes(), stName));
            }
            else
            {
                return this.Wrap(this.Match(this.ProjectStructure.GetNodes(), stName));
            }
        }

        public override IList<IExtendedObject<IScriptObject>> get_children(bool bRecursive)
        {
            if (bRecursive)
            {
                // GetAllNodes yields the whole structure at every depth, while GetNodes yields
                // only top-level nodes.
                return this.Wrap(this.ProjectStructure.GetAllNodes());
            }
            else
            {
                return this.Wrap(this.ProjectStructure.GetNodes());
            }
        }

        public override bool is_root
        {
            // A project is the root of its own object tree, so this is constant.
            get { return true; }
        }

        #region Methods

        public void close()
        {
            this.CoreProject.Close();
        }

        public void save()
        {
            // Held in a local because CoreProject performs a lookup on each access; Save and the
            // flag below act on the same instance.
            var project = this.CoreProject;
            project.Save();
            // The explicit-save flag is only set when the core project implements IProject5;
            // otherwise saving still happens without it.
            if (project is IProject5 project5)
            {
                project5.ExplicitlySaved = true;
            }
        }

        public void save_as(string stPath, string stPassword)
        {
            // Null leaves encryption as it is, an empty string turns it off, and any other value
            // turns it on with that password; this is applied before the path change and the save,
            // so the new file is written with the chosen setting.
            if (stPassword != null)
            {
                if (stPassword.Equals(string.Empty))
                {
                    APEnvironment.ObjectMgr.DisableEncryption(handle);
                }
                else
                {
                    APEnvironment.ObjectMgr.EnableEncryption(handle, stPassword);
                }
            }
            // Setting the path first makes the following save write to the new location.
            this.CoreProject.Path = stPath;
            this.save();
        }

        public void save_archive(string stArchiveFile)
        {
            // The plain overload archives with the default categories, no comment and no extra
            // files.
            this.SaveArchive(stArchiveFile, ScriptProjectArchiveCategories.Default, null, null);
        }

        public void document(params IExtendedObject<IScriptObject>[] objects)
        {
            // The cast selects the enumerable overload; without it the call would resolve to this
            // params overload again.
            this.document((IEnumerable<IExtendedObject<IScriptObject>>)objects);
        }

        public void document(IEnumerable<IExtendedObject<IScriptObject>> objects)
        {
            if (APEnvironment.Engine.Frame == null)
            {
                //The document service in the GUIEngineFrame is not existing, so the "print document"-command would abort with a NullReferenceException.
                throw new InvalidOperationException(Resource1.PrintingNotSupportedInNoUIMode);
            }

            var service = APEnvironment.CreateFirstDocumentService();
            // GUIDs are collected in the order the objects were given and passed to the document
            // service as one array.
            var guids = new List<Guid>();

            foreach (var obj in objects)
            {
                guids.Add(obj.BaseObject.guid);
            }

            service.Document(guids.ToArray(), true, true);
        }

        public string export_xml(IExportReporter reporter, IEnumerable<IExtendedObject<IScriptObject>> objects, string stPath, bool bRecursive)
        {
            // Older overloads forward with folder structure and plain-text declarations both off.
            return export_xml(reporter, objects, stPath, bRecursive, false, false);
        }

        public void import_xml(IImportReporter reporter, string stDataOrPath)
        {
            // Guid.Empty as the parent means the objects are imported at the root of this project.
            ImportXml(reporter, stDataOrPath, this.handle, Guid.Empty, false);
        }

        public string export_xml(IExportReporter reporter, IEnumerable<IExtendedObject<IScriptObject>> objects, string stPath, bool bRecursive, bool bExportFolderStructure)
        {
            return export_xml(reporter, objects, stPath, bRecursive, bExportFolderStructure, false);
        }

        public void import_xml(IImportReporter reporter, string stDataOrPath, bool bImportFolderStructure)
        {
            ImportXml(reporter, stDataOrPath, this.handle, Guid.Empty, bImportFolderStructure);
        }

        public void export_native(IEnumerable<IExtendedObject<IScriptObject>> objects, string destination, bool includeChildren,
            bool oneFilePerSubtree, string profileName, INativeExportReporter reporter)
        {
            // Nodes for all requested objects, and optionally their subtrees, are gathered first
            // so that the native export runs as one call.
            var nodes = new Utilities.Set<IPSNode>();
            foreach (var obj in objects)
            {
                // The first object from another project throws before anything is exported.
                if (obj.BaseObject.handle != this.handle)
                {
                    throw new InvalidOperationException(Resource1.AllExportedObjectsMustBeFromTheSameProject);
                }
                //find PSNode
                var psNode = this.ProjectStructure.FindNode(obj.BaseObject.guid, true);
                nodes.Add(psNode);
                if (includeChildren)
                {
                    // When children are requested, every descendant of the node is added, not just
                    // the direct children.
                    AddChildren(nodes, psNode);
                }
            }

            ExportNative(reporter, nodes, destination, oneFilePerSubtree, profileName);
        }

        public NativeImportResult import_native(IEnumerable<string> filenames, NativeImportFilter filter, INativeImportHandler handler)
        {
            // While the catcher is installed, error text reported through the message service
            // during the import is collected and rethrown as an exception once Import returns.
            using (var catcher = MessageServiceHandler.InstallMessageService())
            {
                var nativeXmlImportService = APEnvironment.CreateNativeXmlImportService();
                nativeXmlImportService.ErrorHandling = ErrorHandling.StopAtError | ErrorHandling.StopAtInfo |
                    ErrorHandling.StopAtWarning | ErrorHandling.DontDisplaySuccess;
                // A null filter becomes a pass-through delegate, so every entry is imported.
                EntryFilter f = WrapEntryFilter(filter);
                // Progress callbacks are wrapped together with this project's extender before they
                // reach the script handler.
                var progressReporter = NativeImportProgressReporter.Wrap(handler, this.Extender);
                var result = nativeXmlImportService.Import(handle, filenames, f, progressReporter);
                // The result is returned only when no error text was captured.
                if (!string.IsNullOrEmpty(catcher.ErrorMessage))
                {
                    throw new Exception(catcher.ErrorMessage);
                }
                return result;
            }
        }

        public NativeImportResult import_native(string filename, NativeImportFilter filter, INativeImportHandler handler)
        {
            // The single-file overload wraps the name in a one-element array and reuses the list
            // overload.
            return this.import_native(new string[] { filename }, filter, handler);
        }
        #endregion

        #region Implementation

        /// <summary>
        /// Adapts a script predicate to the service's entry filter: the predicate is called with
        /// the entry's name, object GUID, the full name of the object's runtime type and its path
        /// as a Python tuple, and the kept entries stay in their original order.
        /// </summary>
        internal static EntryFilter WrapEntryFilter(NativeImportFilter filter)
        {
            if (filter == null)
            {
                return delegate (ISVObjectStreamEntry[] entries) { return entries; };
            }
            else
            {
                return delegate (ISVObjectStreamEntry[] entries)
                {
                    // Capacity equals the input length because at most every entry is kept.
                    var result = new List<ISVObjectStreamEntry>(entries.Length);
                    foreach (var entry in entries)
                    {
                        if (filter.Invoke(entry.MetaObject.Name, entry.MetaObject.ObjectGuid, entry.Object.GetType().FullName, 
                            APEnvironment.ScriptEngine.CreatePythonTuple(entry.Path)))
                        {
                            result.Add(entry);
                        }
                    }
                    return result.ToArray();
                };
            }
        }

        /// <summary>
        /// Depth-first: each child is added before its own descendants, so a parent node always
        /// precedes its subtree.
        /// </summary>
        private void AddChildren(Set<IPSNode> nodes, IPSNode node)
        {
            foreach (var child in node.GetNodes())
            {
                nodes.Add(child);
                this.AddChildren(nodes, child);
            }
        }

        /// <summary>
        /// Fetched by handle on each access rather than cached, so every use sees whatever project
        /// is currently registered under that handle.
        /// </summary>
        private IProject CoreProject
        {
            get
            {
                return Common.Projects.GetProjectByHandle(this.handle);
            }
        }

        private string ExportXml(ref IExportReporter reporter, IEnumerable<IExtendedObject<IScriptObject>> objects, string stPath, bool bRecursive,
            bool bExportFolderStructure, bool bPlainText)
        {
            // A missing reporter is replaced by a silent one that resolves conflicts by replacing.
            if (reporter == null)
            {
                reporter = new SilentReporter(ConflictResolve.Replace);
            }

            var service = APEnvironment.CreatePLCopenXMLExportService();

            var exportObjects = this.CreateExportObjectList(reporter, objects, bRecursive, service);

            // When the reporter asks to abort while the object list is built, null is returned
            // before any stream or output file is opened.
            if (reporter.aborting)
            {
                return null;
            }

            string result;
            // With no path the XML is written to memory and returned as a UTF-8 string; with a
            // path it is written to that file and null is returned.
            if (string.IsNullOrEmpty(stPath))
            {
                using (var stream = new MemoryStream())
                {
                    this.ExportToStream(reporter, service, exportObjects, bExportFolderStructure, bPlainText, stream);
                    var data = stream.ToArray();
                    result = System.Text.Encoding.UTF8.GetString(data);
                }
            }
            else
            {
                // FileMode.Create creates the file or truncates an existing one.
                using (Stream stream = new AuthFileStream(stPath, FileMode.Create))
                {
                    this.ExportToStream(reporter, service, exportObjects, bExportFolderStructure, bPlainText, stream);
                    result = null;
                }
            }

            return result;
        }

        /// <summary>
        /// Chooses the newest service interface available: version 3 takes both the plain-text and
        /// folder options through a settings object, version 2 takes only the folder option and
        /// version 1 takes neither, and asking for an option the service cannot handle throws
        /// instead of being silently dropped.
        /// </summary>
        private void ExportToStream(IExportReporter reporter, IPLCopenXMLExportService service, List<IPLCopenXMLExportObject> exportObjects,
            bool bExportFolderStructure, bool bPlainText, Stream stream)
        {
            var service2 = service as IPLCopenXMLExportService2;
            // The version-3 cast is made from the version-2 reference, so a service implementing
            // version 3 but not version 2 takes the version-1 path.
            var service3 = service2 as IPLCopenXMLExportService3;
            if (service3 != null)
            {
                var settings = service3.CreateExportSettings();
                settings.ExportDeclarationsAsPlainText = bPlainText;
                settings.ExportFolderStructure = bExportFolderStructure;
                service3.Export(handle, exportObjects, stream, settings, new ExportForwarder(reporter));
            }
            else
            {
                if (bPlainText)
                {
                    throw new InvalidOperationException(Resource1.PlainTextExportNeedsPlcOpenXmlExportService3);
                }
                if (service2 != null)
                {
                    service2.Export(handle, exportObjects, stream, bExportFolderStructure, new ExportForwarder(reporter));
                }
                else
                {
                    if (bExportFolderStructure)
                    {
                        throw new InvalidOperationException(Resource1.FolderExportNeedsPlcOpenXmlExportService2);
                    }
                    service.Export(handle, exportObjects, stream, new ExportForwarder(reporter));
                }
            }
        }

        /// <summary>
        /// The cache is keyed by project handle and object GUID and holds every object of each
        /// export tree already built, so several objects from one tree share a single tree of
        /// export objects.
        /// </summary>
        private List<IPLCopenXMLExportObject> CreateExportObjectList(IExportReporter reporter, IEnumerable<IExtendedObject<IScriptObject>> objects,
            bool bRecursive, IPLCopenXMLExportService service)
        {
            var aPlcOpenXmlExportObjectCache = new Dictionary<Tuple<int, Guid>, IPLCopenXMLExportObject>();
            var result = new List<IPLCopenXMLExportObject>();
            foreach (IExtendedObject<IScriptObject> scriptObj in objects)
            {
                var baseObject = scriptObj.BaseObject;
                var tuple = Tuple.Create(baseObject.handle, baseObject.guid);
                IPLCopenXMLExportObject exportObject;
                if (!aPlcOpenXmlExportObjectCache.TryGetValue(tuple, out exportObject))
                {
                    exportObject = this.AddObjectTreeToCache(aPlcOpenXmlExportObjectCache, baseObject.handle, baseObject.guid, service);
                }
                // A null entry means the object cannot be exported; it is reported and skipped
                // while the loop continues with the rest.
                if (exportObject == null)
                {
                    reporter.nonexportable(scriptObj);
                    continue;
                }

                this.MarkForExport(result, exportObject, bRecursive);
            }
            return result;
        }

        /// <summary>
        /// Walks up to the topmost ancestor, creates the export object for that root, caches the
        /// whole exported subtree and then returns the entry for the requested GUID; for example,
        /// asking for C under B under root A creates A's tree, caches A, B and C and returns C, so
        /// a later request for B hits the cache directly.
        /// </summary>
        private IPLCopenXMLExportObject AddObjectTreeToCache(Dictionary<Tuple<int, Guid>, IPLCopenXMLExportObject> cache,
            int iProjectHandle, Guid objectGuid, IPLCopenXMLExportService service)
        {
            var metaObjectStub = APEnvironment.ObjectMgr.GetMetaObjectStub(iProjectHandle, objectGuid);
            if (metaObjectStub == null)
            {
                // An object without a meta stub cannot be exported.
                return null;
            }
            while (metaObjectStub.ParentObjectGuid != Guid.Empty)
            {
                metaObjectStub = APEnvironment.ObjectMgr.GetMetaObjectStub(iProjectHandle, metaObjectStub.ParentObjectGuid);
                // Reaching an ancestor that is already cached means its tree was built earlier
                // without the requested object, since otherwise the caller's cache lookup would
                // have found it, so it is treated as not exportable.
                if (cache.ContainsKey(Tuple.Create(iProjectHandle, metaObjectStub.ObjectGuid)))
                {
                    return null;
                }
            }
            var exportObject = service.CreateExportObject(iProjectHandle, metaObjectStub.ObjectGuid);
            // A null export object is stored as well, so later objects under the same root find it
            // cached and are not retried.
            cache[Tuple.Create(iProjectHandle, metaObjectStub.ObjectGuid)] = exportObject;
            if (exportObject == null)
            {
                return null;
            }
            this.AddChildrenToCache(cache, exportObject);
            IPLCopenXMLExportObject result;
            // The requested object can still be missing from the export tree of its root, in which
            // case null is returned.
            if (cache.TryGetValue(Tuple.Create(iProjectHandle, objectGuid), out result))
            {
                return result;
            }
            return null;
        }

        private void AddChildrenToCache(Dictionary<Tuple<int, Guid>, IPLCopenXMLExportObject> cache, IPLCopenXMLExportObject obj)
        {
            // A null children array ends the recursion for that branch.
            IPLCopenXMLExportObject[] children = obj.Children;
            if (children == null)
            {
                return;
            }
            foreach (var child in children)
            {
                // Children are stored under their own project handle and GUID, overwriting any
                // earlier entry for the same key.
                cache[Tuple.Create(child.ProjectHandle, child.ObjectGuid)] = child;
                this.AddChildrenToCache(cache, child);
            }
        }

        private void MarkForExport(List<IPLCopenXMLExportObject> targetList, IPLCopenXMLExportObject obj, bool bRecursive)
        {
            // The MarkedForExport flag makes each object appear in the list at most once, even
            // when it is reached from several requests.
            if (!obj.MarkedForExport)
            {
                // An object that needs its parent marks that parent first, non-recursively, so the
                // parent precedes it; for X with required parent P the list becomes P, X, followed
                // by X's children when recursive.
                if (obj.RequiresParentObject)
                {
                    this.MarkForExport(targetList, obj.Parent, false);
                }
                //add to list (after parent objects!)
                obj.MarkedForExport = true;
                targetList.Add(obj);
            }

            //mark children in recursion
            if (!bRecursive) return;
            var children = obj.Children;
            if (children == null) return;
            foreach (var child in children)
            {
                MarkForExport(targetList, child, true);
            }
        }

        /// <summary>
        /// Static so that other callers can import beneath any object of any project, not only at
        /// the root of this one.
        /// </summary>
        internal static void ImportXml(IImportReporter pythonReporter, string stDataOrPath, int iParentProject,
            Guid parentObject, bool bImportFolderStructure)
        {
            // A missing script reporter becomes a silent reporter that replaces on conflict, and
            // the forwarder adapts it to the service's reporter interface.
            IPLCopenXMLImportReporter reporter = new ImportForwarder(pythonReporter ?? new SilentReporter(ConflictResolve.Replace));

            Stream stream;
            // Any '<' in the argument makes it XML content; otherwise it is opened as a file path
            // for reading.
            if (stDataOrPath.IndexOf('<') >= 0)
            {
                stream = new MemoryStream(System.Text.Encoding.UTF8.GetBytes(stDataOrPath));
            }
            else
            {
                stream = new AuthFileStream(stDataOrPath, FileMode.Open, FileAccess.Read);
            }

            // The using block disposes whichever stream was chosen, memory or file.
            using (stream)
            {
                var service = APEnvironment.CreatePLCopenXMLImportService();
                var file = service.Open(stream);

                //prevent import into folders (but folders are allowed as parent object in general!)
                var psNode = APEnvironment.ObjectMgr.GetProjectStructure(iParentProject).FindNode(parentObject, true);
                // Climbs past folder nodes to the nearest non-folder ancestor; when none exists
                // the parent becomes Guid.Empty, which FilterForParents treats as a null parent.
                while (psNode != null && psNode.IsFolder) { psNode = psNode.ParentNode; }
                var parent = (psNode != null ? psNode.ObjectGuid : Guid.Empty);
                // Only this acceptance check uses the non-folder ancestor; the import itself still
                // targets parentObject.
                var objects = FilterForParents(file.Objects, iParentProject, parent, reporter);

                // Throws both when the file holds no objects and when the parent rejected all of
                // them.
                if (objects.Count == 0)
                {
                    throw new Exception(Resource1.NoImportableObjects);
                }

                // The undo manager is taken from the primary project's handle, and when there is
                // one the folder-structure import is grouped into a single compound undo step.
                var undoManager = APEnvironment.ObjectMgr.GetUndoManager(APEnvironment.Engine.Projects.PrimaryProject.Handle);
                if (bImportFolderStructure)
                {
                    var service2 = service as IPLCopenXMLImportService2;
                    if (service2 != null)
                    {
                        try
                        {
                            if (undoManager != null)
                            {
                                undoManager.BeginCompoundAction("PLCopenXMLImport");
                            }
                            // Flatten passes the top-level objects together with all their
                            // descendants.
                            service2.Import(iParentProject, parentObject, file, Flatten(objects), false, true, reporter);
                        }
                        finally
                        {
                            // Ending the compound action in finally keeps the undo grouping closed
                            // even when the import throws.
                            if (undoManager != null)
                            {
                                undoManager.EndCompoundAction();
                            }
                        }
                    }
                    else
                    {
                        throw new InvalidOperationException(Resource1.FolderExportNeedsPlcOpenXmlExportService2);
                    }
                }
                else
                {
                    service.Import(iParentProject, parentObject, file, Flatten(objects), false, reporter);
                }
            }
        }

        /// <summary>
        /// Rejected objects are reported as an error and as skipped, and the remaining objects keep
        /// their order.
        /// </summary>
        static ICollection<IPLCopenXMLImportObject> FilterForParents(IPLCopenXMLImportObject[] objects, int nParentProject,
            Guid parentGuid, IPLCopenXMLImportReporter reporter)
        {
            // Guid.Empty means no parent object, so acceptance is checked against null.
            IObject parent = parentGuid == Guid.Empty ? null
                : APEnvironment.ObjectMgr.GetObjectToRead(nParentProject, parentGuid).Object;

            var result = new List<IPLCopenXMLImportObject>(objects.Length);

            foreach (var obj in objects)
            {
                if (obj.AcceptsParentObject(parent))
                {
                    result.Add(obj);
                }
                else
                {
                    reporter.ReportError(string.Format(Resource1.ObjectInvalidOrNotAcceptedByParent, obj.Name));
                    reporter.ReportSkipped(obj.Name);
                }
            }

            return result;
        }

        private void ExportNative(INativeExportReporter reporter, IEnumerable<IPSNode> nodes, string stDestination, bool bOneFilePerSubtree, string stProfileName)
        {
            using (var catcher = MessageServiceHandler.InstallMessageService())
            {
                // A null profile name yields a null profile, which is passed on together with the
                // name.
                Profile profile = this.FindProfile(stProfileName);
                var service = APEnvironment.CreateNativeXmlExportService();
                service.ErrorHandling = ErrorHandling.StopAtError | ErrorHandling.StopAtInfo |
                    ErrorHandling.StopAtWarning | ErrorHandling.DontDisplaySuccess;

                service.Export(nodes, stDestination, bOneFilePerSubtree, profile, stProfileName, new NativeExportForwarder(reporter));
                // As in native import, captured error text from the message service becomes an
                // exception after Export returns.
                if (!string.IsNullOrEmpty(catcher.ErrorMessage))
                {
                    throw new Exception(catcher.ErrorMessage);
                }
            }
        }

        /// <summary>
        /// Looks in three places: the profile this project reports, used only when its name is
        /// exactly equal to the requested one, then the profile list, and finally the informational
        /// profile list.
        /// </summary>
        private Profile FindProfile(string stProfileName)
        {
            if (stProfileName == null)
            {
                return null;
            }
            //try to find profile from current device/application
            Profile result;
            string profileName;
            if (APEnvironment.ObjectMgr.GetProfile(this.handle, out result, out profileName))
            {
                // string.Equals(string) is an ordinal, case-sensitive comparison, so names must
                // match exactly.
                if (profileName.Equals(stProfileName))
                {
                    return result;
                }
            }
            //try to find used profile
            try
            {
                result = ComponentManager.Singleton.ProfileList.GetProfile(stProfileName);
                if (result != null)
                {
                    return result;
                }
            }
            catch (ProfileLoadException)
            {
                //catch and ignore the exception, and continue with profile lookup for library projects below
            }
            //try to load library profile -> needed for ToCompare for profile check
            return ComponentManager.Singleton.InformationalProfileList.GetProfile(stProfileName);
        }

        #endregion //Implementation

        #region IEquatable<IScriptProject> Members

        public bool Equals(IScriptProject other)
        {
            // Two wrappers are equal when they refer to the same handle, even if they are
            // different instances.
            return object.ReferenceEquals(this, other) || (other != null && this.handle == other.handle);
        }

        public bool Equals(IExtendedObject<IScriptProject> other)
        {
            // An extended object is compared through its base object, so a wrapper and its
            // extender compare equal.
            return other != null && this.Equals(other.BaseObject);
        }

        public override bool Equals(object obj)
        {
            // Arguments of any other type make both casts null, and both overloads then return
            // false.
            return object.ReferenceEquals(this, obj) || this.Equals(obj as IScriptProject) || this.Equals(obj as IExtendedObject<IScriptProject>);
        }

        public override int GetHashCode()
        {
            // Hashing the handle matches Equals, so equal wrappers land in the same dictionary
            // bucket.
            return this.handle.GetHashCode();
        }

        #endregion

        #region IFormattable Members

        public override string ToString()
        {
            // Reading path performs a core-project lookup through the handle.
            return string.Format("Project(Project={0}, stPath={1})", handle, path);
        }

        #endregion

        #region IScriptProject Members

        /// <summary>
        /// Lazy pre-order traversal: for A with children B (which has child C) and D the order is
        /// A, B, C, D; a null collection yields nothing.
        /// </summary>
        private static IEnumerable<IPLCopenXMLImportObject> Flatten(IEnumerable<IPLCopenXMLImportObject> objects)
        {
            if (objects != null)
            {
                foreach (var obj in objects)
                {
                    yield return obj;
                    foreach (var child in Flatten(obj.Children))
                    {
                        yield return child;
                    }
                }
            }
        }

        /// <summary>
        /// The session is fetched by handle on every access, so login and logout act on the current
        /// user-management session.
        /// </summary>
        ISession Session { get { return APEnvironment.UserManagement.GetSession(handle); } }

        public void login(string username, string password)
        {
            Session.Login(username, password);
        }

        public void logout()
        {
            Session.Logout();
        }

        public IScriptUserManagement user_management { get { return ScriptUserManagement.Get(this); } }

        public bool has_project_info
        {
            get
            {
                // Checks for the project-information object under its fixed GUID without creating
                // it.
                return APEnvironment.ObjectMgr.ExistsObject(this._handle, Common.GUID_PROJECTINFOOBJECT);
            }
        }

        public IScriptProjectSettings project_settings { get { return ScriptProjectSettings.Get(this); } }

        public IExtendedObject<IScriptObject> get_project_info()
        {
            // A missing project-information object is created at the project root first, so the
            // call always returns a wrapper and may change the project.
            if (!APEnvironment.ObjectMgr.ExistsObject(this._handle, Common.GUID_PROJECTINFOOBJECT))
            {
                IProjectInfoObject projectInfo = APEnvironment.CreateProjectInfoObject();
                APEnvironment.ObjectMgr.AddObject(this._handle, Guid.Empty, Common.GUID_PROJECTINFOOBJECT, projectInfo, "Project Information", -1);
            }
            return ScriptDriverProjects.Instance.CreateScriptObject(this.Extender, Common.GUID_PROJECTINFOOBJECT);
        }


        public void check_all_pool_objects()
        {
            // Refuses to run unless this wrapper's handle is the primary project's handle.
            if (APEnvironment.Engine.Projects.PrimaryProject == null || APEnvironment.Engine.Projects.PrimaryProject.Handle != this._handle)
            {
                throw new InvalidOperationException("This command only works for the primary project!");
            }

            // A primary project whose path ends with ".project" is rejected; other paths go on to
            // the command.
            if (APEnvironment.Engine.Projects.PrimaryProject.Path.EndsWith(".project"))
            {
                //only libraries contain pool-objects
                throw new InvalidOperationException("This command only works for libraries!");
            }
            ((ICommandManager2)Common.CommandManager).ExecuteCommand(Common.GUID_CHECKALLPOOLOBJECTS, new string[0]);
        }

        public void clean_all()
        {
            if (APEnvironment.Engine.Projects.PrimaryProject == null || APEnvironment.Engine.Projects.PrimaryProject.Handle != this._handle)
            {
                throw new InvalidOperationException("This command only works for the primary project!");
            }

            // Refuses while any application is reported as logged in online.
            if (APEnvironment.OnlineMgr.GetLoggedInApplications(true).Length != 0)
            {
                throw new InvalidOperationException(Resource1.CannotCleanAllWhileLoggedIn);
            }

            // All projects are loaded before the enabled check, so that check and the clean-all
            // command see every project.
            Common.EnforceAllProjectsLoaded();

            if (!((ICommandManager3)Common.CommandManager).GetCommandEnabled(Common.GUID_CLEANALL))
            {
                throw new InvalidOperationException(string.Format(Resource1.CommandX0IsNotEnabled, Common.GUID_CLEANALL));
            }

            ((ICommandManager2)Common.CommandManager).ExecuteCommand(Common.GUID_CLEANALL, new string[] { "--force" });
        }

        public void generate_runtime_system_files(string destination_directory, bool generate_m4 = true, bool generate_c = false)
        {
            // An empty destination means the project's own folder, a relative one is resolved
            // against that folder and a rooted one is used as given; for a project at
            // D:\p\Lib.library and destination "out" the result is D:\p\out with Name=Lib.
            if (string.IsNullOrEmpty(destination_directory))
            {
                destination_directory = Path.GetDirectoryName(this.path);
            }
            else if (!Path.IsPathRooted(destination_directory))
            {
                destination_directory = Path.Combine(Path.GetDirectoryName(this.path), destination_directory);
            }

            string libName = Path.GetFileNameWithoutExtension(this.path);
            // At least one output kind has to be requested; the check comes after the destination
            // has been resolved.
            if (!generate_m4 && !generate_c)
            {
                throw new InvalidOperationException("At least one of generate_m4 and generate_c has to be true!");
            }
            // Booleans are passed as "True" or "False" through bool.ToString.
            string[] args = new string[] { "Path=" + destination_directory, "Name=" + libName, "M4=" + generate_m4.ToString(), "C=" + generate_c.ToString() };
            ((ICommandManager2)Common.CommandManager).ExecuteCommand(Common.GUID_GENERATEEXTLIBM4, args);
        }

        public void create_folder(string foldername)
        {
            // Without a view, folders go into the POU structured view.
            this.CreateFolder(foldername, GetStructuredView(Common.GUID_SV_POU));
        }

        public void create_folder(string foldername, Guid structuredView)
        {
            // Guid.Empty also falls back to the POU view.
            if (structuredView == Guid.Empty)
            {
                this.CreateFolder(foldername, GetStructuredView(Common.GUID_SV_POU));
            }
            else
            {
                this.CreateFolder(foldername, GetStructuredView(structuredView));
            }
        }

        private void CreateFolder(string stFolderName, IStructuredView structuredView)
        {
            // The folder object is created for the given view and added under a freshly generated
            // GUID.
            var folderObj = CreateFolderForSV(structuredView);
            structuredView.AddObject(Guid.NewGuid(), folderObj, stFolderName);
        }

        public void save_as_compiled_library(string destination_name)
        {
            var project = APEnvironment.Engine.Projects.PrimaryProject;
            if (project == null || project.Handle != this.handle)
            {
                throw new InvalidOperationException("This command only works for the primary project!");
            }

            // The compiled-library extension is supplied for the project's handle rather than
            // fixed here.
            var ext = APEnvironment.CompiledLibraryCreator.GetCompiledLibraryFileExtension(project.Handle);
            string destinationPath;
            // An empty name keeps the project's path with the extension swapped, an existing
            // directory receives the project's file name with that extension, and anything else is
            // used exactly as given without changing its extension.
            if (string.IsNullOrEmpty(destination_name))
            {
                destinationPath = Path.ChangeExtension(project.Path, ext);
            }
            else if (Directory.Exists(destination_name))
            {
                string projectName = Path.GetFileName(project.Path);
                destinationPath = Path.ChangeExtension(Path.Combine(destination_name, projectName), ext);
            }
            else
            {
                destinationPath = destination_name;
            }

            var managedLibraryMgr2 = APEnvironment.CreateManagedLibraryMgr();
            // Unsaved changes are saved before the compiled library is written.
            if (project.Dirty)
            {
                project.Save();
            }

            managedLibraryMgr2.SavePrimaryProjectAsCompiledLibrary(destinationPath);
        }

        public string export_xml(IExportReporter reporter,
            IEnumerable<IExtendedObject<IScriptObject>> objects, string stPath,
            bool bRecursive, bool bExportFolderStructure, bool bPlainText)
        {
            // Every export_xml overload ends here; this one passes the caller's reporter, which
            // may still be null.
            return this.ExportXml(ref reporter, objects, stPath, bRecursive, bExportFolderStructure, bPlainText);
        }

        public string export_xml(IEnumerable<IExtendedObject<IScriptObject>> objects, string stPath,
            bool bRecursive, bool bExportFolderStructure, bool bPlainText)
        {
            // A null reporter leads to the silent replacing reporter inside ExportXml.
            return this.export_xml(null, objects, stPath, bRecursive, bExportFolderStructure, bPlainText);
        }

        public void import_xml(ConflictResolve conflictResolve, string dataOrPath, bool bImportFolderStructure)
        {
            // The caller's conflict resolution is applied through a silent reporter, so no
            // questions reach the script.
            this.import_xml(new SilentReporter(conflictResolve), dataOrPath, bImportFolderStructure);
        }

        public void import_xml(string dataOrPath, bool bImportFolderStructure)
        {
            // The cast picks the IImportReporter overload for the null argument.
            this.import_xml((IImportReporter)null, dataOrPath, bImportFolderStructure);
        }

        public IScriptComparisonResult compare_to(IExtendedObject<IScriptProject> right_project,
            ComparisonFlags flags = ComparisonFlags.None)
        {
            // This project is the left side of the comparison and right_project the right side.
            return new ScriptComparisonResult(Extender, right_project, flags);
        }

        public void save_archive(string stPath, params IScriptProjectArchiveCategory[] additional_categories)
        {
            // Every save_archive overload funnels into SaveArchive with an optional comment and
            // optional extra files.
            this.SaveArchive(stPath, additional_categories);
        }

        public void save_archive(string stPath, string comment, params IScriptProjectArchiveCategory[] additional_categories)
        {
            this.SaveArchive(stPath, additional_categories, comment);
        }

        public void save_archive(string stPath, IEnumerable<string> additional_files,
            params IScriptProjectArchiveCategory[] additional_categories)
        {
            this.SaveArchive(stPath, additional_categories, null, additional_files);
        }

        public void save_archive(string stPath, string comment, IEnumerable<string> additional_files,
            params IScriptProjectArchiveCategory[] additional_categories)
        {
            this.SaveArchive(stPath, additional_categories, comment, additional_files);
        }

        public void save_archive(string stPath, IEnumerable<IScriptProjectArchiveCategory> additional_categories)
        {
            this.SaveArchive(stPath, additional_categories);
        }

        public void save_archive(string stPath, string[] additional_files, IEnumerable<IScriptProjectArchiveCategory> additional_categories)
        {
            this.SaveArchive(stPath, additional_categories, null, additional_files);
        }

        public void save_archive(string stPath, string comment,
            string[] additional_files, IEnumerable<IScriptProjectArchiveCategory> additional_categories)
        {
            this.SaveArchive(stPath, additional_categories, comment, additional_files);
        }

        public void save_archive(string stPath, string comment,
            IEnumerable<string> additional_files, IEnumerable<IScriptProjectArchiveCategory> additional_categories)
        {
            this.SaveArchive(stPath, additional_categories, comment, additional_files);
        }


        private void SaveArchive(string stArchiveFile, IEnumerable<IScriptProjectArchiveCategory> additionalCategories,
            string stComment = null, IEnumerable<string> additionalFiles = null)
        {
            // A missing file list becomes an empty array, so the archive service always receives a
            // collection.
            if (additionalFiles == null)
                additionalFiles = new string[0];

            // The archive file is created, or truncated if it exists, before the archive service
            // is requested.
            using (Stream outStream = new AuthFileStream(stArchiveFile, FileMode.Create))
            {
                var svc = APEnvironment.CreateFirstProjectArchiveService();
                // Archive items are built from this project's handle and the extra categories.
                IEnumerable<IProjectArchiveItem> items = ScriptProjectArchiveCategories.CreateArchiveItems(handle, additionalCategories);
                svc.CreateArchiveFile(handle, true, items, additionalFiles, stComment, outStream);
            }
        }

        public string export_doc(string stPath = null, string stExternals = null,
            Formatting formatting = Formatting.Pretty)
        {
            // When no JSON document exporter is available the call returns null and writes
            // nothing.
            var exporter = APEnvironment.JSONDocExporterOrNull;
            if (exporter == null) return null;

            // Derive the folder for external declarations and implementations from stPath.
            if (string.IsNullOrEmpty(stExternals) && !String.IsNullOrEmpty(stPath))
            {
                stExternals = Path.GetDirectoryName(stPath);
            }

            var result = exporter.Export(this.CoreProject.Handle, stExternals, formatting);
            // Without a path the JSON text is returned; with one it is written to the file and
            // null is returned.
            if (string.IsNullOrEmpty(stPath))
            {
                return result;
            }
            else
            {
                AuthFile.WriteAllText(stPath, result);
                return null;
            }
        }

        public void enable_integrity_check()
        {
            APEnvironment.ObjectMgr.EnableProjectIntegrityCheck(this.CoreProject.Handle);
        }

        public void disable_encryption()
        {
            APEnvironment.ObjectMgr.DisableEncryption(this.CoreProject.Handle);
        }

        public bool is_integrity_check_enabled()
        {
            return APEnvironment.ObjectMgr.IsProjectIntegrityCheckEnabled(this.CoreProject.Handle);
        }

        public void finish_load_project()
        {
            APEnvironment.ObjectMgr.FinishLoadProject(this.handle);
        }

        public IList<IExtendedObject<IScriptObject>> find_ignore_transient_objects(string name, bool recursive = false)
        {
            // Delegates to the inherited method with the same name and recursion flag.
            return this.find_ignoring_transient_objects(name, recursive);
        }
        #endregion
    }
}

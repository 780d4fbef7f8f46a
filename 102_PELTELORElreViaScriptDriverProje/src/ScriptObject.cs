/*
 * Wraps objects of the project tree for script access. Each ScriptObject keeps only its project
 * and object guid, and on every access it looks up its project-structure node again through
 * PSNode. The TreeObject base does the name search. It matches names case-insensitively, follows
 * path searches and depth-first walks, and turns nodes back into script objects through
 * ScriptDriverProjects.Instance.CreateScriptObject. XML and native export and import hand this
 * object's handle and guid to the owning project or to ScriptProject helpers. Two instances are
 * equal when they have the same project handle and guid.
 */
using PELTELOR.ElreVia.ApplicationObject;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.ObjectCommands;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.ScriptEngine;
using PELTELOR.ElreVia.ScriptEngine.BasicFunctionality;
using PELTELOR.ElreVia.ScriptEngineUtilities;
using PELTELOR.ElreVia.Utilities;
using System;
using System.Collections.Generic;
using System.Linq;
using PELTELOR.ElreVia.DeviceObject;
using static System.StringComparison;
using System.Text;
using PELTELOR.ElreVia.PLCopenXML;

namespace PELTELOR.ElreVia.ScriptDriverProjects
{
    #region helper classes

    /// <summary>
    /// Shared search and wrapping logic for script tree objects; derived classes supply handle,
    /// project, is_root and the find/get_children entry points that feed nodes into these helpers.
    /// </summary>
    internal abstract class TreeObject<T> : IScriptTreeObject where T : IScriptTreeObject, IBaseObject<T>
    {
        public IExtendedObject<T> Extender { get; protected set; }
        public abstract bool is_root { get; }

        public abstract int handle { get; }

        public abstract IExtendedObject<IScriptProject> project { get; }

        public abstract IList<IExtendedObject<IScriptObject>> find(params string[] names);
        public abstract IList<IExtendedObject<IScriptObject>> find(string name, bool recursive);

        public IList<IExtendedObject<IScriptObject>> find_ignoring_transient_objects(string name, bool recursive)
        {
            // Runs the normal find first, then drops each result whose meta object stub type
            // implements ITransientObject.
            return find(name, recursive).Where(o => !IsTransientObject(o)).ToList();
        }

        private bool IsTransientObject(IExtendedObject<IScriptObject> extObj)
        {
           // Reads one meta object stub per result, using the result's own handle and guid.
           IMetaObjectStub mos = APEnvironment.ObjectMgr.GetMetaObjectStub(extObj.BaseObject.handle, extObj.BaseObject.guid);
           return typeof(ITransientObject).IsAssignableFrom(mos.ObjectType);
        }

        public abstract IList<IExtendedObject<IScriptObject>> get_children(bool bRecursive);

        /// <summary>
        /// Fetched anew from the object manager on each access, for whatever handle currently
        /// returns.
        /// </summary>
        protected IProjectStructure ProjectStructure { get { return APEnvironment.ObjectMgr.GetProjectStructure(handle); } }

        /// <summary>
        /// Result order follows the enumeration order of the given nodes.
        /// </summary>
        protected IList<IExtendedObject<IScriptObject>> Wrap(IEnumerable<IPSNode> nodes)
        {
            var result = new List<IExtendedObject<IScriptObject>>();
            foreach (var o in nodes)
                result.Add(Wrap(o));
            return result;
        }
        protected IExtendedObject<IScriptObject> Wrap(IPSNode node)
        {
            // Each call creates a fresh script object from the project and the node's guid.
            return ScriptDriverProjects.Instance.CreateScriptObject(project, node.ObjectGuid);
        }

        /// <summary>
        /// stCurrentPath is matched among nodes, and iOffset indexes the next segment to descend
        /// with. Example: path {"A","B"} starts as FindPath(children, "A", path, 1); a match on A
        /// has 1 != 2, so its children are searched for "B" with offset 2; a match there has offset
        /// == length and is yielded. Every same-named match at each level is followed, so several
        /// results are possible.
        /// </summary>
        protected IEnumerable<IPSNode> FindPath(IEnumerable<IPSNode> nodes, string stCurrentPath, string[] path, int iOffset)
        {
            foreach (var node in Match(nodes, stCurrentPath))
            {
                if (iOffset == path.Length)
                    yield return node;
                else
                    foreach (var result in FindPath(node.GetNodes(), path[iOffset], path, iOffset + 1))
                        yield return result;
            }
        }
        /// <summary>
        /// Pre-order depth-first walk: each node is yielded before any of its descendants, and
        /// siblings keep their order.
        /// </summary>
        protected IEnumerable<IPSNode> TraverseRecursive(IEnumerable<IPSNode> nodes)
        {
            foreach (var node in nodes)
            {
                yield return node;
                foreach (var result in TraverseRecursive(node.GetNodes()))
                    yield return result;
            }
        }
        protected IEnumerable<IPSNode> FindRecursive(IEnumerable<IPSNode> nodes, string stName)
        {
            foreach (var node in Match(TraverseRecursive(nodes), stName))
                yield return node;
        }
        /// <summary>
        /// Compares against the non-localized name (GetName(false)) using ordinal case-insensitive
        /// comparison.
        /// </summary>
        protected IEnumerable<IPSNode> Match(IEnumerable<IPSNode> nodes, string stName)
        {
            foreach (var node in nodes)
                if (stName.Equals(node.GetName(false), OrdinalIgnoreCase))
                    yield return node;
        }

        protected IStructuredView GetStructuredView(Guid guid)
        {
            // Only the POU, module and device structured views are accepted; any other guid throws
            // KeyNotFoundException.
            if (guid == Common.GUID_SV_POU || guid == Common.GUID_SV_MOD || guid == Common.GUID_SV_DEV)
                return APEnvironment.ObjectMgr.GetStructuredView(handle, guid);
            throw new KeyNotFoundException();
        }
        /// <summary>
        /// Only builds the folder object and tags it with the view; the caller must still add it to
        /// a node.
        /// </summary>
        protected IFolderObject CreateFolderForSV(IStructuredView structuredView)
        {
            IFolderObject folderObj = APEnvironment.CreateFolderObject();
            folderObj.StructuredViewGuid = structuredView.StructuredViewGuid;
            return folderObj;
        }
    }

    internal sealed class ScriptObject : TreeObject<IScriptObject>, IScriptObject7
    {
        private readonly Guid _guid;
        private readonly IExtendedObject<IScriptProject> _project;

        /// <summary>
        /// Stores identity only; the project-structure node is resolved lazily through PSNode.
        /// </summary>
        internal ScriptObject(IExtendedObject<IScriptProject> project, Guid newGuid)
        {
            // An empty guid is rejected before any field or extender is set up.
            if (newGuid.Equals(Guid.Empty))
                throw new ArgumentException(Resource1.ScriptObjectsNeedANonEmptyGuid);
            _guid = newGuid;
            _project = project;
            // Created after the fields are set, so the extender wraps an already initialized
            // object.
            Extender = APEnvironment.ScriptEngine.CreateExtendedObject<IScriptObject>(this);
        }


        #region IScripTreeObject

        public override IExtendedObject<IScriptProject> project { get { return _project; } }

#pragma warning disable 1734
        public string export_xml(IExportReporter reporter, string stPath, bool bRecursive)
        {
            // Delegates to the five-argument overload with folder structure and plain text both
            // off.
            return export_xml(reporter, stPath, bRecursive, false, false);
        }
#pragma warning restore 1734

#pragma warning disable 1734
        public void import_xml(IImportReporter reporter, string dataOrPath)
        {
            // Imports beneath this object's position, identified by the project handle and this
            // guid, without folder structure.
            ScriptProject.ImportXml(reporter, dataOrPath, handle, guid, false);
        }
#pragma warning restore 1734

        #endregion


        #region IScripTreeObject

        public Guid guid => _guid;

        /// <summary>
        /// Maps the node's CLR object type to its TypeGuidAttribute guid; GuidFromType throws if
        /// the type lacks one.
        /// </summary>
        public Guid type => GuidFromType(PSNode.ObjectType);

        #endregion IScriptObject


        #region IScriptObject2

        /// <summary>
        /// Same mapping applied to each embedded object type.
        /// </summary>
        public IList<Guid> embedded_object_types => Array.ConvertAll(PSNode.EmbeddedObjectTypes, GuidFromType);

        public string get_name(bool bResolveLocalizedDisplayName)
        {
            return PSNode.GetName(bResolveLocalizedDisplayName);
        }

        public void rename(string stNewName)
        {
           // GetObject(false) is used only to ask whether renaming is allowed and whether the new
           // name passes the object's check.
           var obj = PSNode.GetObject(false);
           // Both checks must pass; otherwise ObjectNameInvalidException carries the handle, guid
           // and rejected name.
           if (obj.CanRename && obj.CheckName(stNewName))
             PSNode.Rename(stNewName);
           else
              throw new ObjectNameInvalidException(handle, guid, stNewName);
        }

        #endregion IScriptObject2


        #region IScriptObject3

        public int index => PSNode.Index;

        public bool is_folder => PSNode.IsFolder;

        public override bool is_root => false;

        /// <summary>
        /// The handle always comes from the owning project.
        /// </summary>
        public override int handle => project.BaseObject.handle;

        public object parent
        {
            get
            {
                var node = PSNode.ParentNode;
                // A node without a parent node gives the project itself, so the property is typed
                // object rather than a script object.
                return node == null ? (object)project : Wrap(node);
            }
        }

        /// <summary>
        /// application may be a Guid, a script object in the same project, or null; any other value
        /// throws ArgumentException. Each explicit choice must have an IApplicationObject type.
        /// With null, the parent chain is walked up to the nearest IApplicationObject ancestor.
        /// </summary>
        public string get_signature_crc(object application = null, string default_value = null)
        {
            try
            {
                var node = PSNode;
                Guid appGuid = Guid.Empty;
                if (application is Guid)
                {
                    appGuid = (Guid)application;
                    if (!typeof(IApplicationObject).IsAssignableFrom(APEnvironment.ObjectMgr.GetMetaObjectStub(handle, appGuid).ObjectType))
                        throw new ArgumentException(string.Format(Resource1.X0IsNoApplicationObject, application), nameof(application));
                }
                else if (application is IExtendedObject<IScriptObject>)
                {
                    var appObj = (IExtendedObject<IScriptObject>)application;
                    // A script object from another project handle is rejected even if it is an
                    // application.
                    if (appObj.BaseObject.handle != handle || !typeof(IApplicationObject).IsAssignableFrom(APEnvironment.ObjectMgr.GetMetaObjectStub(appObj.BaseObject.handle, appObj.BaseObject.guid).ObjectType))
                        throw new ArgumentException(string.Format(Resource1.X0IsNoApplicationObject, application), nameof(application));
                    appGuid = appObj.BaseObject.guid;
                }
                else if (application == null)
                {
                    var parentNode = node.ParentNode;
                    while (parentNode != null && !typeof(IApplicationObject).IsAssignableFrom(parentNode.ObjectType))
                        parentNode = parentNode.ParentNode;
                    // When no application ancestor exists, appGuid is left as Guid.Empty and
                    // passed on to the compile context lookup.
                    if (parentNode == null)
                        appGuid = Guid.Empty;
                    else
                        appGuid = parentNode.ObjectGuid;
                }
                else
                    throw new ArgumentException(string.Format(Resource1.X0IsNoApplicationObject, application), nameof(application));

                var context = APEnvironment.LanguageModelMgr.GetCompileContext(appGuid);
                if (context == null)
                {
                    if (parent == null)
                        throw new InvalidOperationException(string.Format(Resource1.NoCompileContextFoundForPoolObjects, appGuid));
                    else
                        throw new InvalidOperationException(string.Format(Resource1.NoCompileContextFoundForAppX0, APEnvironment.ObjectMgr.GetDottedFullName(handle, appGuid)));
                }

                // The compile context holds compiled signatures keyed by object guid; an
                // uncompiled object gives null here.
                var cSig = context.GetSignature(guid);
                if (cSig == null)
                    throw new NotSupportedException(string.Format(Resource1.NoCompiledSignatureFound, node.GetDottedFullName()));

                // The CRC is read as a string attribute; a missing or empty value throws
                // KeyNotFoundException.
                string value = cSig.GetAttributeValue(CompileAttributes.ATTRIBUTE_SIGNATURE_CRC);
                if (string.IsNullOrEmpty(value))
                    throw new KeyNotFoundException(Resource1.NoCrcAttributeFound);
                return value;
            }
            catch
            {
                // Any exception from the steps above, argument errors included, is replaced by
                // default_value when one is given; with null the original exception propagates.
                if (default_value != null) return default_value;
                throw;
            }
        }

        public override IList<IExtendedObject<IScriptObject>> get_children(bool bRecursive)
        {
            // With bRecursive, all descendants come back in pre-order; otherwise only the direct
            // children.
            return bRecursive ? Wrap(TraverseRecursive(PSNode.GetNodes())) : Wrap(PSNode.GetNodes());
        }

        public override IList<IExtendedObject<IScriptObject>> find(params string[] namePath)
        {
            // namePath[0] is matched among direct children and later segments descend one level
            // each, so at least one name is required.
            return Wrap(FindPath(PSNode.GetNodes(), namePath[0], namePath, 1));
        }

        public override IList<IExtendedObject<IScriptObject>> find(string stName, bool recursive)
        {
            // A recursive search matches names at any depth below this object, while a
            // non-recursive search checks direct children only.
            return Wrap(recursive ? FindRecursive(PSNode.GetNodes(), stName) : Match(PSNode.GetNodes(), stName));
        }
        public void remove()
        {
            PSNode.Remove();
        }

        public void move(IExtendedObject<IScriptObject> newParent, int nNewIndex)
        {
            // The new parent is looked up by guid in this object's project structure, so it must
            // belong to the same project.
            PSNode.Move(ProjectStructure.FindNode(newParent.BaseObject.guid, true), nNewIndex);
        }
        public void move(IExtendedObject<IScriptProject> newParent, int nNewIndex)
        {
            PSNode.Move(ProjectStructure.FindNode(Guid.Empty, true), nNewIndex);
        }
        #endregion

        #region IScriptObject3

#pragma warning disable 1734
        public string export_xml(IExportReporter reporter, string stPath, bool bRecursive, bool bExportFolderStructure)
        {
            return export_xml(reporter, stPath, bRecursive, bExportFolderStructure, false);
        }
#pragma warning restore 1734

#pragma warning disable 1734
        public void import_xml(IImportReporter reporter, string dataOrPath, bool bImportFolderStructure)
        {
            ScriptProject.ImportXml(reporter, dataOrPath, handle, guid, bImportFolderStructure);
        }
#pragma warning restore 1734

        #endregion // IScriptObject3

        #region IScriptObject4
#pragma warning disable 1734
        public void export_native(string destination, bool includeChildren, string profileName, INativeExportReporter reporter)
        {
            // Native export is only possible through a project implementing IScriptProject2; the
            // project exports a one-element list holding this object's extender.
            var project = this.project.BaseObject as IScriptProject2;
            if (project == null)
                throw new InvalidOperationException(Resource1.NativeExportNeedsIScriptProject2);
            project.export_native(new[] { Extender }, destination, includeChildren, false, profileName, reporter);
        }
#pragma warning restore 1734

        public NativeImportResult import_native(IEnumerable<string> filenames, NativeImportFilter filter, INativeImportHandler handler)
        {
            // Errors reported during import are collected by this message service and turned into
            // an exception afterwards; the using block disposes it either way.
            IErrorCatchingMessageService mService = MessageServiceHandler.InstallMessageService();
            using (mService)
            {
                var service = APEnvironment.CreateNativeXmlImportService();
                // Default error handling, plus empty POU objects are skipped instead of imported.
                service.ErrorHandling = ErrorHandling.Default | ErrorHandling.SkipEmptyPouObjects;
                var ef = ScriptProject.WrapEntryFilter(filter);
                // The script handler and filter are adapted to the import service's reporter and
                // entry filter types.
                var rep = NativeImportProgressReporter.Wrap(handler, project);
                var NXIR = service.Import(PSNode, filenames, ef, rep);
                // Import messages are checked after Import returns, so a partial result is
                // discarded when any error was recorded.
                if (!string.IsNullOrEmpty(mService.ErrorMessage))
                    throw new Exception(mService.ErrorMessage);
                return NXIR;
            }
        }

        public NativeImportResult import_native(string filename, NativeImportFilter filter, INativeImportHandler handler)
        {
            // A single file goes through the same path as a one-element list.
            return import_native(new[] { filename }, filter, handler);
        }

        /// <summary>
        /// Nothing is cached: every member that uses PSNode looks up the node by guid again, with
        /// descendants included.
        /// </summary>
        internal IPSNode PSNode => ProjectStructure.FindNode(_guid, true);

        #endregion IScriptObject4

        #region IScriptObjectX

        public bool Equals(IScriptObject other)
        {
            // Identity is guid plus project handle, so two wrappers of the same object compare
            // equal.
            return (this == other) || (other != null &&
              guid == other.guid && handle == other.handle);
        }

        public bool Equals(IExtendedObject<IScriptObject> other)
        {
            return other != null && Equals(other.BaseObject);
        }

        public override bool Equals(object obj)
        {
            // Accepts either a plain script object or its extended wrapper, which is unwrapped to
            // BaseObject.
            return (this == obj) || Equals(obj as IScriptObject) || Equals(obj as IExtendedObject<IScriptObject>);
        }

        public override int GetHashCode()
        {
            // Combines the same two values that Equals compares, keeping hashing consistent with
            // equality.
            return handle.GetHashCode() + guid.GetHashCode();
        }

        public override string ToString()
        {
            // Extension type names go in braces. With extensions A and B the result starts
            // "ScriptObject{A, B}(Project=...". With none, the lone "{" is cleared and the result
            // starts "ScriptObject(Project=...".
            StringBuilder generics = new StringBuilder();
            generics.Append('{');
            foreach (object ob in Extender.Extensions)
            {
                // Length above 1 means a name is already present, so a separator is needed.
                if (generics.Length > 1)
                    generics.Append(", ");
                generics.Append(ob.GetType().Name);
            }
            if (generics.Length > 1)
                generics.Append('}');
            else
                generics.Length = 0;
            return string.Format("ScriptObject{0}(Project={1}, Name={2}, guid={3})", generics, handle, get_name(false), guid);
        }
        #endregion

        #region internal

        /// <summary>
        /// Shared by type and embedded_object_types; a type without a TypeGuidAttribute throws
        /// InvalidOperationException.
        /// </summary>
        private static Guid GuidFromType(Type t)
        {
            TypeGuidAttribute tga = TypeGuidAttribute.FromType(t);
            if (tga == null)
                throw new InvalidOperationException(string.Format(Resource1.ObjectTypeNotAvailable, t.Name));
            return tga.Guid;
        }
        #endregion
        #region IScriptObject5
        /// <summary>
        /// For a folder object, the new folder goes into the structured view the folder already
        /// belongs to. Otherwise the top-level ancestor's type picks the device, module or POU
        /// view. The folder gets a fresh guid and is added under this object's node at index -1.
        /// </summary>
        public void create_folder(string stFolderName)
        {
           IMetaObjectStub metaObj = APEnvironment.ObjectMgr.GetMetaObjectStub(handle, guid);

           IStructuredView structuredView;
           if (typeof(IFolderObject).IsAssignableFrom(metaObj.ObjectType))
           {
              IFolderObject folderObj = (IFolderObject)APEnvironment.ObjectMgr.GetObjectToRead(handle, guid).Object;
              structuredView = GetStructuredView(folderObj.StructuredViewGuid);
           }
           else
           {
              // Climbs parent stubs until a stub with no parent guid, i.e. the top-level ancestor.
              while (metaObj.ParentObjectGuid != Guid.Empty)
                 metaObj = APEnvironment.ObjectMgr.GetMetaObjectStub(handle, metaObj.ParentObjectGuid);

              if (typeof(IDeviceObject).IsAssignableFrom(metaObj.ObjectType))
                 structuredView = GetStructuredView(Common.GUID_SV_DEV);
              else if (ReflectionHelper.IsAssignableFrom("PELTELOR.ElreVia.Composer.IModuleInstanceObject",metaObj.ObjectType))
                 structuredView = GetStructuredView(Common.GUID_SV_MOD);
              else
                 structuredView = GetStructuredView(Common.GUID_SV_POU);
           }

           ISVNode node = structuredView.GetNode(guid);
           IFolderObject folder = CreateFolderForSV(structuredView);
           // Passes -1 as the index and a newly generated guid, so each call adds another folder
           // object.
           node.AddObject(Guid.NewGuid(), folder, stFolderName, -1);
        }

        public string export_xml(IExportReporter reporter, string stPath, bool bRecursive, bool bExportFolderStructure, bool bPlainText)
        {
            // A direct cast: a project not implementing IScriptProject7 throws
            // InvalidCastException, unlike export_native's checked cast.
            var project = (IScriptProject7)this.project.BaseObject;
            return project.export_xml(reporter, new[] { Extender }, stPath, bRecursive, bExportFolderStructure, bPlainText);
        }
        public string export_xml(string stPath, bool bRecursive, bool bExportFolderStructure, bool bPlainText)
        {
            return export_xml(null, stPath, bRecursive, bExportFolderStructure, bPlainText);
        }
        public void import_xml(string dataOrPath, bool bImportFolderStructure)
        {
            ScriptProject.ImportXml(null, dataOrPath, handle, guid, bImportFolderStructure);
        }
        public void import_xml(ConflictResolve conflictResolve, string dataOrPath, bool bImportFolderStructure)
        {
            // SilentReporter applies the given conflict resolution without a caller-supplied
            // reporter.
            ScriptProject.ImportXml(new SilentReporter(conflictResolve), dataOrPath, handle, guid, bImportFolderStructure);
        }
        #endregion
        #region IScriptObject6
        public IScriptBuildProperties build_properties
        {
            get
            {
                var buildProperties = new ScriptBuildProperties(this);
                // Gives null when the readable build properties have no controller, so callers
                // must null-check before use.
                return buildProperties.GetReadable().Controller == null ? null : buildProperties;
            }
        }
        #endregion
        #region IScriptObject7
        public bool effectively_excluded_from_build
        {
            get
            {
                // Reports the effective exclusion state, whatever its source.
                return APEnvironment.LanguageModelMgr.IsExcludedFromBuild(handle, guid);
            }
        }
        public bool exclusion_from_build_is_inherited
        {
            get
            {
                bool bExcluded;
                // The out parameter receives whether the exclusion is inherited; the method's
                // return value is ignored here.
                APEnvironment.LanguageModelMgr.IsExcludedFromBuild(this.handle, this.guid, out bExcluded);
                return bExcluded;
            }
        }
        public IList<IExtendedObject<IScriptObject>> find_ignore_transient_objects(string name, bool recursive = false)
        {
            // Same filtering as find_ignoring_transient_objects, with recursion off by default.
            return this.find_ignoring_transient_objects(name, recursive);
        }
        #endregion

    }

    #endregion
}

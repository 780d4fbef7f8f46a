/*
 * Resolves a type name to a namespace-qualified name by looking up the identifier in the active
 * application and mapping the library it comes from to that library's namespace. Library names and
 * namespaces are cached in one shared instance. The cache fills on the first lookup and is emptied
 * whenever the primary project switches or a library manager object is added, modified or removed,
 * so the next lookup reloads from the current project.
 */
using CodeBase.Extensions;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.LibManObject;
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;

namespace DeviceBinding.Mappings
{
    internal class LibraryManagerMonitor
    {
        /// <summary>
        /// Single shared instance; its private constructor makes the event subscriptions once, when
        /// this instance is first created.
        /// </summary>
        public static readonly LibraryManagerMonitor Instance = new LibraryManagerMonitor();

        private readonly LibrariesInfos _librariesInfosCached;

        private LibraryManagerMonitor()
        {
            _librariesInfosCached = new LibrariesInfos();
            AP.Deps.Engine.Projects.PrimaryProjectSwitched += OnPrimaryProjectSwitched;
            AP.Deps.ObjectMgr.ObjectAdded += OnObjectAdded;
            AP.Deps.ObjectMgr.ObjectModified += OnObjectModified;
            AP.Deps.ObjectMgr.ObjectRemoved += OnObjectRemoved;
        }

        /// <summary>
        /// Only the first identifier match is used. Any missing piece returns typeName unchanged:
        /// no primary project, no match, no signature, no library path, or a library that is not in
        /// the cache. For a signature named Foo from a library whose namespace is Lib, the result
        /// is "Lib.Foo".
        /// </summary>
        [Obsolete("MULTI-TARGET.")]
        public string GetTypeFullName(string typeName)
        {
            var project = AP.Deps.Engine.Projects.PrimaryProject;
            if (project is not null)
            {
                var precompileContext = AP.Deps.LanguageModelMgr.GetPrecompileContext(project.ActiveApplication);
                var typeInfoList = precompileContext.GetIdentifierInfo(project.ActiveApplication, typeName);
                var typeInfo = typeInfoList?.FirstOrDefault();
                var signature = typeInfo?.Signature;
                var libraryPath = signature?.LibraryPath;
                // The signature's library path serves as the cache key and is matched
                // case-insensitively through the lowercasing indexer.
                var libraryInfo = libraryPath is not null ? _librariesInfosCached[libraryPath] : null;

                if (libraryInfo is not null)
                {
                    return string.Join(".", libraryInfo.Namespace, signature.Name);
                }
            }

            return typeName;
        }

        private void OnPrimaryProjectSwitched(IProject oldProject, IProject newProject)
        {
            Clear();
        }

        private void OnObjectAdded(object sender, ObjectEventArgs e)
        {
            ClearIfLibraryMgr(e.ProjectHandle, e.ObjectGuid);
        }

        private void OnObjectModified(object sender, ObjectModifiedEventArgs e)
        {
            ClearIfLibraryMgr(e.ProjectHandle, e.ObjectGuid);
        }

        private void OnObjectRemoved(object sender, ObjectRemovedEventArgs e)
        {
            // Removal takes the type straight from the event's meta object, rather than looking up
            // a stub by project handle and guid as add and modify do.
            ClearIfLibraryMgr(e.MetaObject.Object.GetType());
        }

        private void ClearIfLibraryMgr(int projectHandle, Guid objectGuid)
        {
            var metaObject = AP.Deps.ObjectMgr.GetMetaObjectStub(projectHandle, objectGuid);
            ClearIfLibraryMgr(metaObject.ObjectType);
        }

        private void ClearIfLibraryMgr(Type objectType)
        {
            // Any object type implementing the library manager interface, derived types included,
            // drops the whole cache; other objects leave it intact.
            if (typeof(ILibManObject).IsAssignableFrom(objectType))
            {
                Clear();
            }
        }

        private void Clear()
        {
            _librariesInfosCached.Clear();
        }

        private class LibraryInfo
        {
            public LibraryInfo(string name, string nameSpace)
            {
                Name = name;
                Namespace = nameSpace;
            }

            public string Name { get; private set; }
            public string Namespace { get; private set; }
        }

        private class LibrariesInfos
        {
            private readonly Dictionary<string, LibraryInfo> _libraries;

            public LibrariesInfos()
            {
                _libraries = new Dictionary<string, LibraryInfo>();
            }

            [SuppressMessage("Microsoft.Globalization", "CA1308: Normalize strings to uppercase", Justification = "ElreVia use lowercase to the library name.")]
            public LibraryInfo this[string libraryName]
            {
                get
                {
                    // An empty map counts as not loaded, so a project that yields no libraries is
                    // queried again on every lookup.
                    if (_libraries.Count == 0)
                    {
                        LoadLibraries();
                    }
                    LibraryInfo libraryInfo = null;

                    _libraries.TryGetValue(libraryName.ToLowerInvariant(), out libraryInfo);
                    return libraryInfo;
                }
            }

            public void Clear()
            {
                _libraries.Clear();
            }


            /// <summary>
            /// Prefers a placeholder's effective resolution, then a managed library's display name,
            /// and falls back to the item's own name when neither applies.
            /// </summary>
            private static string GetLibraryName(ILibManItem library)
            {
                if (library is IPlaceholderLibManItem placeholderLibManItem && placeholderLibManItem.EffectiveResolution != null)

                {
                    return placeholderLibManItem.EffectiveResolution.DisplayName;
                }

                if (library is IManagedLibManItem managedLibManItem && managedLibManItem.ManagedLibrary != null)
                {
                    return managedLibManItem.ManagedLibrary.DisplayName;
                }

                return library.Name;
            }

            [SuppressMessage("Microsoft.Globalization", "CA1308: Normalize strings to uppercase", Justification = "ElreVia use lowercase to the library name.")]
            private void LoadLibraries()
            {
                var project = AP.Deps.Engine.Projects.PrimaryProject;
                if (project is not null)
                {
                    // Flattens every library of every library manager object in the primary
                    // project into name and namespace pairs; with no primary project nothing is
                    // loaded.
                    var q = from librarMgr in AP.Deps.ObjectMgr.GetAllObjects<ILibManObject>(project.Handle)
                            from library in librarMgr.GetAllLibraries(false)
                            let libraryName = GetLibraryName(library)
                            select new LibraryInfo(libraryName, library.Namespace);

                    foreach (var library in q)
                    {
                        // When two libraries share a name ignoring case, the first one enumerated
                        // wins and later ones are skipped, so Add never throws on a duplicate.
                        if (!_libraries.ContainsKey(library.Name.ToLowerInvariant()))
                        {
                            _libraries.Add(library.Name.ToLowerInvariant(), library);
                        }
                    }
                }
            }
        }
    }
}

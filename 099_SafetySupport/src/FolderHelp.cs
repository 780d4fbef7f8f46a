/*
 * Converts between project tree nodes and backslash-separated folder paths. `GetFolders` walks up
 * through parent nodes and stops at the first parent that is not a folder. `GetFolderPath` appends
 * the node's own name. `CreateFolders` walks down, reusing existing folders and creating whatever
 * is missing.
 */
namespace SafetySupport
{
    using System;
    using System.Collections.Generic;
    using System.Diagnostics.CodeAnalysis;
    using System.Linq;
    using CodeBase.Guids;
    using PELTELOR.ElreVia.Core;
    using PELTELOR.ElreVia.Core.Components;
    using PELTELOR.ElreVia.Core.Objects;

    [SuppressMessage("StyleCop.CSharp.DocumentationRules", "SA1600:ElementsMustBeDocumented", Justification = "TODO: Fix and remove this when possible.")]
    public static class FolderHelp
    {
        public static IEnumerable<string> GetFolders(IPSNode node)
        {
            var parent = node.ParentNode;

            // The recursion runs before the yield, so names come out outermost first; for node C
            // inside folders A and B, the path is A\B\C.
            if (parent.IsFolder)
            {
                foreach (var folder in GetFolders(parent))
                {
                    yield return folder;
                }

                yield return parent.GetName(false);
            }
        }

        public static string GetFolderPath(IPSNode node)
        {
            var names = GetFolders(node).Concat(new[] { node.GetName(false) });
            var path = string.Join("\\", names);

            return path;
        }

        /// <summary>
        /// Takes one name per level from the enumerator and returns the deepest node reached, or
        /// `parentNode` when no names remain.
        /// </summary>
        public static IPSNode CreateFolders(IPSNode parentNode, IEnumerator<string> folders)
        {
            if (folders.MoveNext())
            {
                var name = folders.Current;
                foreach (var childNode in parentNode.GetNodes())
                {
                    // The match ignores case and must be a folder; a node with the same name that
                    // is not a folder does not count.
                    if (StringComparer.OrdinalIgnoreCase.Equals(childNode.GetName(false), name)
                        && childNode.IsFolder)
                    {
                        return CreateFolders(childNode, folders);
                    }
                }

                var parent = parentNode;

                // Once a level is missing, all remaining names are created without further
                // lookups, and each new folder is registered as imported.
                do
                {
                    name = folders.Current;
                    parent = parent.AddNode(Guid.NewGuid(), ComponentManager.Singleton.CreateInstance<IFolderObject>(ObjectGuids.FolderObjectGuid), name, -1);
                    ObjectsImportedManager.Instance.AddFolder(parent.ObjectGuid);
                }
                while (folders.MoveNext());

                return parent;
            }

            return parentNode;
        }
    }
}

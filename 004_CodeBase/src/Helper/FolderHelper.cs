using System;
using System.Linq;
using CodeBase.Guids;
using CodeObject;
using NetExtensions;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;

namespace CodeBase.Helper
{
    /// <summary>
    /// Provides helpers to manipulation of Project structure folders.
    /// </summary>
    public static class FolderHelper
    {
        /// <summary>
        /// Creates a new folder (node from project structure).
        /// </summary>
        /// <param name="projectHandle">Project where to create the folder.</param>
        /// <param name="parentObj">Parent object type like IDevice or IApplicationObject.</param>
        /// <param name="folderName">Folder PS name.</param>
        /// <returns>The created folder node.</returns>
        public static IPSNode CreateFolder(int projectHandle, Guid parentObj, string folderName)
        {
            // A fresh GUID is drawn on every call, so calling this twice with the same name adds
            // two folders; use GetFolderNode to reuse one.
            var id = Guid.NewGuid();
            var folderObj = ComponentManager.Singleton.CreateInstance<IFolderObject>(ObjectGuids.FolderObjectGuid);
            // FindNode throws a NullReferenceException here when parentObj is not in the project,
            // because its result is used without a check. The index -1 passes the position choice
            // to AddNode.
            return AP.GetProjectStructure(projectHandle).FindNode(parentObj, true).AddNode(id, folderObj, folderName, -1);
        }

        /// <summary>
        /// Returns a folder.
        /// </summary>
        /// <param name="projectHandle">Project where to find the folder.</param>
        /// <param name="parentObj">Parent object type like IDevice or IApplicationObject.</param>
        /// <param name="folderName">Folder PS name.</param>
        /// <param name="isCreateIfNotExist">If true, the folder will be created if it doesn't exist.</param>
        /// <returns>Null if the folder doesn't exist or the wanted folder node.</returns>
        public static IPSNode GetFolderNode(int projectHandle, Guid parentObj, string folderName, bool isCreateIfNotExist)
        {
            // The match uses GetName(true), while FindFolder compares GetName(false), so the two
            // lookups may disagree on the same folder. Only the first matching folder counts when
            // duplicates exist.
            var folderNode = AP.GetProjectStructure(projectHandle).FindNode(parentObj, true).GetNodes().Where(n => n.IsFolder && n.GetName(true) == folderName).FirstOrDefault();
            // With isCreateIfNotExist false, a missing folder yields null, so callers must check
            // for it.
            if (folderNode == null && isCreateIfNotExist)
            {
                folderNode = CreateFolder(projectHandle, parentObj, folderName);
            }
            return folderNode;
        }

        /// <summary>
        /// Finds a folder relatively to a parentStub object.
        /// </summary>
        /// <param name="parentStub">The meta-object stub representing the object to search from.</param>
        /// <param name="relativePath">A slash delimited relative path of folders.</param>
        /// <returns>The wanted folder. Null if not found.</returns>
        public static IPSNode FindFolder(IMetaObjectStub parentStub, string relativePath)
        {
            // This relies on ToPSNode returning null for a stub outside the tree; the overload
            // then returns null.
            return FindFolder(parentStub.ToPSNode(), relativePath);
        }

        /// <summary>
        /// Finds a folder relatively to a parentNode object.
        /// </summary>
        /// <param name="parentNode">The project structure node representing the object to search from.</param>
        /// <param name="relativePath">A slash delimited relative path of folders.</param>
        /// <returns>The wanted folder. Null if not found.</returns>
        public static IPSNode FindFolder(IPSNode parentNode, string relativePath)
        {
            // An empty or whitespace-only path returns null rather than the parent itself, so the
            // parent is never returned as its own folder.
            if (parentNode == null || string.IsNullOrWhiteSpace(relativePath))
            {
                return null;
            }

            var currentParentFolder = parentNode;
            IPSNode result = null;

            // Each segment must be an exact folder name, with no trimming. For "A//B" the empty
            // middle segment matches nothing, so the result is null; a leading or trailing slash
            // fails the same way.
            foreach (var folderName in relativePath.Split('/'))
            {
                // Only folder children are followed. An object with a matching name that is not a
                // folder stops the walk.
                var node = currentParentFolder.GetNodes().Where(c => c.IsFolder && c.GetName(false) == folderName).FirstOrDefault();
                if (node != null)
                {
                    currentParentFolder = node;
                    // The result tracks the deepest folder reached. For "A/B" it ends as B, and
                    // only when both steps matched.
                    result = node;
                }
                else
                {
                    // Any missing segment fails the whole path, so a partial match is never
                    // returned.
                    return null;
                }
            }

            return result;
        }

        /// <summary>
        /// Retrieves the direct parent project structure folder node of the given child stub, if
        /// available. Returns <c>null</c> if the child is directly under the project or device
        /// root node.
        /// </summary>
        /// <param name="childStub">The stub of the object which parent folder is requested.</param>
        /// <returns>The node of the parent folder; or <c>null</c> if this case doesn't apply.</returns>
        /// <exception cref="ArgumentNullException">
        /// <paramref name="childStub" /> is <c>null</c>.
        /// </exception>
        public static IPSNode GetParentFolderNode(IMetaObjectStub childStub)
        {
            Contracts.RequireArgNotNull(childStub, nameof(childStub));

            // A stub with no tree node gives null here, and then null is returned, not an
            // exception.
            var parent = childStub.ToPSNode()?.ParentNode;

            // We're searching for folders only
            if (parent == null || !parent.IsFolder)
            {
                return null;
            }

            return parent;
        }

        /// <summary>
        /// Retrieves the name of the direct parent project structure folder of the given child
        /// stub, if any. Returns <c>null</c> if the child is directly under the project or device
        /// root node.
        /// </summary>
        /// <param name="childStub">The stub of the object which parent folder is requested.</param>
        /// <returns>The name of the parent folder; or <c>null</c> if this case doesn't apply.</returns>
        /// <exception cref="ArgumentNullException">
        /// <paramref name="childStub" /> is <c>null</c>.
        /// </exception>
        public static string GetParentFolderName(IMetaObjectStub childStub)
        {
            // Returns null both when there is no parent folder and when the stub has no node.
            return GetParentFolderNode(childStub)?.GetName(false);
        }
    }
}

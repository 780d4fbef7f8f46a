/*
 * Adds a new object under a folder path inside the finder's application and creates missing
 * folders along the way. A blank path adds directly under the application. Otherwise the path is
 * walked segment by segment, each step ensuring a folder under the previous one, and the
 * project-level add service inserts the object under the last folder.
 */
using System;

using CommunityToolkit.Diagnostics;

using PELTELOR.ElreVia.Core.Objects;

namespace CdsObjectsHelper.Objects.Services
{
    internal class AddNewObjectToFolder : IAddNewObjectToFolder
    {
        private readonly IAddNewObjectToProject addObject;
        private readonly IObjectManager8 objectMgr;
        private readonly IFinder finder;
        private readonly Folders.Services.IEnsureFolderExistsInProject ensureFolderExists;

        public AddNewObjectToFolder(
            IAddNewObjectToProject addObject,
            IObjectManager8 objectMgr,
            IFinder finder,
            Folders.Services.IEnsureFolderExistsInProject ensureFolderExists)
        {
            Guard.IsNotNull(addObject, nameof(addObject));
            Guard.IsNotNull(objectMgr, nameof(objectMgr));
            Guard.IsNotNull(finder, nameof(finder));
            Guard.IsNotNull(ensureFolderExists, nameof(ensureFolderExists));

            this.addObject = addObject;
            this.objectMgr = objectMgr;
            this.finder = finder;
            this.ensureFolderExists = ensureFolderExists;
        }

        public CodeObject.ObjectRef Execute<TObject>(
            string path,
            string baseName,
            Guid objectFactoryGuid,
            AddOptions options = AddOptions.None,
            string[] arguments = null,
            Action<TObject> initObject = null)
        {
            // Null, empty or whitespace-only paths skip the project structure lookup entirely.
            if (string.IsNullOrWhiteSpace(path))
            {
                var appRef = finder.ApplicationRef;
                return addObject.Execute(appRef, baseName, objectFactoryGuid, options, arguments, initObject);
            }

            var projectStructure = objectMgr.GetProjectStructure(finder.ProjectHandle);
            // The walk starts at the application node, located in the finder's project.
            var parentNode = projectStructure.FindNode(finder.ApplicationRef.ObjectGuid, true);
            var parentRef = CodeObject.ObjectRef.ToObjectRef(parentNode);
            // Empty segments are dropped, so "A//B/" gives A then B; a path like "///" yields no
            // segments and adds under the application node.
            var names = path.Split(new[] { '/' }, StringSplitOptions.RemoveEmptyEntries);

            foreach (var name in names)
            {
                // Each returned folder reference becomes the parent for the next segment, so the
                // order in the path is the nesting order.
                parentRef = ensureFolderExists.Execute(parentRef, name);
            }

            return addObject.Execute(parentRef, baseName, objectFactoryGuid, options, arguments, initObject);
        }

        public CodeObject.ObjectRef Execute(
            string path,
            string baseName,
            Guid objectFactoryGuid,
            AddOptions options = AddOptions.None,
            string[] arguments = null)
        {
            return Execute<object>(path, baseName, objectFactoryGuid, options, arguments, _ => { });
        }
    }
}

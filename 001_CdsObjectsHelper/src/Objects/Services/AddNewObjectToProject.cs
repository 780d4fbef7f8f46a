/*
 * Creates an object from a factory chosen by GUID and optionally initializes it. It then hands the
 * object to the insertion service, which names it and places it under the given parent. Creation
 * and initialization both happen before the object enters the project.
 */
using System;

using CommunityToolkit.Diagnostics;

using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;

namespace CdsObjectsHelper.Objects.Services
{
    [TypeGuid("{03F82EC3-4AA9-4224-8B29-57B2BD54F6A1}")]
    internal class AddNewObjectToProject : IAddNewObjectToProject
    {
        private readonly IAddObjectToProject addObject;
        private readonly IObjectManager objectMgr;

        public AddNewObjectToProject()
            : this(AP.Deps.AddObjectToProject, AP.Deps.ObjectMgr)
        {
        }

        public AddNewObjectToProject(IAddObjectToProject addObject, IObjectManager objectMgr)
        {
            Guard.IsNotNull(addObject, nameof(addObject));
            Guard.IsNotNull(objectMgr, nameof(objectMgr));

            this.addObject = addObject;
            this.objectMgr = objectMgr;
        }

        public CodeObject.ObjectRef Execute<TObject>(
            CodeObject.ObjectRef parentRef,
            string baseName,
            Guid objectFactoryGuid,
            AddOptions options = AddOptions.None,
            string[] arguments = null,
            Action<TObject> initObject = null)
        {
            var factory = objectMgr.ObjectFactoryManager.GetFactory(objectFactoryGuid);

            // An unknown factory GUID throws InvalidOperationException before anything is created.
            if (factory == null)
            {
                throw new InvalidOperationException(
                    $"Object factory with GUID '{objectFactoryGuid}' was not found.");
            }

            // Null arguments become an empty array; the same array goes to the factory and to
            // insertion, and insertion rejects null.
            var args = arguments ?? Array.Empty<string>();
            var newObject = factory.Create(args);

            // If the created object is not a TObject, the initializer is skipped without failing.
            if (initObject != null && newObject is TObject typed)
            {
                initObject(typed);
            }

            // The factory is passed along so insertion can use its base name, namespace and
            // creation callback.
            return addObject.Execute(parentRef, baseName, factory, newObject, options, args);
        }

        public CodeObject.ObjectRef Execute(
            CodeObject.ObjectRef parentRef,
            string baseName,
            Guid objectFactoryGuid,
            AddOptions options = AddOptions.None,
            string[] arguments = null)
        {
            return Execute<object>(parentRef, baseName, objectFactoryGuid, options, arguments, _ => { });
        }
    }
}

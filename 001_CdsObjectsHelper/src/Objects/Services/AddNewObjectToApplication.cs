/*
 * Adds a newly created object directly under the application found by the injected finder, and
 * leaves creation, naming and insertion to the project-level add service.
 */
using System;

using CommunityToolkit.Diagnostics;

using PELTELOR.ElreVia.Core.Objects;

namespace CdsObjectsHelper.Objects.Services
{
    internal class AddNewObjectToApplication : IAddNewObjectToApplication
    {
        private readonly IAddNewObjectToProject addObject;
        private readonly IFinder finder;

        public AddNewObjectToApplication(IAddNewObjectToProject addObject, IFinder finder)
        {
            Guard.IsNotNull(addObject, nameof(addObject));
            Guard.IsNotNull(finder, nameof(finder));

            this.addObject = addObject;
            this.finder = finder;
        }

        public CodeObject.ObjectRef Execute<TObject>(
            string baseName,
            Guid objectFactoryGuid,
            AddOptions options = AddOptions.None,
            string[] arguments = null,
            Action<TObject> initObject = null)
        {
            // Resolved on every call; the finder caches the application stub, but the reference is
            // rebuilt from that stub each time.
            var applicationRef = finder.ApplicationRef;
            var objectRef = addObject.Execute(
                applicationRef,
                baseName,
                objectFactoryGuid,
                options,
                arguments,
                initObject);
            return objectRef;
        }

        public CodeObject.ObjectRef Execute(
            string baseName,
            Guid objectFactoryGuid,
            AddOptions options = AddOptions.None,
            string[] arguments = null)
        {
            // Uses object as the type so the no-op initializer matches any created object, which
            // gives the same result as adding without initialization.
            return Execute<object>(baseName, objectFactoryGuid, options, arguments, _ => { });
        }
    }
}

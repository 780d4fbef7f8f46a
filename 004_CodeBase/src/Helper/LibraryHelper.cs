using System;
using CodeObject;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.LibManObject;

namespace CodeBase.Helper
{
    /// <summary>
    /// Defines helper methods to reference libraries from an application.
    /// </summary>
    public static class LibraryHelper
    {
        /// <summary>
        /// Adds the placeholder library to the library manager of the application that holds
        /// <paramref name="referenceStub"/>.
        /// </summary>
        /// <exception cref="InvalidOperationException">No library manager is found from <paramref name="referenceStub"/>.</exception>
        public static void AddLibraryFrom(IMetaObjectStub referenceStub, string libraryName)
        {
            var libManStub = Finder.GetLibManFrom(referenceStub);
            if (libManStub == null)
            {
                throw new InvalidOperationException("No library manager found for the object " + referenceStub.Name);
            }

            var applicationStub = Finder.GetApplicationFrom(referenceStub);
            ComponentManager.Singleton.GetSystemInstance<ILibraryLoader6>().LoadPlaceholderLibrary(libraryName, libraryName, referenceStub.ProjectHandle, applicationStub.ObjectGuid, libManStub.ObjectGuid, false);
        }
    }
}

/*
 * Creates a new POU in a project folder. Both Execute overloads go through CreatePou. CreatePou
 * builds the factory argument strings from the interface text and language, then hands them to the
 * folder-adding service with the POU factory GUID and a callback. The ST overload uses that
 * callback to write the implementation text into the new POU; the language overload passes a
 * callback that does nothing.
 */
using System;

using CodeObject;
using CodeBase.Guids;

using CommunityToolkit.Diagnostics;

using PELTELOR.ElreVia.POUObject;
using PELTELOR.ElreVia.STObject;
using PELTELOR.ElreVia.Core.Objects;

using CdsObjectsHelper.Objects.Services;

namespace CdsObjectsHelper.Pous.Services
{
    class AddNewPouToProject : IAddNewPouToProject
    {
        private readonly IAddNewObjectToFolder addObjectToFolder;
        private readonly ICreatePouArguments createPouArguments;

        public AddNewPouToProject(IAddNewObjectToFolder addObjectToFolder, ICreatePouArguments createPouArguments)
        {
            Guard.IsNotNull(addObjectToFolder, nameof(addObjectToFolder));
            Guard.IsNotNull(createPouArguments, nameof(createPouArguments));

            this.addObjectToFolder = addObjectToFolder;
            this.createPouArguments = createPouArguments;
        }

        public ObjectRef Execute(string path, string pouName, string interfaceText, IecLanguage iecLanguage) =>
            CreatePou(path, pouName, interfaceText, iecLanguage, _ => { });

        public ObjectRef Execute(string path, string pouName, string interfaceText, string implementationText) =>
            CreatePou(path, pouName, interfaceText, IecLanguage.ST, pou => { ((ISTImplementationObject)pou.Implementation).TextDocument.Text = implementationText; });

        private ObjectRef CreatePou(string path, string pouName, string interfaceText, IecLanguage iecLanguage, Action<IPOUObject> configureAction)
        {
            // Null, empty or whitespace-only interface text throws before any arguments are built
            // or any object is added.
            Guard.IsNotNullOrWhiteSpace(interfaceText, nameof(interfaceText));

            var arguments = createPouArguments.Execute(interfaceText, iecLanguage);

            return addObjectToFolder.Execute<IPOUObject>(path, pouName, ObjectGuids.PouObjectFactoryGuid, AddOptions.None, arguments, configureAction);
        }
    }
}

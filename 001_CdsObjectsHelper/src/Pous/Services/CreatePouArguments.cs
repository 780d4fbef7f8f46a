/*
 * Builds the string array used as creation arguments for a new POU. It resolves the language to
 * its implementation factory GUID and places it, in a fixed order, between an empty GUID and an
 * empty string, followed by the interface text and the value 4.
 */
using System;

using CommunityToolkit.Diagnostics;

using PELTELOR.ElreVia.Core.Components;

using CodeBase.Guids;

namespace CdsObjectsHelper.Pous.Services
{
    [TypeGuid("{D65FE788-25EB-4DEA-92F7-55F081418A19}")]
    class CreatePouArguments : ICreatePouArguments
    {
        private readonly IIecLanguageResolver iecLanguageResolver;

        public CreatePouArguments() : this(AP.Deps.IecLanguageResolver) { }

        public CreatePouArguments(IIecLanguageResolver iecLanguageResolver)
        {
            Guard.IsNotNull(iecLanguageResolver, nameof(iecLanguageResolver));

            this.iecLanguageResolver = iecLanguageResolver;
        }

        public string[] Execute(string interfaceText, IecLanguage iecLanguage)
        {
            Guard.IsNotNullOrWhiteSpace(interfaceText, nameof(interfaceText));

            // With the resolver in this library, a language that is not mapped throws
            // KeyNotFoundException here.
            var implementationLanguage = iecLanguageResolver.GetImplementationFactory(iecLanguage);
            var beforeInterfaceGuid = Guid.Empty;
            
            // Interpolated GUIDs use the default format of 32 hex digits with hyphens. The element
            // positions are fixed, so reordering them changes what each slot means to the
            // consumer.
            return new[]
            {
                $"{beforeInterfaceGuid}",
                $"{implementationLanguage}",
                string.Empty,
                $"{interfaceText}",
                $"{4}"
            };
        }
    }
}

using System;

namespace CdsObjectsHelper.Pous
{
    /// <summary>
    /// Maps IEC languages to the factories of their implementation objects and back.
    /// </summary>
    public interface IIecLanguageResolver
    {
        IecLanguage GetIecLanguage(Guid implementationFactoryGuid);

        Guid GetImplementationFactory(IecLanguage iecLanguage);
    }
}

/*
 * Declares a provider whose single method tries to create a sequence of OEM settings loaders.
 */
namespace OEMSettings
{
    using System.Collections.Generic;

    internal interface IDependencies
    {
        IEnumerable<IOEMSettingsLoader> TryCreateOEMSettingsLoaders();
    }
}

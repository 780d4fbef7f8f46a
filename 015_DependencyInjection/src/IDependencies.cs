using System.Collections.Generic;
using DependencyInjection.Services;

namespace DependencyInjection
{
    /// <summary>
    /// The components this part reaches through AP.Deps.
    /// </summary>
    internal interface IDependencies
    {
        IRunReferencedScope RunReferencedScope { get; }

        IEnumerable<IServiceInitializer> TryCreateServiceInitializers();

        IRunScope RunScope { get; }

        IServiceManager ServiceManager { get; }
    }
}

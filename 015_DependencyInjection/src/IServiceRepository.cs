using System.Collections.Generic;

namespace DependencyInjection
{
    /// <summary>
    /// Resolves registered services from the root container or from a scope.
    /// </summary>
    public interface IServiceRepository
    {
        TService GetService<TService>() where TService : class;

        IEnumerable<TService> GetServices<TService>() where TService : class;
    }
}

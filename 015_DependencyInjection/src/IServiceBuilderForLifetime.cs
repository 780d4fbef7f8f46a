/*
 * Chaining builders for registrations. A lifetime builder adds services and returns a lifetime
 * builder. AddAs switches to a builder for one multiple service, whose Service calls add
 * implementations and whose Add calls return to plain registration.
 */
using System;

namespace DependencyInjection
{
    /// <summary>
    /// Registers services with the lifetime of this builder; each call returns a builder so calls
    /// can be chained.
    /// </summary>
    public interface IServiceBuilderForLifetime
    {
        IServiceBuilderForLifetime Add<TService>() where TService : class;

        IServiceBuilderForLifetime Add<TService, TImplementation>() where TService : class where TImplementation : class, TService;

        IServiceBuilderForLifetime Add<TService>(Func<IServiceRepository, TService> createImplementation) where TService : class;

        IServiceBuilderForService<TService> AddAs<TService>() where TService : class;
    }

    public interface IServiceBuilderForScopedLifetime : IServiceBuilderForLifetime
    {
        /// <summary>
        /// Returns the scoped builder type, so the chain keeps offering scoped-only calls.
        /// </summary>
        IServiceBuilderForScopedLifetime AddFromServiceStore<TService>() where TService : class;
    }

    /// <summary>
    /// Registers several implementations of one multiple service.
    /// </summary>
    public interface IServiceBuilderForService<TService> where TService : class
    {
        IServiceBuilderForLifetime Add<TNewService>() where TNewService : class;

        IServiceBuilderForLifetime Add<TNewService, TImplementation>() where TNewService : class where TImplementation : class, TNewService;

        IServiceBuilderForLifetime Add<TNewService>(Func<IServiceRepository, TNewService> createImplementation) where TNewService : class;

        IServiceBuilderForService<TNewService> AddAs<TNewService>() where TNewService : class;

        /// <summary>
        /// The constraint ties each implementation to TService. The return type lets several
        /// Service calls follow each other for the same service.
        /// </summary>
        IServiceBuilderForService<TService> Service<TImplementation>() where TImplementation : class, TService;
    }
}

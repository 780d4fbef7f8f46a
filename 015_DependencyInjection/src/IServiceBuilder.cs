/*
 * Declares the registration surface. IServiceBuilder hands out one chaining builder per lifetime.
 * IServiceBuilderExtended adds direct Add calls for each lifetime, plus AddAs, which opens a
 * multiple-service registration on a given lifetime builder.
 */
using System;

namespace DependencyInjection
{
    /// <summary>
    /// Fluent registration entry point, one builder per lifetime.
    /// </summary>
    public interface IServiceBuilder
    {
        IServiceBuilderForLifetime TransientServices { get; }

        /// <summary>
        /// Only the scoped builder has the richer type, which adds AddFromServiceStore.
        /// </summary>
        IServiceBuilderForScopedLifetime ScopedServices { get; }

        IServiceBuilderForLifetime SingletonServices { get; }
    }

    /// <summary>
    /// The registrations the lifetime builders forward to.
    /// </summary>
    public interface IServiceBuilderExtended : IServiceBuilder
    {
        void AddTransient<TService>() where TService : class;

        /// <summary>
        /// Each lifetime offers three forms: the service type alone, a service with an
        /// implementation that the constraint forces to derive from it, or a factory that receives
        /// the repository.
        /// </summary>
        void AddTransient<TService, TImplementation>() where TService : class where TImplementation : class, TService;

        void AddTransient<TService>(Func<IServiceRepository, TService> createImplementation) where TService : class;

        void AddScoped<TService>() where TService : class;

        void AddScoped<TService, TImplementation>() where TService : class where TImplementation : class, TService;

        void AddScoped<TService>(Func<IServiceRepository, TService> createImplementation) where TService : class;

        void AddSingleton<TService>() where TService : class;

        void AddSingleton<TService, TImplementation>() where TService : class where TImplementation : class, TService;

        void AddSingleton<TService>(Func<IServiceRepository, TService> createImplementation) where TService : class;

        IServiceBuilderForService<TService> AddAs<TService>(IServiceBuilderForLifetime builderForLifetime) where TService : class;
    }
}

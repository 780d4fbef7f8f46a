/*
 * Adapts an IServiceCollection to the builder interfaces. The Add methods forward straight to the
 * Microsoft registration extensions, and the three lifetime builders created in the constructor
 * call back into them. Factory registrations wrap the resolving provider in a new
 * ServiceRepository, so factories receive the repository abstraction rather than IServiceProvider.
 * AddAs records which service types may have several registrations. ServiceManager reads that set
 * through GetMultipleServices after all initializers have run and uses it only in its debug
 * checks.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CommunityToolkit.Diagnostics;
using Microsoft.Extensions.DependencyInjection;

namespace DependencyInjection
{
    internal class ServiceBuilder : IServiceBuilderExtended
    {
        private readonly IServiceCollection services;
        /// <summary>
        /// Service types marked through AddAs; marking the same type twice leaves a single entry.
        /// </summary>
        private readonly HashSet<Type> multipleServices;

        public ServiceBuilder(IServiceCollection services)
        {
            Guard.IsNotNull(services, nameof(services));

            this.services = services;
            this.multipleServices = new HashSet<Type>();

            this.TransientServices = new ServiceBuilderForTransientLifetime(this);
            this.ScopedServices = new ServiceBuilderForScopedLifetime(this);
            this.SingletonServices = new ServiceBuilderForSingletonLifetime(this);
        }

        public IServiceBuilderForLifetime TransientServices { get; }

        public IServiceBuilderForScopedLifetime ScopedServices { get; }

        public IServiceBuilderForLifetime SingletonServices { get; }

        public void AddTransient<TService>() where TService : class => this.services.AddTransient<TService>();

        public void AddTransient<TService, TImplementation>() where TService : class
            where TImplementation : class, TService =>
            this.services.AddTransient<TService, TImplementation>();

        /// <summary>
        /// The factory receives the provider that is resolving, which for a scoped resolution is
        /// the scope's provider, so lookups made through the wrapper see that scope's instances.
        /// </summary>
        public void AddTransient<TService>(Func<IServiceRepository, TService> createImplementation)
            where TService : class =>
            this.services.AddTransient(
                provider => createImplementation(new ServiceRepository(provider)));

        public void AddScoped<TService>() where TService : class => this.services.AddScoped<TService>();

        public void AddScoped<TService, TImplementation>()
            where TService : class
            where TImplementation : class, TService =>
            this.services.AddScoped<TService, TImplementation>();

        public void AddScoped<TService>(Func<IServiceRepository, TService> createImplementation)
            where TService : class =>
            this.services.AddScoped(
                provider => createImplementation(new ServiceRepository(provider)));

        public void AddSingleton<TService>() where TService : class => this.services.AddSingleton<TService>();

        public void AddSingleton<TService, TImplementation>()
            where TService : class
            where TImplementation : class, TService =>
            this.services.AddSingleton<TService, TImplementation>();

        public void AddSingleton<TService>(Func<IServiceRepository, TService> createImplementation)
            where TService : class =>
            this.services.AddSingleton(
                provider => createImplementation(new ServiceRepository(provider)));

        /// <summary>
        /// Returns a copy, so later AddAs calls do not change a set that was already handed out.
        /// </summary>
        internal HashSet<Type> GetMultipleServices() => this.multipleServices.ToHashSet();

        public IServiceBuilderForService<TService> AddAs<TService>(IServiceBuilderForLifetime builderForLifetime)
            where TService : class
        {
            Guard.IsNotNull(builderForLifetime, nameof(builderForLifetime));

            // This only marks the type; the registration itself happens when Service or Add is
            // called on the returned builder.
            this.multipleServices.Add(typeof(TService));
            return new ServiceBuilderForService<TService>(builderForLifetime);
        }
    }
}

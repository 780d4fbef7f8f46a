/*
 * Base for the per-lifetime builders. It keeps the parent builder and the lifetime, and it leaves
 * the three Add overloads to subclasses, which pick AddTransient, AddScoped or AddSingleton. AddAs
 * passes the builder itself to the parent, so the returned service builder keeps registering with
 * the same lifetime.
 */
using System;
using CommunityToolkit.Diagnostics;
using Microsoft.Extensions.DependencyInjection;

namespace DependencyInjection
{
    internal abstract class ServiceBuilderForAbstractLifetime : IServiceBuilderForLifetime
    {
        protected IServiceBuilderExtended Builder { get; }

        public ServiceLifetime Lifetime { get; }

        public ServiceBuilderForAbstractLifetime(IServiceBuilderExtended builder, ServiceLifetime lifetime)
        {
            Guard.IsNotNull(builder, nameof(builder));
            // Rejects integer values cast to ServiceLifetime that are not named members of the
            // enum.
            Guard.IsTrue(Enum.IsDefined(typeof(ServiceLifetime), lifetime));

            this.Builder = builder;
            this.Lifetime = lifetime;
        }

        public abstract IServiceBuilderForLifetime Add<TService>()
            where TService : class;

        public abstract IServiceBuilderForLifetime Add<TService, TImplementation>()
            where TService : class
            where TImplementation : class, TService;

        public abstract IServiceBuilderForLifetime Add<TService>(Func<IServiceRepository, TService> createImplementation)
            where TService : class;

        public IServiceBuilderForService<TService> AddAs<TService>() where TService : class =>
            this.Builder.AddAs<TService>(this);
    }
}

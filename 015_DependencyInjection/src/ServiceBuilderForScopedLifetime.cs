/*
 * Registers services with scoped lifetime by forwarding each Add overload to the parent builder's
 * AddScoped counterpart and returning itself for chaining. It adds AddFromServiceStore for values
 * placed into a scope at run time.
 */
using System;
using Microsoft.Extensions.DependencyInjection;

namespace DependencyInjection
{
    internal class ServiceBuilderForScopedLifetime : ServiceBuilderForAbstractLifetime, IServiceBuilderForScopedLifetime
    {
        public ServiceBuilderForScopedLifetime(IServiceBuilderExtended builder) : base(builder, ServiceLifetime.Scoped)
        {
        }

        public override IServiceBuilderForLifetime Add<TService>()
        {
            this.Builder.AddScoped<TService>();
            return this;
        }

        public override IServiceBuilderForLifetime Add<TService, TImplementation>()
        {
            this.Builder.AddScoped<TService, TImplementation>();
            return this;
        }

        public override IServiceBuilderForLifetime Add<TService>(Func<IServiceRepository, TService> createImplementation)
        {
            this.Builder.AddScoped(createImplementation);
            return this;
        }

        public IServiceBuilderForScopedLifetime AddFromServiceStore<TService>() where TService : class
        {
            // The factory resolves the current scope's IScopedServiceStore and returns whatever
            // was stored there under TService, or null if nothing was stored.
            this.Add<TService>(serviceRepository =>
                serviceRepository.GetService<IScopedServiceStore>().GetService<TService>());
            return this;
        }
    }
}

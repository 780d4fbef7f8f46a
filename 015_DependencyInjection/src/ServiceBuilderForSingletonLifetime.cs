/*
 * Registers services as singletons by forwarding each Add overload to the parent builder's
 * AddSingleton counterpart and returning itself for chaining. The container creates each such
 * service once and reuses it for every later resolution from that provider and its scopes.
 */
using System;
using Microsoft.Extensions.DependencyInjection;

namespace DependencyInjection
{
    internal class ServiceBuilderForSingletonLifetime : ServiceBuilderForAbstractLifetime
    {
        public ServiceBuilderForSingletonLifetime(IServiceBuilderExtended builder) : base(builder,
            ServiceLifetime.Singleton)
        {
        }

        public override IServiceBuilderForLifetime Add<TService>()
        {
            this.Builder.AddSingleton<TService>();
            return this;
        }

        public override IServiceBuilderForLifetime Add<TService, TImplementation>()
        {
            this.Builder.AddSingleton<TService, TImplementation>();
            return this;
        }

        public override IServiceBuilderForLifetime Add<TService>(Func<IServiceRepository, TService> createImplementation)
        {
            this.Builder.AddSingleton(createImplementation);
            return this;
        }
    }
}

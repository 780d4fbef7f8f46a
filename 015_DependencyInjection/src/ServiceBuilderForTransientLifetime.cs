/*
 * Registers services as transient by forwarding each Add overload to the parent builder's
 * AddTransient counterpart and returning itself for chaining. The container runs the constructor
 * or factory again on every resolution, so no instance is shared.
 */
using System;
using Microsoft.Extensions.DependencyInjection;

namespace DependencyInjection
{
    internal class ServiceBuilderForTransientLifetime : ServiceBuilderForAbstractLifetime
    {
        public ServiceBuilderForTransientLifetime(IServiceBuilderExtended builder) : base(builder,
            ServiceLifetime.Transient)
        {
        }

        public override IServiceBuilderForLifetime Add<TService>()
        {
            this.Builder.AddTransient<TService>();
            return this;
        }

        public override IServiceBuilderForLifetime Add<TService, TImplementation>()
        {
            this.Builder.AddTransient<TService, TImplementation>();
            return this;
        }

        public override IServiceBuilderForLifetime Add<TService>(Func<IServiceRepository, TService> createImplementation)
        {
            this.Builder.AddTransient(createImplementation);
            return this;
        }
    }
}

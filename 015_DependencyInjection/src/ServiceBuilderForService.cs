/*
 * Returned by AddAs, it keeps registering through the same lifetime builder. Add and AddAs forward
 * unchanged. Service<TImplementation> registers TImplementation as one more implementation of
 * TService and returns this builder, so several implementations can be chained under the type that
 * AddAs marked as multiple.
 */
using System;
using CommunityToolkit.Diagnostics;

namespace DependencyInjection
{
    internal class ServiceBuilderForService<TService> : IServiceBuilderForService<TService> where TService : class
    {
        public ServiceBuilderForService(IServiceBuilderForLifetime builderForLifetime)
        {
            Guard.IsNotNull(builderForLifetime, nameof(builderForLifetime));
            this.BuilderForLifetime = builderForLifetime;
        }

        public IServiceBuilderForLifetime BuilderForLifetime { get; }

        public IServiceBuilderForLifetime Add<TNewService>() where TNewService : class =>
            this.BuilderForLifetime.Add<TNewService>();

        public IServiceBuilderForLifetime Add<TNewService, TImplementation>()
            where TNewService : class
            where TImplementation : class, TNewService =>
            this.BuilderForLifetime.Add<TNewService, TImplementation>();

        public IServiceBuilderForLifetime Add<TNewService>(Func<IServiceRepository, TNewService> createImplementation)
            where TNewService : class =>
            this.BuilderForLifetime.Add(createImplementation);

        public IServiceBuilderForService<TNewService> AddAs<TNewService>()
            where TNewService : class =>
            this.BuilderForLifetime.AddAs<TNewService>();

        public IServiceBuilderForService<TService> Service<TImplementation>() where TImplementation : class, TService
        {
            // This goes through the lifetime builder, so each implementation gets that builder's
            // lifetime.
            this.Add<TService, TImplementation>();
            return this;
        }
    }
}

/*
 * Looks services up through an IServiceProvider. The parameterless constructor uses the provider
 * built by AP's ServiceManager, while ServiceBuilder factories pass in the resolving provider, so
 * their lookups see that provider's scoped instances.
 */
using System;
using System.Collections.Generic;
using CommunityToolkit.Diagnostics;
using PELTELOR.ElreVia.Core.Components;
using Microsoft.Extensions.DependencyInjection;

namespace DependencyInjection
{
    /// <summary>
    /// Implementation of the component <see cref="IServiceRepository"/>.
    /// </summary>
    [TypeGuid("{9DE966DA-531D-46D4-A08B-F24ACD1141CB}")]
    internal class ServiceRepository : IServiceRepository
    {
        private readonly IServiceProvider serviceProvider;

        public ServiceRepository() : this(AP.Deps.ServiceManager.ServiceProvider)
        {
        }

        public ServiceRepository(IServiceProvider serviceProvider)
        {
            Guard.IsNotNull(serviceProvider, nameof(serviceProvider));

            this.serviceProvider = serviceProvider;
        }

        /// <summary>
        /// Returns null for an unregistered TService, because it calls GetService rather than
        /// GetRequiredService.
        /// </summary>
        public TService GetService<TService>() where TService : class => this.serviceProvider.GetService<TService>();

        public IEnumerable<TService> GetServices<TService>() where TService : class =>
            this.serviceProvider.GetServices<TService>();
    }
}

/*
 * Runs a callback inside a new dependency-injection scope created from the service manager's
 * provider, handing it a ServiceRepository over that scope. The scope and its scoped services are
 * disposed when the callback returns or throws.
 */
using System;
using CommunityToolkit.Diagnostics;
using PELTELOR.ElreVia.Core.Components;
using Microsoft.Extensions.DependencyInjection;

namespace DependencyInjection.Services
{
    /// <summary>
    /// Implementation of the component <see cref="IRunScope"/>.
    /// </summary>
    [TypeGuid("{BC76540F-3477-4AAD-B0EF-92DA34A5428C}")]
    internal class RunScope : IRunScope
    {
        private readonly IServiceManager serviceManager;

        /// <summary>
        /// Takes the manager from AP.Deps. The second constructor accepts any manager and rejects
        /// null.
        /// </summary>
        public RunScope() : this(AP.Deps.ServiceManager)
        {
        }

        public RunScope(IServiceManager serviceManager)
        {
            Guard.IsNotNull(serviceManager, nameof(serviceManager));

            this.serviceManager = serviceManager;
        }

        /// <summary>
        /// The scope, and the scoped services created in it, are disposed when run returns.
        /// </summary>
        public void Execute(Action<IServiceRepository> run)
        {
            Guard.IsNotNull(run, nameof(run));

            using (IServiceScope scope = this.serviceManager.ServiceProvider.CreateScope())
            {
                run(new ServiceRepository(scope.ServiceProvider));
            }
        }

        public TResult Execute<TResult>(Func<IServiceRepository, TResult> run)
        {
            Guard.IsNotNull(run, nameof(run));

            using (IServiceScope scope = this.serviceManager.ServiceProvider.CreateScope())
            {
                // The result outlives the scope, so a scoped disposable service returned here has
                // already been disposed.
                return run(new ServiceRepository(scope.ServiceProvider));
            }
        }
    }
}

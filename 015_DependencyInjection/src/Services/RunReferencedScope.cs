/*
 * Runs a callback inside a scope from the shared IRunScope. Before the callback runs, the given
 * ObjectRef is stored in that scope's IScopedServiceStore as IScopedValues. Services resolved
 * during the run can then read the reference through the scoped IScopedValues registration. The
 * two typed overloads resolve one service from the scope and pass it to the callback. They
 * delegate to the two repository-based overloads, which are the only ones that call IRunScope.
 */
using System;
using CodeObject;
using CommunityToolkit.Diagnostics;
using PELTELOR.ElreVia.Core.Components;

namespace DependencyInjection.Services
{
    /// <summary>
    /// Implementation of the component <see cref="IRunReferencedScope"/>.
    /// </summary>
    [TypeGuid("{CD4F86CD-DE6D-4BEA-A200-1370044B35B1}")]
    internal class RunReferencedScope : IRunReferencedScope
    {
        private readonly IRunScope runScope;

        public RunReferencedScope() : this(AP.Deps.RunScope)
        {
        }

        public RunReferencedScope(IRunScope runScope)
        {
            Guard.IsNotNull(runScope, nameof(runScope));

            this.runScope = runScope;
        }

        public void Execute(ObjectRef reference, Action<IServiceRepository> run)
        {
            Guard.IsNotNull(run, nameof(run));

            // The explicit cast selects the Action overload of IRunScope.Execute rather than the
            // Func one.
            this.runScope.Execute((Action<IServiceRepository>)(serviceRepository =>
            {
                // The reference has to be in the store before the callback can resolve
                // IScopedValues from it.
                LoadReference(reference, serviceRepository);
                run(serviceRepository);
            }));
        }

        public TResult Execute<TResult>(ObjectRef reference, Func<IServiceRepository, TResult> run)
        {
            Guard.IsNotNull(run, nameof(run));

            return this.runScope.Execute((Func<IServiceRepository, TResult>)(serviceRepository =>
            {
                LoadReference(reference, serviceRepository);
                return run(serviceRepository);
            }));
        }

        public void Execute<TService>(ObjectRef reference, Action<TService> run) where TService : class
        {
            Guard.IsNotNull(run, nameof(run));

            this.Execute(reference, serviceRepository =>
            {
                // GetService returns null for an unregistered TService, and that null is passed on
                // to run.
                TService service = serviceRepository.GetService<TService>();
                run(service);
            });
        }

        public TResult Execute<TService, TResult>(ObjectRef reference, Func<TService, TResult> run)
            where TService : class
        {
            Guard.IsNotNull(run, nameof(run));

            return this.Execute(reference, serviceRepository =>
            {
                TService service = serviceRepository.GetService<TService>();
                return run(service);
            });
        }

        private static void LoadReference(ObjectRef reference, IServiceRepository serviceRepository)
        {
            IScopedServiceStore store = serviceRepository.GetService<IScopedServiceStore>();
            var value = new ScopedValues(reference);
            // A second load into the same store throws, because the store's Add rejects a type it
            // already holds.
            store.AddService<IScopedValues>(value);
        }
    }
}

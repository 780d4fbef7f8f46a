/*
 * Exposes one process-wide set of dependencies through Deps, built lazily on first use. Each
 * member of Dependencies reads from a single DependencyBag. The bag's constructor asks the
 * component model to fill its provider properties, so nothing is injected until a member of Deps
 * is first read. Shared single-instance providers hand out their value through Value, while
 * TryCreateServiceInitializers calls Create on the initializer provider on every call.
 */
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.ComponentModel;
using DependencyInjection.Services;

namespace DependencyInjection
{
    // ReSharper disable once InconsistentNaming
    internal static class AP
    {
        private static readonly Lazy<Dependencies> LazyDeps = new Lazy<Dependencies>();
        /// <summary>
        /// Lazy&lt;T&gt; built with its default constructor is thread-safe, so concurrent first
        /// reads still construct and inject the bag only once.
        /// </summary>
        private static readonly Lazy<DependencyBag> LazyBag = new Lazy<DependencyBag>();
        public static IDependencies Deps => LazyDeps.Value;

        private class Dependencies : IDependencies
        {
            public IRunReferencedScope RunReferencedScope => LazyBag.Value.RunReferencedScopeProvider.Value;

            public IEnumerable<IServiceInitializer> TryCreateServiceInitializers() =>
                LazyBag.Value.ServiceInitializersProvider.Create();

            public IRunScope RunScope => LazyBag.Value.RunScopeProvider.Value;

            public IServiceManager ServiceManager => LazyBag.Value.ServiceManagerProvider.Value;
        }

        private class DependencyBag : IDependencyInjectable
        {
            /// <summary>
            /// Injection happens inside the constructor, so the bag's provider properties are
            /// already set when Lazy returns it.
            /// </summary>
            public DependencyBag() => ComponentModel.Singleton.InjectDependencies(this, GetType());

            public void InjectionComplete()
            {
            }

            [InjectSingleInstance(Shared = true, Optional = false)]
            public ISharedSingleInstanceProvider<IRunReferencedScope> RunReferencedScopeProvider { get; private set; }

            [InjectMultipleInstances(Shared = false, Optional = true)]
            public IMultipleInstancesProvider<IServiceInitializer> ServiceInitializersProvider { get; private set; }

            [InjectSingleInstance(Shared = true, Optional = false)]
            public ISharedSingleInstanceProvider<IRunScope> RunScopeProvider { get; private set; }

            [InjectSingleInstance(Shared = true, Optional = false)]
            public ISharedSingleInstanceProvider<IServiceManager> ServiceManagerProvider { get; private set; }
        }
    }
}

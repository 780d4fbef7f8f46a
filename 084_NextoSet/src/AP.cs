/*
 * Gives the assembly lazy, process-wide access to its injected services. Deps creates one
 * Dependencies object on first use. Each of its members reads through the static Bag, which on
 * first access builds one DependencyBag whose constructor asks the component model to fill every
 * attributed provider property. Shared providers hand out one instance through Value, while the
 * definition-provider list is created anew on each call.
 */
using System;
using System.Collections.Generic;
using CdsObjectsHelper.Devices;
using NetExtensions;

using PELTELOR.ElreVia.Core.ComponentModel;
using PELTELOR.ElreVia.DeviceObject;

namespace NextoSet
{
    /// <summary>
    /// Service class for the assembly specific aspects. 
    /// </summary>
    /// <remarks>
    /// Such aspects are: 
    /// <para>- dependency properties</para>
    /// </remarks>
    internal static class AP
    {
        /// <summary>
        /// Entry point for the rest of the assembly; nothing is resolved until a member of the
        /// returned object is read.
        /// </summary>
        public static IDependencies Deps
        { get { return LazyDeps.Value; } }

        #region declarations

        /// <summary>
        /// The hidden dependency structure.
        /// The only dependancy which shall not be hidden are those which are resolved by a _contract_.
        /// </summary>
        private class Dependencies : IDependencies
        {
            private static DependencyBag Bag { get { return LazyBag.Value; } }

            public IDeviceRepository DeviceRepository { get { return Bag.DeviceRepositoryProvider.Value; } }
            public IDevicer Devicer { get { return Bag.DevicerProvider.Value; } }

            public IEnumerable<INextoSetDefinitionProvider> TryCreateNextoPlcDefinitionProviders()
            {
                // The provider is marked non-shared and optional, so each call asks it to create a
                // fresh set of definition providers.
                return Bag.NextoPlcDefinitionProvidersProvider.Create();
            }

            public INextoSetDefinitionRepository NextoSetDefinitionRepo { get { return Bag.NextoSetDefinitionRepoProvider.Value; } }
            public INextoSetRepository NextoSetRepository { get { return Bag.NextoSetRepositoryProvider.Value; } }
        }

        /// <summary>
        /// The hidden dependency bag structure.
        /// </summary>
        private class DependencyBag : IDependencyInjectable
        {
            public DependencyBag()
            {
                // Injection happens inside the constructor, so a DependencyBag obtained from
                // LazyBag already has its provider properties set.
                ComponentModel.Singleton.InjectDependencies(this, GetType());
            }

            [InjectSingleInstance(Shared = true, Optional = false)]
            public ISharedSingleInstanceProvider<IDeviceRepository> DeviceRepositoryProvider { get; private set; }

            [InjectSingleInstance(Shared = true, Optional = false)]
            public ISharedSingleInstanceProvider<IDevicer> DevicerProvider { get; private set; }

            [InjectMultipleInstances(Shared = false, Optional = true)]
            public IMultipleInstancesProvider<INextoSetDefinitionProvider> NextoPlcDefinitionProvidersProvider { get; private set; }

            [InjectSingleInstance(Shared = true, Optional = false)]
            public ISharedSingleInstanceProvider<INextoSetDefinitionRepository> NextoSetDefinitionRepoProvider { get; private set; }

            [InjectSingleInstance(Shared = true, Optional = false)]
            public ISharedSingleInstanceProvider<INextoSetRepository> NextoSetRepositoryProvider { get; private set; }

            public void InjectionComplete()
            {
            }

        }

        #endregion

        /// <summary>
        /// Both use Lazy&lt;T&gt; with the default constructor and the default thread-safety mode,
        /// so each value is built at most once even when several threads reach it first.
        /// </summary>
        private static readonly Lazy<Dependencies> LazyDeps = new();
        private static readonly Lazy<DependencyBag> LazyBag = new();
    }
}

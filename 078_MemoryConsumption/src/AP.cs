/*
 * Gives the rest of the module static, lazily created access to host services. The first read of
 * Deps, or of a shortcut that goes through it, creates a Dependencies object. The first read of
 * any Dependencies property then creates DependencyBag, whose constructor asks the component model
 * to fill its provider properties. Each Dependencies property returns its provider's Value.
 * NextoSystem and PrimaryProject go through Deps again on every read and cache nothing themselves.
 */
namespace MemoryConsumption
{
    using System;
    using PELTELOR.ElreVia.Core;
    using PELTELOR.ElreVia.Core.ComponentModel;
    using PELTELOR.ElreVia.Core.Messages;
    using PELTELOR.ElreVia.Core.TargetSettings;
    using CodeBase.CommonInterfaces;
    using NextoSet;

    internal static class AP
    {
        /// <summary>
        /// Built with Lazy's default constructor, so the parameterless Dependencies constructor
        /// runs once, on first access, with Lazy's default thread-safe mode.
        /// </summary>
        private static readonly Lazy<Dependencies> LazyDeps = new Lazy<Dependencies>();

        /// <summary>
        /// Kept apart from LazyDeps so that injection runs only when a service is first asked for,
        /// not when Deps is first read.
        /// </summary>
        private static readonly Lazy<DependencyBag> LazyBag = new Lazy<DependencyBag>();

        public static INextoSet NextoSystem => Deps.NextoSetRepo.GetNextoSet<INextoTag>();

        public static IProject PrimaryProject => Deps.Engine.Projects.PrimaryProject;

        public static IDependencies Deps => LazyDeps.Value;

        /// <summary>
        /// Holds no state of its own: every property reads through LazyBag, so the properties
        /// always reflect the single injected bag.
        /// </summary>
        private class Dependencies : IDependencies
        {
            public IEngine2 Engine => LazyBag.Value.EngineProvider.Value;

            public IEventManager EventMgr => LazyBag.Value.EventMgrProvider.Value;

            public System.Collections.Generic.IEnumerable<IMemoryConsumptionConstraints> MemoryConsumptionConstraints => LazyBag.Value.MemoryConsumptionConstraintsProvider.Value;

            public IMessageStorage MessageStorage => LazyBag.Value.MessageStorageProvider.Value;

            public INextoSetRepository NextoSetRepo => LazyBag.Value.NextoSetRepoProvider.Value;

            public ITargetSettingsManager3 TargetSettingsManager => LazyBag.Value.TargetSettingsManagerProvider.Value;
        }

        private class DependencyBag : IDependencyInjectable
        {
            public DependencyBag()
            {
                // Injection has to finish inside the constructor, because every Dependencies
                // property reads a provider right after the Lazy creates the bag.
                ComponentModel.Singleton.InjectDependencies(this, GetType());
            }

            [InjectSingleInstance(Shared = true, Optional = false)]
            public ISharedSingleInstanceProvider<IEngine2> EngineProvider { get; private set; }

            [InjectSingleInstance(Shared = true, Optional = false)]
            public ISharedSingleInstanceProvider<IEventManager> EventMgrProvider { get; private set; }

            /// <summary>
            /// Unlike the other providers this one is optional and gives a sequence, so code
            /// reading it must allow for no constraints being registered.
            /// </summary>
            [InjectMultipleInstances(Shared = true, Optional = true)]
            public ISharedMultipleInstancesProvider<IMemoryConsumptionConstraints> MemoryConsumptionConstraintsProvider { get; private set; }

            [InjectSingleInstance(Shared = true, Optional = false)]
            public ISharedSingleInstanceProvider<IMessageStorage> MessageStorageProvider { get; private set; }

            [InjectSingleInstance(Shared = true, Optional = false)]
            public ISharedSingleInstanceProvider<INextoSetRepository> NextoSetRepoProvider { get; private set; }

            [InjectSingleInstance(Shared = true, Optional = false)]
            public ISharedSingleInstanceProvider<ITargetSettingsManager3> TargetSettingsManagerProvider { get; private set; }

            /// <summary>
            /// Nothing needs to happen after injection, because the properties are read only on
            /// demand.
            /// </summary>
            public void InjectionComplete()
            {}
        }
    }
}

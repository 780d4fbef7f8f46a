/*
 * Gives the package one lazily built access point to framework services. Deps hands out a
 * Dependencies object whose members each read from a shared DependencyBag. The bag is created on
 * the first member access, and its constructor asks the component model to fill its attributed
 * provider properties, so no service is looked up until a caller first uses one. Lazy<T> with its
 * default constructor builds each object once, thread-safely.
 */
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.ComponentModel;
using DeviceBinding;
using DeviceBinding.Mappings;
using System;
using System.Collections.Generic;

namespace InternalPoints
{
    internal interface IDependencies
    {
        IDeviceAdapterFactory DeviceAdapterFactory { get; }
        IEngine Engine { get; }
        IMappingVariableFactory MappingVariableFactory { get; }
        IEnumerable<IInternalPointsDeviceMatch> TryCreateInternalPointsDeviceMatch();
    }

    internal static class AP
    {
        public static IDependencies Deps { get { return AP.LazyDeps.Value; } }

        private static readonly Lazy<Dependencies> LazyDeps = new Lazy<Dependencies>();

        private static readonly Lazy<DependencyBag> LazyBag = new Lazy<DependencyBag>();

        private class Dependencies : IDependencies
        {
            public IDeviceAdapterFactory DeviceAdapterFactory
            {
                // There are two levels of laziness here: LazyBag.Value builds the bag on first
                // use, then the shared provider's Value yields its single instance.
                get { return AP.LazyBag.Value.DeviceAdapterFactoryProvider.Value; }
            }

            public IEngine Engine
            {
                get { return AP.LazyBag.Value.EngineProvider.Value; }
            }

            public IMappingVariableFactory MappingVariableFactory
            {
                get { return AP.LazyBag.Value.MappingVariableFactoryProvider.Value; }
            }

            public IEnumerable<IInternalPointsDeviceMatch> TryCreateInternalPointsDeviceMatch()
            {
                // Each call goes back to the provider's Create, so the caller gets the result of a
                // new Create call rather than a cached sequence.
                var provider = AP.LazyBag.Value.InternalPointsDeviceMatchProvider;
                return provider.Create();
            }
        }

        private class DependencyBag : IDependencyInjectable
        {
            public DependencyBag()
            {
                // Injection is requested from the constructor, so the first read of LazyBag.Value
                // is what starts resolving all four providers.
                ComponentModel.Singleton.InjectDependencies(this, this.GetType());
            }

            [InjectSingleInstance(Shared = true, Optional = false)]
            public ISharedSingleInstanceProvider<IDeviceAdapterFactory> DeviceAdapterFactoryProvider { get; private set; }

            [InjectSingleInstance(Shared = true, Optional = false)]
            public ISharedSingleInstanceProvider<IEngine> EngineProvider { get; private set; }

            [InjectMultipleInstances(Shared = false, Optional = true)]
            public IMultipleInstancesProvider<IInternalPointsDeviceMatch> InternalPointsDeviceMatchProvider { get; private set; }

            [InjectSingleInstance(Shared = true, Optional = false)]
            public ISharedSingleInstanceProvider<IMappingVariableFactory> MappingVariableFactoryProvider { get; private set; }

            /// <summary>
            /// Callback that is called when all dependencies are resolved.
            /// </summary>
            public void InjectionComplete()
            {}
        }
    }
}

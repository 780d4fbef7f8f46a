using DeviceBinding;
using System;
using PELTELOR.ElreVia.Core.ComponentModel;

namespace Iec104.Common
{
    /// <summary>
    /// Facade for application plugin dependencies.
    /// </summary>
    internal static class AP
    {
        /// <summary>
        /// Gets the concrete object implementing the dependencies.
        /// </summary>
        public static IDependencies Deps => LazyDeps.Value;

        /// <summary>
        /// Lazy store of dependencies.
        /// </summary>
        private static readonly Lazy<Dependencies> LazyDeps = new Lazy<Dependencies>();

        /// <summary>
        /// Lazy dependency injection bag.
        /// </summary>
        private static readonly Lazy<DependencyBag> LazyBag = new Lazy<DependencyBag>();

        /// <summary>
        /// Represents the standard application plugin dependencies.
        /// </summary>
        private class Dependencies : IDependencies
        {
            /// <summary>
            /// The factory is read from the bag on every access, so the bag and its injection are
            /// created only on first use.
            /// </summary>
            public IDeviceAdapterFactory DeviceAdapterFactory => LazyBag.Value.DeviceAdapterFactoryProvider.Value;
        }

        /// <summary>
        /// Represents the standard application plugin dependency injection bag.
        /// </summary>
        private class DependencyBag : IDependencyInjectable
        {
            /// <summary>
            /// Injection runs in the constructor, so the bag is populated when the lazy value is
            /// first created.
            /// </summary>
            public DependencyBag()
            {
                ComponentModel
                    .Singleton
                    .InjectDependencies(this, GetType());
            }

            /// <summary>
            /// Not optional: injection must supply this provider for the bag to be usable.
            /// </summary>
            [InjectSingleInstance(Shared = true, Optional = false)]
            public ISharedSingleInstanceProvider<IDeviceAdapterFactory> DeviceAdapterFactoryProvider { get; private set; }

            /// <summary>
            /// Nothing to do after injection; the provider is read lazily by its consumers.
            /// </summary>
            public void InjectionComplete()
            {
            }
        }
    }
}

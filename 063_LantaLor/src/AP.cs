/*
 * Gives static code a single, lazily built IDependencies whose Engine and LicenseFeatures come
 * from shared single-instance providers. Reading Deps the first time only creates a Dependencies
 * object. The first read of either property builds DependencyBag, whose constructor has
 * ComponentModel.Singleton inject the attributed providers. Each property read then returns that
 * provider's current Value.
 */
namespace LantaLor
{
    using System;
    using PELTELOR.ElreVia.Core;
    using PELTELOR.ElreVia.Core.ComponentModel;
    using Evsatro.DiagramEditor.Licensing;

    /// <summary>
    /// Static access point for the host services; nothing is resolved until the first use of Deps.
    /// </summary>
    internal static class AP
    {
        private static readonly Lazy<Dependencies> LazyDeps = new Lazy<Dependencies>();
        /// <summary>
        /// Both fields use the default Lazy mode, so concurrent first reads build only one
        /// DependencyBag and inject it only once.
        /// </summary>
        private static readonly Lazy<DependencyBag> LazyBag = new Lazy<DependencyBag>();

        public static IDependencies Deps
        {
            get { return LazyDeps.Value; }
        }

        private class Dependencies : IDependencies
        {
            public IEngine Engine
            {
                get { return LazyBag.Value.EngineProvider.Value; }
            }

            public ILicenseFeatures LicenseFeatures
            {
                get { return LazyBag.Value.LicenseFeaturesProvider.Value; }
            }
        }

        private class DependencyBag : IDependencyInjectable
        {
            public DependencyBag()
            {
                ComponentModel.Singleton.InjectDependencies(this, GetType());
            }

            [InjectSingleInstance(Shared = true)]
            public ISharedSingleInstanceProvider<IEngine> EngineProvider { get; private set; }

            [InjectSingleInstance(Shared = true)]
            public ISharedSingleInstanceProvider<ILicenseFeatures> LicenseFeaturesProvider { get; private set; }

            public void InjectionComplete()
            {
            }
        }
    }
}

/*
 * Gives the EDS converter device description builders from the host: the first call builds a
 * DependencyBag, whose constructor has the component model fill its provider property, and each
 * call then asks that provider to create a builder.
 */
using PELTELOR.ElreVia.Core.ComponentModel;
using PELTELOR.ElreVia.DeviceObject.DeviceDescriptionBuilder;
using System;

namespace PELTELOR.ElreVia.EdsDeviceDescriptionConverter
{
    /// <summary>
    /// Static access point for the host services this converter uses.
    /// </summary>
    static class APEnvironment
    {
        public static IBuilder7 CreateDeviceDescriptionBuilder()
        {
            return s_bag.Value.DeviceDescriptionBuilderProvider.Create();
        }

        /// <summary>
        /// Lazy runs this factory once, on first use, even when several threads make that first
        /// call at the same time.
        /// </summary>
        private static readonly Lazy<DependencyBag> s_bag = new Lazy<DependencyBag>(() => new DependencyBag());

        class DependencyBag : IDependencyInjectable
        {
            public DependencyBag()
            {
                ComponentModel.Singleton.InjectDependencies(this, GetType());
            }

            [InjectSingleInstance]
            public ISingleInstanceProvider<IBuilder7> DeviceDescriptionBuilderProvider { get; private set; }

            public void InjectionComplete()
            {
            }
        }
    }
}

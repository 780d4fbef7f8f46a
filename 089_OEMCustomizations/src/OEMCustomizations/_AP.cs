/*
 * Gives static access to two services, built lazily. Reading AP.Deps yields a facade whose
 * properties read through a lazily created DependencyBag. The bag's constructor asks the component
 * model to fill in its attributed provider properties. Nothing resolves until a property of Deps
 * is first read, and every read then goes through the provider's Value.
 */
using System;
using PELTELOR.ElreVia.Core.ComponentModel;
using PELTELOR.ElreVia.Core.Objects;

namespace OEMCustomizations {
    static class AP {
        static readonly Lazy<Dependencies> LazyDeps = new Lazy<Dependencies>();
        class Dependencies : IDependencies {
            public IOEMCustomizationService OEMCustomizationService => LazyBag.Value.OEMCustomizationServiceProvider.Value;
            public IObjectManager8 ObjectMgr => LazyBag.Value.ObjectMgrProvider.Value;
        }

        public static IDependencies Deps => LazyDeps.Value;

        /// <summary>
        /// The bag is created on the first read of a Deps property, not when Deps itself is read.
        /// </summary>
        static readonly Lazy<DependencyBag> LazyBag = new Lazy<DependencyBag>();

        class DependencyBag : IDependencyInjectable {
            public DependencyBag() {
                // Injection runs inside the constructor, so the properties are filled before Lazy
                // publishes the bag to other threads.
                ComponentModel.Singleton.InjectDependencies(this, this.GetType());
            }

            /// <summary>
            /// Both providers are requested as shared and non-optional.
            /// </summary>
            [InjectSingleInstance(Shared = true, Optional = false)]
            public ISharedSingleInstanceProvider<IOEMCustomizationService> OEMCustomizationServiceProvider { get; private set; }
            [InjectSingleInstance(Shared = true, Optional = false)]
            public ISharedSingleInstanceProvider<IObjectManager8> ObjectMgrProvider { get; private set; }

            public void InjectionComplete() {
            }
        }

    }
    interface IDependencies {
        IObjectManager8 ObjectMgr { get; }
        IOEMCustomizationService OEMCustomizationService { get; }
    }
}

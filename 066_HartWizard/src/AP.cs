/*
 * Exposes the primary project, the object factory manager and the POU factory as static properties
 * that all route through Deps. Deps creates a Dependencies instance, whose properties each read
 * LazyBag and return the matching provider's Value. Building the bag asks ComponentModel.Singleton
 * to fill its four provider properties, so injection runs once, on the first access that needs a
 * service, and later reads reuse the same providers.
 */
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.ComponentModel;
using PELTELOR.ElreVia.Core.Objects;
using CdsObjectsHelper.Editors;
using CodeBase.Guids;
using System;

namespace HartWizard
{
    /// <summary>
    /// Static access point for the ELREVIA services this extension uses. Nothing is resolved until
    /// a member is first read, so a missing service only fails at that point.
    /// </summary>
    internal static class AP
    {
        public static IProject PrimaryProject => Deps.Engine.Projects.PrimaryProject;

        public static IObjectFactoryManager ObjectFactoryManager => Deps.ObjectMgr.ObjectFactoryManager;

        /// <summary>
        /// The cast throws InvalidCastException if the factory registered under the POU factory
        /// GUID does not implement IObjectFactory2.
        /// </summary>
        public static IObjectFactory2 PouFactory => (IObjectFactory2)ObjectFactoryManager.GetFactory(ObjectGuids.PouObjectFactoryGuid);

        public static IDependencies Deps => LazyDeps.Value;

        private class Dependencies : IDependencies
        {
            public IEditorHelper EditorHelper => LazyBag.Value.EditorHelperProvider.Value;

            public IEngine3 Engine => LazyBag.Value.EngineProvider.Value;

            public IHartWizardConstraints HartWizardConstraints => LazyBag.Value.HartWizardConstraintsProvider.Value;

            public IObjectManager ObjectMgr => LazyBag.Value.ObjectMgrProvider.Value;
        }

        /// <summary>
        /// Holds the injected providers; all four are requested as shared and non-optional.
        /// </summary>
        private class DependencyBag : IDependencyInjectable
        {
            public DependencyBag()
            {
                // Injects into this instance using its runtime type, filling the provider
                // properties before the constructor returns.
                ComponentModel.Singleton.InjectDependencies(this, GetType());
            }

            [InjectSingleInstance(Shared = true, Optional = false)]
            public ISharedSingleInstanceProvider<IEditorHelper> EditorHelperProvider { get; private set; }

            [InjectSingleInstance(Shared = true, Optional = false)]
            public ISharedSingleInstanceProvider<IEngine3> EngineProvider { get; private set; }

            [InjectSingleInstance(Shared = true, Optional = false)]
            public ISharedSingleInstanceProvider<IHartWizardConstraints> HartWizardConstraintsProvider { get; private set; }

            [InjectSingleInstance(Shared = true, Optional = false)]
            public ISharedSingleInstanceProvider<IObjectManager> ObjectMgrProvider { get; private set; }

            public void InjectionComplete() { }
        }

        /// <summary>
        /// Both Lazy fields use the parameterless constructor, which is thread-safe by default, so
        /// concurrent first reads create only one instance.
        /// </summary>
        private static readonly Lazy<Dependencies> LazyDeps = new Lazy<Dependencies>();

        private static readonly Lazy<DependencyBag> LazyBag = new Lazy<DependencyBag>();
    }
}

/*
 * Gives this namespace static access to the object manager and the engine. The first read of
 * either property builds one DependencyBag. Its constructor asks the component model to inject the
 * two shared single-instance providers, and each property returns the value held by its provider.
 */
#define DEBUG
using System;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.ComponentModel;
using PELTELOR.ElreVia.Core.ComponentModel.BuilderPattern;
using PELTELOR.ElreVia.Core.PlugInManagement;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Progress;
using PELTELOR.ElreVia.Core.Settings;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.EngineConnectionManagement;

namespace PELTELOR.ElreVia.TextDocument
{
    static class APEnvironment
    {
        /// <summary>
        /// The true flag makes Lazy thread-safe, so concurrent first reads still construct the bag
        /// and run the injection only once.
        /// </summary>
        private static Lazy<DependencyBag> s_bag = new Lazy<DependencyBag>(() => new DependencyBag(), true);

        public static IObjectManager ObjectMgr
        {
            get
            {
                return s_bag.Value.ObjectMgrProvider.Value;
            }
        }

        public static IEngine Engine
        {
            get
            {
                return s_bag.Value.EngineProvider.Value;
            }
        }
    }

    class DependencyBag : IDependencyInjectable
    {
        public DependencyBag()
        {
            ComponentModel.Singleton.InjectDependencies(this, this.GetType());
        }

        public void InjectionComplete()
        {
        }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IObjectManager> ObjectMgrProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IEngine> EngineProvider { get; private set; }
    }
}

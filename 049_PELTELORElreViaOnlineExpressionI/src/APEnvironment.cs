/*
 * Gives the plug-in's code static access to three shared services. The first read of any property
 * builds one DependencyBag, whose constructor has the component model singleton inject a shared
 * single-instance provider into each attributed property. Each property then returns that
 * provider's Value.
 */
using System;
using PELTELOR.ElreVia.Core.ComponentModel;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.LanguageModelUtilities;

namespace PELTELOR.ElreVia.OnlineExpressionInterpreter
{
    /// <summary>
    /// Gives access to the services injected into this plug-in; the bag is built on first use.
    /// </summary>
    static class APEnvironment
    {
        /// <summary>
        /// Lazy with only a factory is thread-safe by default, so concurrent first reads still
        /// build one bag and inject dependencies once.
        /// </summary>
        static readonly Lazy<DependencyBag> s_bag = new Lazy<DependencyBag>(() => new DependencyBag());

        public static ILanguageModelManager LanguageModelMgr => s_bag.Value.LanguageModelMgrProvider.Value;

        public static ICrossReferenceService CrossReferenceService => s_bag.Value.CrossReferenceServiceProvider.Value;

        public static IOnlineManager OnlineMgr => s_bag.Value.OnlineMgrProvider.Value;
    }

    class DependencyBag : IDependencyInjectable
    {
        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<ILanguageModelManager> LanguageModelMgrProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<ICrossReferenceService> CrossReferenceServiceProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IOnlineManager> OnlineMgrProvider { get; private set; }

        public DependencyBag() => ComponentModel.Singleton.InjectDependencies(this, GetType());

        public void InjectionComplete() {}
    }
}

/*
 * Exposes the compiler-version, language-model and object managers and the PLCopenXML add-data
 * providers as static properties. The first read of any of them creates one DependencyBag, whose
 * constructor asks the component model to fill its provider properties; each property then returns
 * its provider's Value.
 */
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.ComponentModel;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.NWLObject
{
    /// <summary>
    /// Gives access to the services injected into this plug-in; the bag is built on first use.
    /// </summary>
    static class APEnvironment
    {
        /// <summary>
        /// The Lazy builds the bag, and so runs the injection, once, on first use.
        /// </summary>
        static readonly Lazy<DependencyBag> s_bag = new Lazy<DependencyBag>(() => new DependencyBag());

        public static ICompilerVersionManager6 CompilerVersionMgr => s_bag.Value.CompilerVersionMgrProvider.Value;

        public static ILanguageModelManager LanguageModelMgr => s_bag.Value.LanguageModelMgrProvider.Value;

        public static IObjectManager ObjectMgr => s_bag.Value.ObjectMgrProvider.Value;

        public static IEnumerable<IPLCopenXMLAddDataProviderNWL> AddDataProviders => s_bag.Value.AddDataProvidersProvider.Value;
    }

    class DependencyBag : IDependencyInjectable
    {
        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<ICompilerVersionManager6> CompilerVersionMgrProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<ILanguageModelManager> LanguageModelMgrProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IObjectManager> ObjectMgrProvider { get; private set; }

        [InjectMultipleInstances(Shared = true, Optional = true)]
        public ISharedMultipleInstancesProvider<IPLCopenXMLAddDataProviderNWL> AddDataProvidersProvider { get; private set; }

        /// <summary>
        /// Injection runs inside the constructor, before the Lazy hands the bag to any property.
        /// </summary>
        public DependencyBag() => ComponentModel.Singleton.InjectDependencies(this, GetType());

        /// <summary>
        /// The bag does nothing more once injection completes.
        /// </summary>
        public void InjectionComplete() {}
    }
}

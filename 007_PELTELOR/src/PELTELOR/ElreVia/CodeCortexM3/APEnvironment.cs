/*
 * Gives the Cortex-M3 code generator static access to four shared services: a target settings
 * provider, a compiler version manager, a Cortex-M3 target settings provider and a target settings
 * manager. The first property read creates one DependencyBag, whose constructor asks the component
 * model singleton to inject its attributed provider properties. After that, every property read
 * returns the Value of the matching provider.
 */
using System;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.TargetSettings;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.ComponentModel;

namespace PELTELOR.ElreVia.CodeCortexM3
{
    internal static class APEnvironment
    {
        /// <summary>
        /// Lazy puts off building the bag, and with it the injection, until a property is first
        /// read; later reads share that same bag.
        /// </summary>
        private static Lazy<DependencyBag> s_bag = new Lazy<DependencyBag>(() => new DependencyBag());

        public static ITargetSettingsProvider TargetSettings
        {
            get{return s_bag.Value.TargetSettingsProvider.Value;}
        }

        public static ICompilerVersionManager6 CompilerVersionMgr
        {
            get{return s_bag.Value.CompilerVersionMgrProvider.Value;}
        }
        public static CodeCortexM3TargetSettingsProvider CodeCortexM3TargetSettings
        {
            get{return s_bag.Value.CodeCortexM3TargetSettingsProvider.Value;}
        }
        public static ITargetSettingsManager2 TargetSettingsMgr
        {
            get{return s_bag.Value.TargetSettingsMgrProvider.Value;}
        }
    }
    
    class DependencyBag : IDependencyInjectable{
        public DependencyBag(){
            // The four provider properties have private setters and nothing else in this class
            // assigns them, so this injection call is the only code here that can fill them.
            ComponentModel.Singleton.InjectDependencies(this, GetType());
        }
        public void InjectionComplete() {
        }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<ITargetSettingsProvider> TargetSettingsProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<ICompilerVersionManager6> CompilerVersionMgrProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<CodeCortexM3TargetSettingsProvider> CodeCortexM3TargetSettingsProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<ITargetSettingsManager2> TargetSettingsMgrProvider { get; private set; }
    }
}

/*
 * Gives the script driver code static access to shared platform services. DependencyBag declares
 * one attributed provider property per service, and its constructor has ComponentModel fill them
 * in. APEnvironment creates a single bag lazily, on the first read of any of its properties. Each
 * property then returns its provider's Value. Every member reads from that one shared bag.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.ComponentModel;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.TargetSettings;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.ScriptEngine;

namespace PELTELOR.ElreVia.ScriptDriverDeviceObject
{
	/// <summary>
	/// Every property has a private setter, so the providers are set only by the injection call in
	/// the constructor, which matches each property's attribute.
	/// </summary>
	internal class DependencyBag : IDependencyInjectable
	{
	    public DependencyBag()
	    {
	        // Injection runs inside the constructor, so a bag is already populated when it is
	        // handed out.
	        ComponentModel.Singleton.InjectDependencies(this, GetType());
	    }
	    
        /// <summary>
        /// Needed by IDependencyInjectable; nothing has to happen after injection finishes.
        /// </summary>
        public void InjectionComplete()
        {
        }

        [InjectSingleInstance(Shared = true)]
	    public ISharedSingleInstanceProvider<IOnlineManager> OnlineMgrProvider
	    {
	        get; private set;
	    }
        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IObjectManager> ObjectMgrProvider
        {
            get; private set;
        }
        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IEngine> EngineProvider
        {
            get; private set;
        }
        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IScriptEngine> ScriptEngineProvider
        {
            get; private set;
        }
        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<ILanguageModelManager> LanguageModelMgrProvider
        {
            get; private set;
        }
        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IDeviceRepository5> DeviceRepositoryProvider
        {
            get; private set;
        }
        /// <summary>
        /// This is a multiple-instance provider, but APEnvironment.ScriptDriverProjects uses only
        /// the first instance from it.
        /// </summary>
        [InjectMultipleInstances(Shared = true)]
        public ISharedMultipleInstancesProvider<IScriptDriverProjects> ScriptDriverProjectsProvider
        {
            get; private set;
        }
        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<ITargetSettingsManager> TargetSettingsMgrProvider
        {
            get; private set;
        } 
        /// <summary>
        /// Unlike the other providers, this one is marked Optional, so no adorner has to be
        /// registered for injection to succeed.
        /// </summary>
        [InjectMultipleInstances(Shared = true, Optional = true)]
        public ISharedMultipleInstancesProvider<IHiddenObjectAdorner> HiddenObjectAdornersProvider
        {
            get; private set;
        }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IDeviceManager10> DeviceManagerProvider
        {
            get; private set;
        }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<ILMServiceProvider> LMServiceProviderProvider
        {
            get; private set;
        }
    }
    
    internal static class APEnvironment
    {
        /// <summary>
        /// Lazy&lt;T&gt; with only a factory uses thread-safe execution-and-publication mode.
        /// Injection therefore runs once, on first property access, even if several threads race.
        /// </summary>
        private static Lazy<DependencyBag> s_bag = new Lazy<DependencyBag>(() => new DependencyBag());
        
        public static IOnlineManager OnlineMgr
        {
            get
            {
                return s_bag.Value.OnlineMgrProvider.Value;
            }
        }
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
        public static IScriptEngine ScriptEngine
        {
            get
            {
                return s_bag.Value.ScriptEngineProvider.Value;
            }
        }
        public static ILanguageModelManager LanguageModelMgr
        {
            get
            {
                return s_bag.Value.LanguageModelMgrProvider.Value;
            }
        }
        public static IDeviceRepository5 DeviceRepository
        {
            get
            {
                return s_bag.Value.DeviceRepositoryProvider.Value;
            }
        }
        public static IScriptDriverProjects ScriptDriverProjects
        {
            get
            {
                // First() throws InvalidOperationException when no IScriptDriverProjects instance
                // is injected. When there are several, the one returned depends on the provider's
                // order.
                return s_bag.Value.ScriptDriverProjectsProvider.Value.First();
            }
        }
        public static ITargetSettingsManager TargetSettingsMgr
        {
            get
            {
                return s_bag.Value.TargetSettingsMgrProvider.Value;
            }
        }
        public static IEnumerable<IHiddenObjectAdorner> HiddenObjectAdorners
        {
            get
            {
                // Returns the provider's sequence directly, so callers enumerate every injected
                // adorner.
                return s_bag.Value.HiddenObjectAdornersProvider.Value;
            }
        }

        public static IDeviceManager10 DeviceManager
        {
            get
            {
                return s_bag.Value.DeviceManagerProvider.Value;
            }
        }

        public static ILMServiceProvider LMServiceProvider
        {
            get
            {
                return s_bag.Value.LMServiceProviderProvider.Value;
            }
        }
    }
}

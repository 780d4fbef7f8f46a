/*
 * Publishes soft motion services to scripts when the script driver loads, and gives the wrappers
 * behind them a shared way to reach the host services. OnDriverLoad registers a profile manager
 * wrapper, the Version type and a metrics provider under fixed script names. Those wrappers call
 * into APEnvironment, which creates one DependencyBag on first use and reads each service from its
 * shared provider on every property access.
 */
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.ScriptEngine;
using System;
using PELTELOR.ElreVia.SoftMotion;
using PELTELOR.ElreVia.Core.ComponentModel;
using PELTELOR.ElreVia.DeviceEditorSoftMotion;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.ScriptDriverSoftMotion
{
    [TypeGuid("{89542636-F752-42A3-AD4D-1FBBD707EA4D}")]
    public class ScriptDriverSoftMotion : IScriptDriver
    {
        public ScriptDriverSoftMotion()
            : base()
        {

        }

        public void OnDriverLoad(IScriptExecutor executor)
        {
            // The first argument of each registration is the global name scripts use, such as
            // sm_profiles here.
            executor.ProvideObjectForScript("sm_profiles", new ScriptSoftMotionProfileMgr(executor));
            // Publishes the Version type itself rather than an instance, so scripts can build the
            // Version values that current_version accepts.
            executor.ProvideObjectForScript("Version", executor.Engine.PrepareType(typeof(Version)));
            executor.ProvideObjectForScript("sm_metrics", new ScriptSoftMotionMetricsProvider(executor));
        }
    }

    internal class DependencyBag : IDependencyInjectable
    {
        public DependencyBag()
        {
            // Fills the four provider properties through the component model; because
            // APEnvironment wraps this in a Lazy, injection runs only once.
            Core.ComponentModel.ComponentModel.Singleton.InjectDependencies(this, GetType());
        }
        public void InjectionComplete()
        {
        }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<ISoftMotionProfileMgr> SoftMotionProfileMgrProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IScriptEngine> ScriptEngineProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<ISoftMotionMetricsProvider> SoftMotionMetricsProviderProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IObjectManager> ObjectMgrProvider { get; private set; }
    }

    internal static class APEnvironment
    {
        /// <summary>
        /// Lazy with its default thread-safe mode, so concurrent first calls still build a single
        /// bag.
        /// </summary>
        private static Lazy<DependencyBag> s_bag = new Lazy<DependencyBag>(() => new DependencyBag());

        public static ISoftMotionProfileMgr SoftMotionProfileMgr
        {
            get { return s_bag.Value.SoftMotionProfileMgrProvider.Value; }
        }

        public static IScriptEngine ScriptEngine
        {
            get { return s_bag.Value.ScriptEngineProvider.Value; }
        }

        public static ISoftMotionMetricsProvider SoftMotionMetricsProvider
        {
            get { return s_bag.Value.SoftMotionMetricsProviderProvider.Value; }
        }

        public static IObjectManager ObjectMgr
        {
            get { return s_bag.Value.ObjectMgrProvider.Value; }
        }
    }
}

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.ComponentModel;

namespace PELTELOR.ElreVia.OptionStorage
{
    /// <summary>
    /// Static access to the engine services that the option storage uses, resolved lazily on first
    /// use through one shared DependencyBag.
    /// </summary>
    static class APEnvironment
    {
        static System.Lazy<DependencyBag> s_bag = new System.Lazy<DependencyBag>(() => new DependencyBag());

        public static IEngine Engine
        {
            get { return s_bag.Value.EngineProvider.Value; }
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
        public ISharedSingleInstanceProvider<IEngine> EngineProvider { get; private set; }
    }
}

/*
 * Provides a lazily built dependency set whose one member, the behavioral hooks, comes from a
 * component-model provider. Reading Deps creates Dependencies once. Each read of BehavioralHooks
 * first forces DependencyBag, whose constructor has ComponentModel.Singleton fill its marked
 * property. It then asks that shared provider for its value.
 */
namespace UIFactory
{
    using System;
    using PELTELOR.ElreVia.Core.ComponentModel;
    using Evsatro.DiagramEditor;

    #region Declarations

    internal static class AP
    {
        public static IDependencies Deps
        {
            get
            {
                return LazyDeps.Value;
            }
        }

        private static readonly Lazy<Dependencies> LazyDeps = new Lazy<Dependencies>();
        private static readonly Lazy<DependencyBag> LazyBag = new Lazy<DependencyBag>();

        private class Dependencies : IDependencies
        {
            public IBehavioralHooks BehavioralHooks
            {
                get
                {
                    return LazyBag.Value.BehavioralHooksProvider.Value;
                }
            }
        }

        private class DependencyBag : IDependencyInjectable
        {
            public DependencyBag()
            {
                // The provider property is only set here, so nothing may read it from inside the
                // bag before this call returns.
                ComponentModel.Singleton.InjectDependencies(this, GetType());
            }

            #region IDependencyInjectable members

            [InjectSingleInstance(Shared = true, Optional = false)]
            public ISharedSingleInstanceProvider<IBehavioralHooks> BehavioralHooksProvider { get; private set; }

            public void InjectionComplete()
            {
            }

            #endregion
        }
    }

    #endregion
}

/*
 * Hands out lazily built values that all register in one shared manager, so a single
 * ResetDependencies call clears every one of them. Create is for injectable types: on first access
 * it constructs the object and then fills its dependencies. CreateLazyValue is for plain types and
 * refuses injectable ones. GetPlugInType looks up a plug-in type by GUID through the component
 * manager.
 */
using System;
using PELTELOR.ElreVia.Core.ComponentModel;
using PELTELOR.ElreVia.Core.Components;

namespace CodeDependency {

    public static class DependencyManager {
        private static readonly LazyResettableManager LazyMgr = new LazyResettableManager();

        public static LazyResettable<TInjectable> Create<TInjectable>()
            where TInjectable : IDependencyInjectable, new() {
            return LazyMgr.Create<TInjectable>(Initialize<TInjectable>);
        }

        public static LazyResettable<TValue> CreateLazyValue<TValue>()
            where TValue : new() {
            // Rejecting injectable types here keeps one from being built with its dependencies
            // left unfilled.
            ValidateLazyValue<TValue>();
            return LazyMgr.Create<TValue>();
        }

        public static Type GetPlugInType(Guid typeGuid) {
            return ComponentManager.Singleton.GetPlugInType(typeGuid, true);
        }

        internal static void ResetDependencies() {
            LazyMgr.ResetValues();
        }

        private static void ValidateLazyValue<TValue>() {
            if (typeof(IDependencyInjectable).IsAssignableFrom(typeof(TValue))) {
                throw new NotSupportedException("No supports class that implement IDependencyInjectable. Use the method Create.");
            }
        }

        private static TInjectable Initialize<TInjectable>()
            where TInjectable : IDependencyInjectable, new() {
            var instance = new TInjectable();
            DependencyInjector.InjectDependencies(instance);
            return instance;
        }
    }
}

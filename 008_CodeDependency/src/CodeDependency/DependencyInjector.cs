/*
 * Fills an object's dependencies through a replaceable injection routine. InjectDependencies runs
 * the routine installed by SetInjectDependencies, or else hands the object and its runtime type to
 * the component model singleton.
 */
using System;
using PELTELOR.ElreVia.Core.ComponentModel;
using PELTELOR.ElreVia.Core.Components;
using NetExtensions;

namespace CodeDependency {

    internal static class DependencyInjector {
        private static Action<IDependencyInjectable> injectDependencies;

        internal static void InjectDependencies(IDependencyInjectable injectable) {
            injectable.RequireArgNotNull(nameof(injectable));
            (injectDependencies ?? InjectDependenciesByElrevia)(injectable);
        }

        internal static void SetInjectDependencies(Action<IDependencyInjectable> inject) {
            inject.RequireArgNotNull(nameof(inject));
            // Only the first installed routine is kept. Later calls are ignored without error, and
            // nothing here clears it.
            if (injectDependencies == null) {
                injectDependencies = inject;
            }
        }

        private static void InjectDependenciesByElrevia(IDependencyInjectable injectable) {
            PELTELOR.ElreVia.Core.ComponentModel.ComponentModel.Singleton.InjectDependencies(injectable, injectable.GetType());
        }
    }
}

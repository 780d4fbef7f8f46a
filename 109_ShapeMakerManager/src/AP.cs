/*
 * Static access point for this assembly's dependencies: Deps hands out the shared repository and
 * new shape loaders, both read from a DependencyBag whose properties the component model fills in.
 * Neither object exists until first use, when the Lazy instances create them.
 */
using PELTELOR.ElreVia.Core.ComponentModel;
using NetExtensions;
using System;
using System.Collections.Generic;

namespace ShapeMakerManager
{
    internal static class AP
    {
        public static IDependencies Deps => LazyDeps.Value;

        private static readonly Lazy<Dependencies> LazyDeps = new Lazy<Dependencies>();
        private static readonly Lazy<DependencyBag> LazyBag = new Lazy<DependencyBag>();

        private class Dependencies : IDependencies
        {
            public IShapeMakerRepository ShapeMakerRepository => LazyBag.Value.ShapeMakerRepositoryProvider.Value;

            public IEnumerable<IShapeLoader> CreateShapeLoaders() => LazyBag.Value.ShapeLoadersProvider.Create();
        }

        private class DependencyBag : IDependencyInjectable
        {
            public DependencyBag() => ComponentModel.Singleton.InjectDependencies(this, GetType());

            /// <summary>
            /// Loaders are requested unshared, while the repository below is shared;
            /// CreateShapeLoaders calls Create on each use.
            /// </summary>
            [InjectMultipleInstances(Shared = false)]
            public IMultipleInstancesProvider<IShapeLoader> ShapeLoadersProvider { get; private set; }

            [InjectSingleInstance(Shared = true)]
            public ISharedSingleInstanceProvider<IShapeMakerRepository> ShapeMakerRepositoryProvider { get; private set; }

            public void InjectionComplete() { }
        }
    }
}

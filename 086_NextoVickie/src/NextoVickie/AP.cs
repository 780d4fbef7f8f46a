/*
 * Hands out this module's dependencies through the static Deps property, which creates one
 * Dependencies wrapper on first use. Each wrapper member reads from a DependencyBag. That bag is
 * itself created lazily on first member access, and its constructor asks the component-model
 * singleton to fill its attributed provider properties. The factory and the special-module service
 * come from shared single-instance providers. TryCreateVickieInitializers asks a multiple-instance
 * provider to create instances on each call.
 */
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;

using PELTELOR.ElreVia.Core.ComponentModel;
using PELTELOR.ElreVia.DeviceObject;

using NextoSet;

namespace NextoVickie {
	internal interface IDependencies {
		INextoSetFactory NextoSetFactory { get; }
		INextoSpecialModule NextoSpecialModule { get; }

		IEnumerable<IVickieSetDefinitionInitializer> TryCreateVickieInitializers();
	}

	internal static class AP {
		public static IDependencies Deps { get { return LazyDeps.Value; } }

		private class Dependencies : IDependencies {
			public INextoSetFactory NextoSetFactory { get { return LazyBag.Value.NextoSetFactoryProvider.Value; } }
			public INextoSpecialModule NextoSpecialModule { get { return LazyBag.Value.NextoSpecialModuleProvider.Value; } }

			[SuppressMessage("Style", "IDE1006:Staternamenkonventionen überprüfen",
				Justification = "<Ausstehend>")]
			[SuppressMessage("Microsoft.Style", "CA1822:MarkMembersAsStatic",
				Justification = "<Ausstehend>")]
			public IEnumerable<IVickieSetDefinitionInitializer> TryCreateVickieInitializers() {
				return LazyBag.Value.VickieInitializersProvider.Create();
			}
		}

		private class DependencyBag : IDependencyInjectable {
			public DependencyBag() {
				ComponentModel.Singleton.InjectDependencies(this, GetType());
			}

			[InjectSingleInstance(Optional = false, Shared = true)]
			public ISharedSingleInstanceProvider<INextoSetFactory> NextoSetFactoryProvider { get; private set; } = default!;

			[InjectSingleInstance(Optional = false, Shared = true)]
			public ISharedSingleInstanceProvider<INextoSpecialModule> NextoSpecialModuleProvider { get; private set; } = default!;

			/// <summary>
			/// Marked optional, unlike the two providers above, so the bag can be built when no
			/// initializer is registered.
			/// </summary>
			[InjectMultipleInstances(Optional = true, Shared = false)]
			public IMultipleInstancesProvider<IVickieSetDefinitionInitializer> VickieInitializersProvider { get; private set; } = default!;

			public void InjectionComplete() {
			}
		}

		/// <summary>
		/// The parameterless Lazy constructor uses the type's default constructor and thread-safe
		/// creation, so concurrent first accesses still produce a single instance.
		/// </summary>
		private readonly static System.Lazy<Dependencies> LazyDeps = new();
		private readonly static System.Lazy<DependencyBag> LazyBag = new();
	}
}

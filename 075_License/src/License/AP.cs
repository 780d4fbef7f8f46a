/*
 * Gives the module's code one static entry point, AP.Deps, to the host services it needs.
 * Dependencies is created lazily on the first read of Deps. Each of its properties reads through a
 * DependencyBag, which is itself created lazily on the first property read. The bag's constructor
 * asks the component model singleton to fill its attributed properties, so injection runs once, at
 * first use rather than at type load. Each property then returns the provider's Value, or the
 * proxy's FrameForm, on every read.
 */
using System;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.ComponentModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Options;
using PELTELOR.ElreVia.Core.Views;

namespace License {
	internal static class AP {

		public static IDependencies Deps => LazyDeps.Value;

		private static readonly Lazy<Dependencies> LazyDeps = new Lazy<Dependencies>();
		/// <summary>
		/// This is kept apart from LazyDeps so that reading Deps alone does not trigger injection;
		/// only a property read does.
		/// </summary>
		private static readonly Lazy<DependencyBag> LazyBag = new Lazy<DependencyBag>();

		private class Dependencies : IDependencies {

			public IEngine3 Engine => LazyBag.Value.EngineProvider.Value;
			public IWinFormWrapper FrameForm => LazyBag.Value.FrameFormProxy.FrameForm;
			public ILicenseInfo LicenseInfo => LazyBag.Value.LicenseInfoProvider.Value;
			public IObjectManager ObjectMgr => LazyBag.Value.ObjectMgrProvider.Value;
			public OccurrenceRegistry.IOccurrenceRegistryService OccurrenceRegistryService => LazyBag.Value.OccurrenceRegistryServiceProvider.Value;
			public IOptionStorage OptionStorage => LazyBag.Value.OptionStorageProvider.Value;

		}

		private class DependencyBag : IDependencyInjectable {

			/// <summary>
			/// The provider properties are set only by this call, since their setters are private
			/// and nothing else here assigns them.
			/// </summary>
			public DependencyBag() => ComponentModel.Singleton.InjectDependencies(this, GetType());

			[InjectSingleInstance(Shared = true, Optional = false)]
			public ISharedSingleInstanceProvider<IEngine3> EngineProvider { get; private set; }

			[InjectFrameForm]
			public IWinFormWrapperProxy FrameFormProxy { get; private set; }

			[InjectSingleInstance(Shared = true, Optional = false)]
			public ISharedSingleInstanceProvider<ILicenseInfo> LicenseInfoProvider { get; private set; }
			[InjectSingleInstance(Shared = true, Optional = false)]
			public ISharedSingleInstanceProvider<IObjectManager> ObjectMgrProvider { get; private set; }
			[InjectSingleInstance(Shared = true, Optional = false)]
			public ISharedSingleInstanceProvider<OccurrenceRegistry.IOccurrenceRegistryService> OccurrenceRegistryServiceProvider { get; private set; }
			[InjectSingleInstance(Shared = true, Optional = false)]
			public ISharedSingleInstanceProvider<IOptionStorage> OptionStorageProvider { get; private set; }

			/// <summary>
			/// Nothing is needed after injection; the bag only holds the providers.
			/// </summary>
			public void InjectionComplete() { }
		}
	}
}

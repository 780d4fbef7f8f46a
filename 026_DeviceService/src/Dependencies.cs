/*
 * Exposes the service's injected collaborators through the static AP.Deps accessor. Deps returns a
 * lazily created Dependencies object, and each of its members reads through to a second lazy
 * DependencyBag whose constructor asks the component model to fill its provider properties. The
 * bag is therefore created when a Deps member is first used, not when Deps itself is read. Single
 * services come from the Value of shared providers, while catalogue customs and relationship
 * checkers come from a Create call on non-shared providers each time they are requested.
 */
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.ComponentModel;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using CdsObjectsHelper.Devices;
using CodeBase.CommonInterfaces;
using System;
using System.Collections.Generic;
namespace DeviceService
{
	internal static class AP
	{
		private sealed class Dependencies : IDependencies
		{
			/// <summary>
			/// Each property re-reads the provider's Value on every access, and nothing is cached
			/// in this class.
			/// </summary>
			public IDeviceConstraintsFactory DeviceConstraintsFactory => LazyBag.Value.DeviceConstraintsFactoryProvider.Value;

			public IEnumerable<IDeviceConstraintsProvider> DeviceConstraintsProviders => LazyBag.Value.DeviceConstraintsProvidersProvider.Value;

			public IDeviceConstraintsService DeviceConstraintsService => LazyBag.Value.DeviceConstraintsServiceProvider.Value;

			public IDisplayNameParser DisplayNameParser => LazyBag.Value.DisplayNameParserProvider.Value;

			public IEngine Engine => LazyBag.Value.EngineProvider.Value;

			public IEventManager EventMgr => LazyBag.Value.EventMgrProvider.Value;

			public ILibraryConstraintsFactory LibraryConstraintsFactory => LazyBag.Value.LibraryConstraintsFactoryProvider.Value;

			public IMatchConnectorFactory MatchConnectorFactory => LazyBag.Value.MatchConnectorFactoryProvider.Value;

			public IMatchDeviceFactory MatchDeviceFactory => LazyBag.Value.MatchDeviceFactoryProvider.Value;

			public IObjectConstraintsFactory ObjectConstraintsFactory => LazyBag.Value.ObjectConstraintsFactoryProvider.Value;

			public IObjectManager ObjectMgr => LazyBag.Value.ObjectMgrProvider.Value;

			/// <summary>
			/// Calls Create on every invocation rather than caching, so repeated calls can yield
			/// separate instance sets. The provider is declared optional.
			/// </summary>
			public IEnumerable<IDeviceCatalogueCustom> TryCreateDeviceCatalogueCustoms()
			{
				return LazyBag.Value.DeviceCatalogueCustomsProvider.Create();
			}

			/// <summary>
			/// Like the catalogue customs, this set is built anew by Create on each call from an
			/// optional, non-shared provider.
			/// </summary>
			public IEnumerable<IDeviceRelationshipChecker> TryCreateDeviceRelationshipCheckers()
			{
				return LazyBag.Value.DeviceRelationshipCheckersProvider.Create();
			}
		}

		private class DependencyBag : IDependencyInjectable
		{
			public DependencyBag()
			{
				// Injection runs inside the constructor, so whatever it sets on the attributed
				// properties is in place before LazyBag.Value returns the bag.
				ComponentModel.Singleton.InjectDependencies(this, GetType());
			}

			[InjectMultipleInstances(Shared = false, Optional = true)]
			public IMultipleInstancesProvider<IDeviceCatalogueCustom> DeviceCatalogueCustomsProvider { get; private set; }

			[InjectSingleInstance(Shared = true, Optional = false)]
			public ISharedSingleInstanceProvider<IDeviceConstraintsFactory> DeviceConstraintsFactoryProvider { get; private set; }

			[InjectMultipleInstances(Shared = true, Optional = true)]
			public ISharedMultipleInstancesProvider<IDeviceConstraintsProvider> DeviceConstraintsProvidersProvider { get; private set; }

			[InjectSingleInstance(Shared = true, Optional = false)]
			public ISharedSingleInstanceProvider<IDeviceConstraintsService> DeviceConstraintsServiceProvider { get; private set; }

			[InjectMultipleInstances(Shared = false, Optional = true)]
			public IMultipleInstancesProvider<IDeviceRelationshipChecker> DeviceRelationshipCheckersProvider { get; private set; }

			[InjectSingleInstance(Shared = true, Optional = false)]
			public ISharedSingleInstanceProvider<IDisplayNameParser> DisplayNameParserProvider { get; private set; }

			[InjectSingleInstance(Shared = true, Optional = false)]
			public ISharedSingleInstanceProvider<IEngine> EngineProvider { get; private set; }

			[InjectSingleInstance(Shared = true, Optional = false)]
			public ISharedSingleInstanceProvider<IEventManager> EventMgrProvider { get; private set; }

			[InjectSingleInstance(Shared = true, Optional = false)]
			public ISharedSingleInstanceProvider<ILibraryConstraintsFactory> LibraryConstraintsFactoryProvider { get; private set; }

			[InjectSingleInstance(Shared = true, Optional = false)]
			public ISharedSingleInstanceProvider<IMatchConnectorFactory> MatchConnectorFactoryProvider { get; private set; }

			[InjectSingleInstance(Shared = true, Optional = false)]
			public ISharedSingleInstanceProvider<IMatchDeviceFactory> MatchDeviceFactoryProvider { get; private set; }

			[InjectSingleInstance(Shared = true, Optional = false)]
			public ISharedSingleInstanceProvider<IObjectConstraintsFactory> ObjectConstraintsFactoryProvider { get; private set; }

			[InjectSingleInstance(Shared = true, Optional = false)]
			public ISharedSingleInstanceProvider<IObjectManager> ObjectMgrProvider { get; private set; }

			public void InjectionComplete()
			{
			}
		}

		/// <summary>
		/// Both Lazy instances use the default constructor. It builds the value with the type's
		/// parameterless constructor and, by default, initializes it once in a thread-safe way.
		/// </summary>
		private static readonly Lazy<Dependencies> LazyDeps = new Lazy<Dependencies>();

		private static readonly Lazy<DependencyBag> LazyBag = new Lazy<DependencyBag>();

		/// <summary>
		/// Code elsewhere in the service, such as constraint constructors and factory defaults,
		/// reaches every dependency through this property.
		/// </summary>
		public static IDependencies Deps => LazyDeps.Value;
	}
}

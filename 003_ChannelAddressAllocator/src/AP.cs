/*
 * Gives the allocator static, lazily built access to its shared services. Deps creates one
 * Dependencies object on first use, and each of its properties reads from the single
 * DependencyBag. The bag's constructor asks ComponentModel.Singleton to inject a shared provider
 * into every attributed property, and each Dependencies property then returns that provider's
 * Value. NextoSystem goes through Deps to fetch the Nexto set for INextoTag each time it is read.
 */
using PELTELOR.ElreVia.Core.ComponentModel;
using PELTELOR.ElreVia.Core.TargetSettings;
using PELTELOR.ElreVia.DeviceObject;
using CdsObjectsHelper.Editors;
using CdsObjectsHelper.Objects;
using CodeBase.CommonInterfaces;
using System;
using System.Collections.Generic;
using NextoSet;
using Nexto.CodeObjectExtended;

namespace ChannelAddressAllocator
{
	/// <summary>
	/// Shortcut class to IoC stuff.
	/// </summary>
	internal static class AP
	{
		#region Fields

		/// <summary>
		/// Lazy&lt;T&gt; built with its default constructor is thread-safe, so concurrent first
		/// reads of Deps still create only one Dependencies instance.
		/// </summary>
		private static readonly Lazy<Dependencies> LazyDeps = new Lazy<Dependencies>();
		/// <summary>
		/// The bag is built on the first read of any Dependencies property, not when Deps itself is
		/// first read, so injection is put off until a service is actually requested.
		/// </summary>
		private static readonly Lazy<DependencyBag> LazyBag = new Lazy<DependencyBag>();

		#endregion Fields

		#region Properties

		/// <summary>
		/// Only the IDependencies interface is exposed; the concrete Dependencies type stays
		/// private to this class.
		/// </summary>
		public static IDependencies Deps => LazyDeps.Value;

		/// <summary>
		/// Not cached: every read calls GetNextoSet&lt;INextoTag&gt;() on the repository again, so
		/// each access performs the lookup afresh.
		/// </summary>
		public static INextoSet NextoSystem => Deps.NextoSetRepo.GetNextoSet<INextoTag>();

		#endregion Properties

		#region Classes

		/// <summary>
		/// Singleton-scoped. Never re-created during runtime.
		/// </summary>
		private class Dependencies : IDependencies
		{
			#region Properties

			/// <summary>
			/// Each property resolves through its provider's Value on every access instead of
			/// storing the service, so this class holds no state of its own and only forwards to
			/// the bag.
			/// </summary>
			public IAffectedDeviceHelper AffectedDeviceHelper => LazyBag.Value.AffectedDeviceHelperProvider.Value;
			public IChannelMappingsHelper ChannelMappingsHelper => LazyBag.Value.ChannelMappingsHelperProvider.Value;
			public IDeviceManager DeviceMgr => LazyBag.Value.DeviceMgrProvider.Value;
			public IEditorHelper EditorHelper => LazyBag.Value.EditorHelperProvider.Value;
			public IEventManager EventMgr => LazyBag.Value.EventMgrProvider.Value;
			public IFinderFactory FinderFactory => LazyBag.Value.FinderFactoryProvider.Value;
			public IFreeRangesHelper FreeRangesHelper => LazyBag.Value.FreeRangesHelperProvider.Value;
			/// <summary>
			/// This is the only provider marked Optional = true and the only multiple-instance one,
			/// so it yields a sequence of blockers rather than a single service.
			/// </summary>
			public IEnumerable<IManualMappingBlocker> ManualMappingBlockers => LazyBag.Value.ManualMappingBlockersProvider.Value;
			public IMappingRegistriesHelper MappingRegistriesHelper => LazyBag.Value.MappingRegistriesHelperProvider.Value;
			public INextoSetRepository NextoSetRepo => LazyBag.Value.NextoSetRepoProvider.Value;
			public IProjectInformationProvider ProjectInformationProvider => LazyBag.Value.ProjectInformationProviderProvider.Value;
			public IRangeFilterHelper RangeFilterHelper => LazyBag.Value.RangeFilterHelperProvider.Value;
			public IRedundantAreaAddressProvider RedundantAreaAddressProvider => LazyBag.Value.RedundantAreaAddressProviderProvider.Value;
			public IRedundantDeviceConstraints RedundantDeviceConstraints => LazyBag.Value.RedundantDeviceConstraintsProvider.Value;
			public IStubber Stubber => LazyBag.Value.StubberProvider.Value;
			public ITargetSettingsHelper TargetSettingsHelper => LazyBag.Value.TargetSettingsHelperProvider.Value;
			public ITargetSettingsManager TargetSettingsMgr => LazyBag.Value.TargetSettingsMgrProvider.Value;
			public ITargetSettingsProvider TargetSettingsProvider => LazyBag.Value.TargetSettingsProviderProvider.Value;

			#endregion Properties
		}

		/// <remarks>
		/// Do not use for anything else! Do not use to get the own project's instances!
		/// </remarks>
		private class DependencyBag : IDependencyInjectable
		{
			#region Constructors

			/// <summary>
			/// Injection runs inside the constructor, so the provider properties are set before
			/// Lazy hands the bag out; GetType() passes the runtime type whose attributed
			/// properties are to be filled.
			/// </summary>
			public DependencyBag() => ComponentModel.Singleton.InjectDependencies(this, GetType());

			#endregion Constructors

			#region Properties

			/// <summary>
			/// Shared = true asks for the shared instance provider, and Optional = false marks the
			/// service as required, as for every single-instance provider below.
			/// </summary>
			[InjectSingleInstance(Shared = true, Optional = false)]
			public ISharedSingleInstanceProvider<IAffectedDeviceHelper> AffectedDeviceHelperProvider { get; private set; }

			[InjectSingleInstance(Shared = true, Optional = false)]
			public ISharedSingleInstanceProvider<IChannelMappingsHelper> ChannelMappingsHelperProvider { get; private set; }

			[InjectSingleInstance(Shared = true, Optional = false)]
			public ISharedSingleInstanceProvider<IDeviceManager> DeviceMgrProvider { get; private set; }

			[InjectSingleInstance(Shared = true, Optional = false)]
			public ISharedSingleInstanceProvider<IEditorHelper> EditorHelperProvider { get; private set; }

			[InjectSingleInstance(Shared = true, Optional = false)]
			public ISharedSingleInstanceProvider<IEventManager> EventMgrProvider { get; private set; }

			[InjectSingleInstance(Shared = true, Optional = false)]
			public ISharedSingleInstanceProvider<IFinderFactory> FinderFactoryProvider { get; private set; }

			[InjectSingleInstance(Shared = true, Optional = false)]
			public ISharedSingleInstanceProvider<IFreeRangesHelper> FreeRangesHelperProvider { get; private set; }

			[InjectMultipleInstances(Shared = true, Optional = true)]
			public ISharedMultipleInstancesProvider<IManualMappingBlocker> ManualMappingBlockersProvider { get; private set; }

			[InjectSingleInstance(Shared = true, Optional = false)]
			public ISharedSingleInstanceProvider<IMappingRegistriesHelper> MappingRegistriesHelperProvider { get; private set; }

			[InjectSingleInstance(Shared = true, Optional = false)]
			public ISharedSingleInstanceProvider<INextoSetRepository> NextoSetRepoProvider { get; private set; }

			[InjectSingleInstance(Shared = true, Optional = false)]
			public ISharedSingleInstanceProvider<IProjectInformationProvider> ProjectInformationProviderProvider { get; private set; }

			[InjectSingleInstance(Shared = true, Optional = false)]
			public ISharedSingleInstanceProvider<IRangeFilterHelper> RangeFilterHelperProvider { get; private set; }

			[InjectSingleInstance(Shared = true, Optional = false)]
			public ISharedSingleInstanceProvider<IRedundantAreaAddressProvider> RedundantAreaAddressProviderProvider { get; private set; }

			[InjectSingleInstance(Shared = true, Optional = false)]
			public ISharedSingleInstanceProvider<IRedundantDeviceConstraints> RedundantDeviceConstraintsProvider { get; private set; }

			[InjectSingleInstance(Shared = true, Optional = false)]
			public ISharedSingleInstanceProvider<IStubber> StubberProvider { get; private set; }

			[InjectSingleInstance(Shared = true, Optional = false)]
			public ISharedSingleInstanceProvider<ITargetSettingsHelper> TargetSettingsHelperProvider { get; private set; }

			[InjectSingleInstance(Shared = true, Optional = false)]
			public ISharedSingleInstanceProvider<ITargetSettingsManager> TargetSettingsMgrProvider { get; private set; }

			[InjectSingleInstance(Shared = true, Optional = false)]
			public ISharedSingleInstanceProvider<ITargetSettingsProvider> TargetSettingsProviderProvider { get; private set; }

			#endregion Properties

			#region Methods

			/// <summary>
			/// Left empty; nothing is read from the providers here, because each service is fetched
			/// later through its provider's Value.
			/// </summary>
			public void InjectionComplete()
			{
			}

			#endregion Methods
		}

		#endregion Classes
	}
}

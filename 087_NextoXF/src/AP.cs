/*
 * Lazily builds the host-injected services this assembly needs and exposes them through
 * IDependencies. The first read of Deps creates Dependencies, and the first member read on it
 * creates DependencyBag, whose constructor asks the component model to fill its provider
 * properties. Injection therefore runs once, on first use and not at load time. NextoXF asks the
 * repository for this family's set on every read instead of keeping it.
 */
namespace NextoXF
{
	using System;
	using PELTELOR.ElreVia.Core.ComponentModel;
	using PELTELOR.ElreVia.DeviceEditor;
	using DeviceBinding.Mappings;
	using NextoSet;

	internal static class AP
	{
		public static IDependencies Deps => LazyDeps.Value;

		public static INextoSet NextoXF => Deps.NextoSetRepo.GetNextoSet<INextoXFTag>();

		private static readonly Lazy<Dependencies> LazyDeps = new Lazy<Dependencies>();
		private static readonly Lazy<DependencyBag> LazyBag = new Lazy<DependencyBag>();

		private class Dependencies : IDependencies
		{
			/// <summary>
			/// Every property goes through LazyBag, so no injection runs until some dependency is
			/// actually requested.
			/// </summary>
			public IMappingVariableFactory MappingVariableFactory => LazyBag.Value.MappingVariableFactoryProvider.Value;

			public INextoSetFactory NextoSetFactory => LazyBag.Value.NextoSetFactoryProvider.Value;

			public INextoSetRepository NextoSetRepo => LazyBag.Value.NextoSetRepoProvider.Value;

			/// <summary>
			/// Uses Create rather than Value, and its provider is injected with Shared = false,
			/// unlike the three shared providers.
			/// </summary>
			public IDeviceEditor CreateCpuParametersPage() => LazyBag.Value.CpuParametersPageProvider.Create();
		}

		private class DependencyBag : IDependencyInjectable
		{
			public DependencyBag() => ComponentModel.Singleton.InjectDependencies(this, GetType());

			[InjectSpecificInstance("{58E3EB57-5785-4845-A8D7-4229A1EBEB8C}", Shared = false, Optional = false)]
			public ISingleInstanceProvider<IDeviceEditor> CpuParametersPageProvider { get; private set; }

			[InjectSingleInstance(Shared = true, Optional = false)]
			public ISharedSingleInstanceProvider<IMappingVariableFactory> MappingVariableFactoryProvider { get; private set; }

			[InjectSingleInstance(Shared = true, Optional = false)]
			public ISharedSingleInstanceProvider<INextoSetFactory> NextoSetFactoryProvider { get; private set; }

			[InjectSingleInstance(Shared = true, Optional = false)]
			public ISharedSingleInstanceProvider<INextoSetRepository> NextoSetRepoProvider { get; private set; }

			public void InjectionComplete() { }
		}
	}

	internal interface IDependencies
	{
		IMappingVariableFactory MappingVariableFactory { get; }

		INextoSetFactory NextoSetFactory { get; }

		INextoSetRepository NextoSetRepo { get; }

		IDeviceEditor CreateCpuParametersPage();
	}
}

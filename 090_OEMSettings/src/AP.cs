/*
 * Supplies the settings loaders registered with the component model. Reading Deps only builds a
 * thin wrapper. The DependencyBag, whose constructor runs the injection, is created on the first
 * loader request and reused after that.
 */
namespace OEMSettings
{
	using PELTELOR.ElreVia.Core.ComponentModel;
	using System;

	internal static class AP
	{
		public static IDependencies Deps
		{
			get
			{
				return LazyDeps.Value;
			}
		}

		private static readonly Lazy<Dependencies> LazyDeps = new();

		private static readonly Lazy<DependencyBag> LazyBag = new();

		private class Dependencies : IDependencies
		{
			public System.Collections.Generic.IEnumerable<IOEMSettingsLoader> TryCreateOEMSettingsLoaders()
			{
				// Each call goes to the provider again; only the bag and its injected provider are
				// created once.
				return LazyBag.Value.OEMSettingsLoadersProvider.Create();
			}
		}

		private class DependencyBag : IDependencyInjectable
		{
			public DependencyBag()
			{
				ComponentModel.Singleton.InjectDependencies(this, this.GetType());
			}

			[InjectMultipleInstances(Shared = false, Optional = true)]
			public IMultipleInstancesProvider<IOEMSettingsLoader> OEMSettingsLoadersProvider { get; private set; } = null!;

			public void InjectionComplete()
			{
			}
		}
	}
}

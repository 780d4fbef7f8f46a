/*
 * Gives the rest of the wizard static access to services supplied by the host's component model,
 * and creates them only on first use. Reading Deps creates a Dependencies object. Each of its
 * properties reads LazyBag, whose first use builds a DependencyBag that asks the component model
 * to fill its provider properties. The property then returns that provider's Value. PrimaryProject
 * and NextoSystem are shortcuts that go through Deps on every access.
 */
using System;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.ComponentModel;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using NextoSet;

namespace MqttWizard
{
	internal static class AP
	{
		public static IDependencies Deps => LazyDeps.Value;

		public static IProject PrimaryProject => Deps.Engine.Projects.PrimaryProject;

		public static INextoSet NextoSystem => Deps.NextoSetRepo.GetNextoSet<INextoTag>();

		/// <summary>
		/// Lazy&lt;T&gt; with the parameterless constructor is thread-safe by default, so
		/// concurrent first reads still build only one instance.
		/// </summary>
		private static readonly Lazy<Dependencies> LazyDeps = new Lazy<Dependencies>();

		private static readonly Lazy<DependencyBag> LazyBag = new Lazy<DependencyBag>();

		private class Dependencies : IDependencies
		{
			public IEngine3 Engine => LazyBag.Value.EngineProvider.Value;

			public ILanguageModelManager21 LanguageModelMgr => LazyBag.Value.LanguageModelMgrProvider.Value;

			public System.Collections.Generic.IEnumerable<IMqttWizardConstraints> MqttWizardConstraints => LazyBag.Value.MqttWizardConstraintsProvider.Value;

			public INextoSetRepository NextoSetRepo => LazyBag.Value.NextoSetRepoProvider.Value;

			public IObjectManager ObjectMgr => LazyBag.Value.ObjectMgrProvider.Value;
		}

		private class DependencyBag : IDependencyInjectable
		{
			public DependencyBag()
			{
				// Injection runs inside the constructor, so every provider is set before
				// LazyBag.Value is returned to any Dependencies property.
				ComponentModel.Singleton.InjectDependencies(this, GetType());
			}

			[InjectSingleInstance(Shared = true, Optional = false)]
			public ISharedSingleInstanceProvider<IEngine3> EngineProvider { get; private set; }

			[InjectSingleInstance(Shared = true, Optional = false)]
			public ISharedSingleInstanceProvider<ILanguageModelManager21> LanguageModelMgrProvider { get; private set; }
			
			[InjectMultipleInstances(Shared = true, Optional = true)]
			public ISharedMultipleInstancesProvider<IMqttWizardConstraints> MqttWizardConstraintsProvider { get; private set; }

			[InjectSingleInstance(Shared = true, Optional = false)]
			public ISharedSingleInstanceProvider<INextoSetRepository> NextoSetRepoProvider { get; private set; }

			[InjectSingleInstance(Shared = true, Optional = false)]
			public ISharedSingleInstanceProvider<IObjectManager> ObjectMgrProvider { get; private set; }

			public void InjectionComplete()
			{
			}
		}
	}
}

/*
 * Resolves shared platform services once through the component model's dependency injection and
 * exposes them as static accessors, together with the primary project and a tag-typed NextoSet.
 * Reading Deps builds a Dependencies object. Each of its properties reads the lazily built
 * DependencyBag, so injection runs on the first service read and not when the type loads.
 */
using System;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.ComponentModel;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using NextoSet;

namespace DataloggerWizard
{
	internal static class AP
	{
		/// <summary>
		/// Lazy&lt;T&gt; built with its default constructor uses its thread-safe mode, so
		/// concurrent first reads still create a single instance.
		/// </summary>
		private static readonly Lazy<Dependencies> LazyDeps = new Lazy<Dependencies>();

		private static readonly Lazy<DependencyBag> LazyBag = new Lazy<DependencyBag>();

		public static IDependencies Deps
		{
			get
			{
				return LazyDeps.Value;
			}
		}

		public static IProject PrimaryProject
		{
			get
			{
				// This is looked up on every read and never cached, so it follows whichever
				// project is primary at that moment.
				return ((IEngine)Deps.Engine).Projects.PrimaryProject;
			}
		}

		public static INextoSet NextoSystem
		{
			get
			{
				return Deps.NextoSetRepo.GetNextoSet<INextoTag>();
			}
		}

		private class Dependencies : IDependencies
		{
			public IEngine3 Engine
			{
				get
				{
					return LazyBag.Value.EngineProvider.Value;
				}
			}

			public ILanguageModelManager21 LanguageModelMgr
			{
				get
				{
					return LazyBag.Value.LanguageModelMgrProvider.Value;
				}
			}

			public INextoSetRepository NextoSetRepo
			{
				get
				{
					return LazyBag.Value.NextoSetRepoProvider.Value;
				}
			}

			public IObjectManager ObjectMgr
			{
				get
				{
					return LazyBag.Value.ObjectMgrProvider.Value;
				}
			}
		}

		private class DependencyBag : IDependencyInjectable
		{
			public DependencyBag()
			{
				// Injection fills the attributed provider properties during construction, so the
				// bag is complete as soon as LazyBag.Value returns it.
				PELTELOR.ElreVia.Core.ComponentModel.ComponentModel.Singleton.InjectDependencies(this, GetType());
			}

			[InjectSingleInstance(Shared = true, Optional = false)]
			public ISharedSingleInstanceProvider<IEngine3> EngineProvider { get; private set; }

			[InjectSingleInstance(Shared = true, Optional = false)]
			public ISharedSingleInstanceProvider<ILanguageModelManager21> LanguageModelMgrProvider { get; private set; }

			[InjectSingleInstance(Shared = true, Optional = false)]
			public ISharedSingleInstanceProvider<INextoSetRepository> NextoSetRepoProvider { get; private set; }

			[InjectSingleInstance(Shared = true, Optional = false)]
			public ISharedSingleInstanceProvider<IObjectManager> ObjectMgrProvider { get; private set; }

			/// <summary>
			/// Nothing to do here, because each provider is dereferenced on every read.
			/// </summary>
			public void InjectionComplete()
			{
			}
		}
	}
}

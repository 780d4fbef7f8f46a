/*
 * APEnvironment gives static access to three shared services: the target settings provider, the
 * language model manager and the compiler version manager. Each getter goes through one lazily
 * built DependencyBag and returns the Value of the matching provider property on it. The bag's
 * constructor passes itself and its runtime type to the component model singleton's
 * InjectDependencies. No bag is built until one of the getters is first called.
 */
using System;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.Core.ComponentModel;
using PELTELOR.ElreVia.Core.TargetSettings;

namespace PELTELOR.ElreVia.CodePPC
{
	internal static class APEnvironment
	{
		/// <summary>
		/// Lazy in its default mode builds the bag once, thread-safely, on first access, and every
		/// later call reuses that same bag.
		/// </summary>
		private static Lazy<DependencyBag> s_bag = new Lazy<DependencyBag>(
			() =>
			{
				return new DependencyBag();
			});

		public static ITargetSettingsProvider TargetSettingsProvider
		{
			get { return s_bag.Value.TargetSettingsProviderProvider.Value; }
		}

		public static ILanguageModelManager LanguageModelMgr
		{
			get { return s_bag.Value.LanguageModelMgrProvider.Value; }
		}

		public static ICompilerVersionManager6 CompilerVersionMgr
		{
			get { return s_bag.Value.CompilerVersionMgrProvider.Value; }
		}
	}

	/// <summary>
	/// Allows deferred creation of referenced objects.
	/// </summary>
	internal class DependencyBag : IDependencyInjectable
	{
		public DependencyBag()
		{
			// The three provider properties have private setters and carry the shared
			// single-instance injection attribute, so this call is the only shown place that can
			// fill them.
			PELTELOR.ElreVia.Core.ComponentModel.ComponentModel.Singleton.InjectDependencies(this, GetType());
		}

		public void InjectionComplete()
		{
		}

		/* Make sure to inject references here only !!
		 * All other effects will alter this plugin's behavior ! Hence problems arise
		 * in surprising places.
		 */
		[InjectSingleInstanceAttribute(Shared = true)]
		public ISharedSingleInstanceProvider<ITargetSettingsProvider> TargetSettingsProviderProvider
		{
			get;
			private set;
		}
		
		[InjectSingleInstanceAttribute(Shared = true)]
		public ISharedSingleInstanceProvider<ILanguageModelManager> LanguageModelMgrProvider
		{
			get;
			private set;
		}

		[InjectSingleInstanceAttribute(Shared = true)]
		public ISharedSingleInstanceProvider<ICompilerVersionManager6> CompilerVersionMgrProvider
		{
			get;
			private set;
		}
	}
}

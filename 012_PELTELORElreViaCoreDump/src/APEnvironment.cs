/*
 * Gives static access to the online manager, the language model manager and the engine. The first
 * property read builds one DependencyBag, whose constructor has the component model fill its three
 * shared providers; each property then returns its provider's value.
 */
using System;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.ComponentModel;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Online;

namespace PELTELOR.ElreVia.CoreDump
{
	/// <summary>
	/// Gives access to the services injected into this plug-in; the bag is built on first use.
	/// </summary>
	static class APEnvironment
	{
		/// <summary>
		/// The default Lazy mode is thread-safe, so the bag is built and injected only once, even
		/// when several threads read a property first.
		/// </summary>
		static readonly Lazy<DependencyBag> s_bag = new Lazy<DependencyBag>(() => new DependencyBag());

		public static IOnlineManager OnlineMgr => s_bag.Value.OnlineMgrProvider.Value;

		public static ILanguageModelManager30 LanguageModelMgr => s_bag.Value.LanguageModelMgrProvider.Value;

		public static IEngine2 Engine => s_bag.Value.EngineProvider.Value;
	}

	class DependencyBag : IDependencyInjectable
	{
		[InjectSingleInstance(Shared = true)]
		public ISharedSingleInstanceProvider<IOnlineManager> OnlineMgrProvider { get; private set; }

		[InjectSingleInstance(Shared = true)]
		public ISharedSingleInstanceProvider<ILanguageModelManager30> LanguageModelMgrProvider { get; private set; }

		[InjectSingleInstance(Shared = true)]
		public ISharedSingleInstanceProvider<IEngine2> EngineProvider { get; private set; }

		public DependencyBag() => ComponentModel.Singleton.InjectDependencies(this, GetType());

		public void InjectionComplete() {}
	}
}

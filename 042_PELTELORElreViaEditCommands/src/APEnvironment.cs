/*
 * Gives the edit commands the engine: the first read of Engine builds one DependencyBag, whose
 * constructor has the component model inject a shared engine provider.
 */
using System;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.ComponentModel;

namespace PELTELOR.ElreVia.EditCommands
{
	static class APEnvironment
	{
		public static IEngine Engine => s_bag.Value.EngineProvider.Value;
		
		static readonly Lazy<DependencyBag> s_bag = new Lazy<DependencyBag>(() => new DependencyBag { });
	}

	class DependencyBag : IDependencyInjectable
	{
		[InjectSingleInstance(Shared = true)]
		public ISharedSingleInstanceProvider<IEngine> EngineProvider { get; private set; }

		/// <summary>
		/// Injection runs inside the constructor, so EngineProvider is set before the Lazy hands
		/// the bag out.
		/// </summary>
		public DependencyBag() => ComponentModel.Singleton.InjectDependencies(this, GetType());
		
		public void InjectionComplete() {}
	}
}

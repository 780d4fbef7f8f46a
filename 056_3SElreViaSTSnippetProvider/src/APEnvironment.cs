/*
 * Lazily builds one dependency bag on first use, whose constructor has the component model inject
 * a line scanner provider and a shared compiler version manager provider; the static members then
 * hand out a new line scanner per call and the shared version manager.
 */
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.ComponentModel;


namespace PELTELOR.ElreVia.STSnippetProvider
{
	static class APEnvironment
	{
		public static ILineScanner CreateLineScanner() 
		{ 
			return s_bag.Value.LineScannerProvider.Create(); }
		public static ICompilerVersionManager6 CompilerVersionMgr { get { return s_bag.Value.CompilerVersionMgrProvider.Value; } }
		/// <summary>
		/// With no mode argument, System.Lazy is thread-safe, so the bag and its injection are
		/// created only once.
		/// </summary>
		static System.Lazy<DependencyBag> s_bag = new System.Lazy<DependencyBag>(() => { return new DependencyBag(); });
	}
	class DependencyBag : PELTELOR.ElreVia.Core.ComponentModel.IDependencyInjectable
	{
		public DependencyBag() { ComponentModel.Singleton.InjectDependencies(this, GetType()); }
		public void InjectionComplete() { }
		[InjectSingleInstance()]
		public ISingleInstanceProvider<ILineScanner> LineScannerProvider { get; private set; }		
		[InjectSingleInstance(Shared = true)]
		public ISharedSingleInstanceProvider<ICompilerVersionManager6> CompilerVersionMgrProvider { get; private set; }		
	}
}

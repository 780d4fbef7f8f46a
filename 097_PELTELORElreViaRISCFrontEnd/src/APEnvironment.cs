using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.ComponentModel;
using PELTELOR.ElreVia.Core.TargetSettings;
using PELTELOR.ElreVia.Core.LanguageModel;
using System;

namespace PELTELOR.ElreVia.RISCFrontEnd
{
	/// <summary>
	/// Environment for APComponent specific tasks
	/// </summary>
	internal static class APEnvironment
	{
		#region Dependency Injection

		/// <summary>
		/// Lazy defers building the bag, and so running injection, until a property is first read.
		/// Its default mode is thread-safe, so only one bag is ever created.
		/// </summary>
		static Lazy<DependencyBag> s_bag = new Lazy<DependencyBag>(() => { return new DependencyBag(); });

		/// <summary>Delivers instances of different classes implementing <see cref="ITargetSettingsProvider" />.<br />
		/// The property gets lazy initialized during the property's getter executed the first time.
		/// </summary>		
		public static ITargetSettingsProvider TargetSettingsProvider
		{
			get { return s_bag.Value.TargetSettingsProviderProvider.Value; }
		}

		/// <summary>Delivers instances of different classes implementing <see cref="ICompilerVersionManager6" />.<br />
		/// The property gets lazy initialized during the property's getter executed the first time.
		/// </summary>
		public static ICompilerVersionManager6 CompilerVersionMgr
		{
			get { return s_bag.Value.CompilerVersionMgrProvider.Value; }
		}		
		
		
		/// <summary>
		/// Creates by the backend specific GUID typed backend instance.
		/// </summary>
		/// <param name="typeGuid">Backend specific GUID of the backend class.</param>
		/// <returns>New instance of <see cref="IRiscBackEnd"/> object.</returns>
		public static IRiscBackEnd CreateRiscBackEnd(Guid typeGuid)
		{
			// The type GUID selects which backend class the any-instance provider creates.
			return s_bag.Value.AnyRiscBackEndProvider.Create(typeGuid);
		}

		#endregion
	}

	internal class DependencyBag :
		IDependencyInjectable
	{
		public DependencyBag()
		{
			// Fills the private-set provider properties below. It runs here so the bag is complete
			// before Lazy hands it out.
			PELTELOR.ElreVia.Core.ComponentModel.ComponentModel.Singleton.InjectDependencies(this, this.GetType());
		}

		#region IDependencyInjectable Members

		/// <summary>
		/// Nothing to do after injection; the providers are read on demand.
		/// </summary>
		public void InjectionComplete() { }


		/// <summary>See Dependency Injection attribute</summary>
		[InjectSingleInstance(Shared = true)]
		public ISharedSingleInstanceProvider<ITargetSettingsProvider> TargetSettingsProviderProvider
		{
			get;
			private set;
		}

		/// <summary>See Dependency Injection attribute</summary>
		[InjectSingleInstance(Shared = true)]
		public ISharedSingleInstanceProvider<ICompilerVersionManager6> CompilerVersionMgrProvider
		{
			get;
			private set;
		}
		
		/// <summary>See Dependency Injection attribute</summary>
		[InjectAnyInstance]
		public IAnyInstanceProvider<IRiscBackEnd> AnyRiscBackEndProvider
		{
			get;
			private set;
		}

		#endregion
	}
}

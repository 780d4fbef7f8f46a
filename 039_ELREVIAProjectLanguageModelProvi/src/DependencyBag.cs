/*
 * Holds one shared provider for each host service APEnvironment exposes. The constructor hands the
 * new instance and its runtime type to the component model's singleton injector, which fills the
 * attributed properties. The setters are private, so nothing outside the class replaces a provider
 * once the constructor has returned. APEnvironment creates a single bag through Lazy<T> and reads
 * each provider's Value on demand.
 */
using PELTELOR.ElreVia.Core.ComponentModel;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.Options;


namespace ELREVIA.ProjectLanguageModelProvider
{
	internal class DependencyBag : IDependencyInjectable
	{
		#region constructors

		public DependencyBag()
		{
			// Passing GetType() rather than a fixed type means a subclass's attributed properties
			// would be considered too. Whatever this call assigns is in place before the
			// constructor returns, so APEnvironment never sees a partly filled bag.
			ComponentModel.Singleton.InjectDependencies(this, GetType());
		}

		#endregion

		#region methods

		/// <summary>
		/// Left empty: the bag needs no further setup once its properties are set.
		/// </summary>
		public void InjectionComplete()
		{ }
		#endregion

		#region properties

		
        /// <summary>
        /// Every property below carries Shared = true, and each is read by exactly one
        /// APEnvironment getter with a matching name minus the Provider suffix.
        /// </summary>
        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<PELTELOR.ElreVia.Core.IEngine10> EngineProvider { get; private set; }
		
		[InjectSingleInstance(Shared = true)]
		public ISharedSingleInstanceProvider<PELTELOR.ElreVia.Core.IMessageServiceWithKeys > MessageServiceProvider { get; private set; }
		
		[InjectSingleInstance(Shared = true)]
		public ISharedSingleInstanceProvider<PELTELOR.ElreVia.Core.LanguageModel.ILMServiceProvider2 > LMServiceProviderProvider { get; private set; }
		
		[InjectSingleInstance(Shared = true)]
		public ISharedSingleInstanceProvider<PELTELOR.ElreVia.Core.LanguageModel.ICompilerVersionManager7 > CompilerVersionMgrProvider { get; private set; }
		
		[InjectSingleInstance(Shared = true)]
		public ISharedSingleInstanceProvider<PELTELOR.ElreVia.Core.Objects.IObjectManager8 > ObjectMgrProvider { get; private set; }
		
		[InjectSingleInstance(Shared = true)]
		public ISharedSingleInstanceProvider<PELTELOR.ElreVia.Core.LanguageModel.ILanguageModelManager22 > LanguageModelMgrProvider { get; private set; }
		
		[InjectSingleInstance(Shared = true)]
		public ISharedSingleInstanceProvider<IProjectLanguageModelProvider> ProjectLanguageModelProvider { get; private set; }
		
        /// <summary>
        /// Matched by the fixed identifier in the attribute rather than by type alone, so changing
        /// the string selects a different category instance.
        /// </summary>
        [InjectSpecificInstance("{97f48d64-a2a3-4856-b640-75c046e37ea9}", Shared = true)]
		public ISharedSingleInstanceProvider<PELTELOR.ElreVia.Core.Messages.IMessageCategory > CompilerMessageCategoryProvider { get; private set; }
		
		[InjectSingleInstance(Shared = true)]
		public ISharedSingleInstanceProvider<PELTELOR.ElreVia.Core.Messages.IMessageStorage > MessageStorageProvider { get; private set; }
		
		[InjectSingleInstance(Shared = true)]
		public ISharedSingleInstanceProvider<PELTELOR.ElreVia.Core.Options.IOptionStorage > OptionStorageProvider { get; private set; }
		
		[InjectSingleInstance(Shared = true)]
		public ISharedSingleInstanceProvider<PELTELOR.ElreVia.Core.LanguageModel.ILMDownloadedApplicationService2 > LMDownloadedApplicationServiceProvider { get; private set; }
		
		[InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<PELTELOR.ElreVia.ObjectManagerUtilities.IObjectManagerUtilities> ObjectMgrUtilitiesProvider { get; private set; }

		[InjectSingleInstance(Shared = true)]
		public ISharedSingleInstanceProvider<PELTELOR.ElreVia.Core.TargetSettings.ITargetSettingsManager> TargetSettingsMgrProvider { get; private set; }

		/// <summary>
		/// The doubled suffix is deliberate: this is the provider of the ITargetSettingsProvider
		/// service.
		/// </summary>
		[InjectSingleInstance(Shared = true)]
		public ISharedSingleInstanceProvider<PELTELOR.ElreVia.Core.TargetSettings.ITargetSettingsProvider> TargetSettingsProviderProvider { get; private set; }
		#endregion
	}
}

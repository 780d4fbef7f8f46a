/*
 * Exposes the host services this component uses as static properties, each read from one lazily
 * built DependencyBag. The first property access creates the bag, and its constructor runs the
 * dependency injection that fills the bag's provider properties. Every later access reuses that
 * bag. Each getter returns its provider's Value on every call, so callers never touch the
 * providers themselves.
 */
using System;

namespace ELREVIA.ProjectLanguageModelProvider
{
	/// <summary>
	/// Conveniently provides dependency injections in the form of singleton instances
	/// </summary>
	internal static class APEnvironment
	{
		#region fields
		/// <summary>
		/// Lazy&lt;T&gt; with only a factory is thread-safe, so one DependencyBag is built even if
		/// several threads read a property first. If the constructor throws, the exception is
		/// cached and thrown again on every later access.
		/// </summary>
		private static readonly Lazy<DependencyBag> s_bag = new Lazy<DependencyBag>(() => new DependencyBag());
		#endregion

		#region properties
		
        public static PELTELOR.ElreVia.Core.IEngine10 Engine
		{
			get
			{
				// All getters share this shape: bag first, then the matching provider, then its
				// Value.
				return s_bag.Value.EngineProvider.Value;
			}
		}
		
        public static PELTELOR.ElreVia.Core.IMessageServiceWithKeys MessageService
		{
			get
			{
				return s_bag.Value.MessageServiceProvider.Value;
			}
		}
		
        public static PELTELOR.ElreVia.Core.LanguageModel.ILMServiceProvider2 LMServiceProvider
		{
			get
			{
				return s_bag.Value.LMServiceProviderProvider.Value;
			}
		}
		
        public static PELTELOR.ElreVia.Core.LanguageModel.ICompilerVersionManager7 CompilerVersionMgr
		{
			get
			{
				return s_bag.Value.CompilerVersionMgrProvider.Value;
			}
		}
		
        public static PELTELOR.ElreVia.Core.Objects.IObjectManager8 ObjectMgr
		{
			get
			{
				return s_bag.Value.ObjectMgrProvider.Value;
			}
		}
		
        public static PELTELOR.ElreVia.Core.LanguageModel.ILanguageModelManager22 LanguageModelMgr
		{
			get
			{
				return s_bag.Value.LanguageModelMgrProvider.Value;
			}
		}
		
        public static IProjectLanguageModelProvider ProjectLanguageModel
		{
			get
			{
				return s_bag.Value.ProjectLanguageModelProvider.Value;
			}
		}
		
        /// <summary>
        /// The bag fills this one by a fixed identifier in its attribute, not by interface type
        /// alone like the others.
        /// </summary>
        public static PELTELOR.ElreVia.Core.Messages.IMessageCategory CompilerMessageCategory
		{
			get
			{
				return s_bag.Value.CompilerMessageCategoryProvider.Value;
			}
		}
		
        public static PELTELOR.ElreVia.Core.Messages.IMessageStorage MessageStorage
		{
			get
			{
				return s_bag.Value.MessageStorageProvider.Value;
			}
		}
		
        public static PELTELOR.ElreVia.Core.Options.IOptionStorage OptionStorage
		{
			get
			{
				return s_bag.Value.OptionStorageProvider.Value;
			}
		}
		
        public static PELTELOR.ElreVia.Core.LanguageModel.ILMDownloadedApplicationService2 LMDownloadedApplicationService
		{
			get
			{
				return s_bag.Value.LMDownloadedApplicationServiceProvider.Value;
			}
		}
		
        public static PELTELOR.ElreVia.ObjectManagerUtilities.IObjectManagerUtilities ObjectMgrUtilities
		{
			get
			{
				return s_bag.Value.ObjectMgrUtilitiesProvider.Value;
			}
		}
		
        public static PELTELOR.ElreVia.Core.TargetSettings.ITargetSettingsManager TargetSettingsMgr
		{
			get
			{
				return s_bag.Value.TargetSettingsMgrProvider.Value;
			}
		}
		
        public static PELTELOR.ElreVia.Core.TargetSettings.ITargetSettingsProvider TargetSettingsProvider
		{
			get
			{
				return s_bag.Value.TargetSettingsProviderProvider.Value;
			}
		}

		#endregion
	}
}

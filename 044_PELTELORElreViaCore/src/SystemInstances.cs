/*
 * Gives the rest of the program one static access point to system-wide services held by
 * ComponentManager.Singleton. Each service is looked up on first use and cached in a private
 * static field that its strict getter, its OrNull getter and its availability check all share, so
 * whichever getter first obtains a non-null instance fixes it for the others. A null result is
 * never final: the next call asks the component manager again. FrameForm and MessageService follow
 * their own rules.
 */
using System;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Core.Options;
using PELTELOR.ElreVia.Core.TargetSettings;

namespace PELTELOR.ElreVia.Core
{
	[ReleasedClass]
	public abstract class SystemInstances
	{
		#region Constructors

		/// <summary>
		/// The constructor is protected and the class is abstract, so only derived classes can
		/// create an object, which the instance property IsTargetSettingsMgrAvailable needs.
		/// </summary>
		protected SystemInstances()
		{
		}

		#endregion

		#region Properties

		/// <summary>
		/// Shared by LanguageModelMgr and LanguageModelMgrOrNull; null means not yet resolved, or
		/// not found on the last attempt.
		/// </summary>
		private static ILanguageModelManager s_languageModelMgr;

		public static ILanguageModelManager LanguageModelMgr
		{
			get
			{
				// GetSystemInstance is called only while the cache is empty; after that the stored
				// instance is returned without another lookup.
				if (s_languageModelMgr == null)
					s_languageModelMgr = ComponentManager.Singleton.GetSystemInstance<ILanguageModelManager>();

				return s_languageModelMgr;
			}
		}

		public static ILanguageModelManager LanguageModelMgrOrNull
		{
			get
			{
				// TryGetSystemInstance is used here, so a missing service leaves the field null
				// and returns null, and a later call to either getter looks it up again.
				if (s_languageModelMgr == null)
					s_languageModelMgr = ComponentManager.Singleton.TryGetSystemInstance<ILanguageModelManager>();

				return s_languageModelMgr;
			}
		}

		public static bool IsLanguageModelMgrAvailable
		{
			get
			{
				// The check goes through the OrNull getter, so a successful check also fills the
				// cache.
				return LanguageModelMgrOrNull != null;
			}
		}

		/// <summary>
		/// The same pattern repeats for each service below.
		/// </summary>
		static private IMessageStorage s_messageStorage;

		public static IMessageStorage MessageStorage
		{
			get
			{
				if(s_messageStorage == null)
					s_messageStorage = ComponentManager.Singleton.GetSystemInstance<IMessageStorage>();
				return s_messageStorage;
			}
		}

		static public IMessageStorage MessageStorageOrNull
		{
			get
			{
				if(s_messageStorage == null)
					s_messageStorage = ComponentManager.Singleton.TryGetSystemInstance<IMessageStorage>();
				return s_messageStorage;
			}
		}

		static public bool IsMessageStorageAvailable
		{
			get
			{
				return MessageStorageOrNull != null;
			}
		}

		static private IObjectManager s_objectMgr;

		static public IObjectManager ObjectMgr
		{
			get
			{
				if(s_objectMgr == null)
					s_objectMgr = ComponentManager.Singleton.GetSystemInstance<IObjectManager>();
				return s_objectMgr;
			}
		}

		static public IObjectManager ObjectMgrOrNull
		{
			get
			{
				if(s_objectMgr == null)
					s_objectMgr = ComponentManager.Singleton.TryGetSystemInstance<IObjectManager>();
				return s_objectMgr;
			}
		}

		static public bool IsObjectMgrAvailable
		{
			get
			{
				return ObjectMgrOrNull != null;
			}
		}

		static private IOnlineManager s_onlineMgr;

		static public IOnlineManager OnlineMgr
		{
			get
			{
				if(s_onlineMgr == null)
					s_onlineMgr = ComponentManager.Singleton.GetSystemInstance<IOnlineManager>();
				return s_onlineMgr;
			}
		}

		static public IOnlineManager OnlineMgrOrNull
		{
			get
			{
				if(s_onlineMgr == null)
					s_onlineMgr = ComponentManager.Singleton.TryGetSystemInstance<IOnlineManager>();
				return s_onlineMgr;
			}
		}

		static public bool IsOnlineMgrAvailable
		{
			get
			{
				return OnlineMgrOrNull != null;
			}
		}

		private static IOptionStorage s_optionStorage;

		static public IOptionStorage OptionStorage
		{
			get
			{
				if(s_optionStorage == null)
					s_optionStorage = ComponentManager.Singleton.GetSystemInstance<IOptionStorage>();
				return s_optionStorage;
			}
		}

		static public IOptionStorage OptionStorageOrNull
		{
			get
			{
				if(s_optionStorage == null)
					s_optionStorage = ComponentManager.Singleton.TryGetSystemInstance<IOptionStorage>();
				return s_optionStorage;
			}
		}

		static public bool IsOptionStorageAvailable
		{
			get
			{
				return OptionStorageOrNull != null;
			}
		}

		private static ITargetSettingsManager s_targetSettingsMgr;

		static public ITargetSettingsManager TargetSettingsMgr
		{
			get
			{
				if(s_targetSettingsMgr == null)
					s_targetSettingsMgr = ComponentManager.Singleton.GetSystemInstance<ITargetSettingsManager>();
				return s_targetSettingsMgr;
			}
		}

		static public ITargetSettingsManager TargetSettingsMgrOrNull
		{
			get
			{
				if(s_targetSettingsMgr == null)
					s_targetSettingsMgr = ComponentManager.Singleton.TryGetSystemInstance<ITargetSettingsManager>();
				return s_targetSettingsMgr;
			}
		}

		/// <summary>
		/// This gives the same answer as the static IsTargetSettingsManagerAvailable, but it is an
		/// instance member, so calling it needs an object of a derived class.
		/// </summary>
		[Obsolete("Use IsTargetSettingsManagerAvailable")]
		public bool IsTargetSettingsMgrAvailable
		{
			get	{ return TargetSettingsMgrOrNull != null; }
		}

		static public bool IsTargetSettingsManagerAvailable
		{
			get
			{
				return TargetSettingsMgrOrNull != null;
			}
		}


		private static IEngine s_engine;

		static public IEngine Engine
		{
			get
			{
				if(s_engine == null)
					s_engine = ComponentManager.Singleton.GetSystemInstance<IEngine>();
				return s_engine;
			}
		}

		static public IEngine EngineOrNull
		{
			get
			{
				if(s_engine == null)
					s_engine = ComponentManager.Singleton.TryGetSystemInstance<IEngine>();
				return s_engine;
			}
		}

		static public bool IsEngineAvailable
		{
			get
			{
				return EngineOrNull != null;
			}
		}

		/// <summary>
		/// s_frameForm is valid only for the frame reference stored in s_lastFrame.
		/// </summary>
		private static IWinFormWrapper s_frameForm;
		private static IFrame s_lastFrame;

		static public IWinFormWrapper FrameForm
		{
			get
			{
				// The wrapper is rebuilt only when Engine.Frame is a different reference than last
				// time, so repeated calls for the same frame reuse one wrapper. Engine is read
				// through the strict getter.
				if(Engine.Frame != s_lastFrame)
				{
					s_lastFrame = Engine.Frame;
					// A frame that already implements IWinFormWrapper is used as is. Otherwise its
					// Form, if present, is wrapped in a new DefaultWinFormWrapper. A null frame,
					// or a frame without a Form, gives null, and that stays until the frame
					// reference changes.
					if(Engine.Frame is IWinFormWrapper) 
						s_frameForm = (IWinFormWrapper)Engine.Frame;
					else if(Engine.Frame != null && Engine.Frame.Form != null)
						s_frameForm = new DefaultWinFormWrapper(Engine.Frame.Form);
					else                           
						s_frameForm = null;
				}
				return s_frameForm;
			}
		}

		static private IMessageServiceWithKeys s_messageServiceWithKeys;
		/// <summary>
		/// This type identifier is passed to CreateInstance; this service is created rather than
		/// looked up as a system instance.
		/// </summary>
		private readonly static Guid MessageServiceWithKeysTypeGuid = new Guid("{C599ECA7-9DDD-4BB9-ABE7-233A124934F4}"); 

		static public IMessageServiceWithKeys MessageService
		{
			get
			{
				// The service is created once and reused, and it has no OrNull variant. If
				// CreateInstance returns null, the next access tries to create it again.
				if(s_messageServiceWithKeys == null)
					s_messageServiceWithKeys = ComponentManager.Singleton.CreateInstance<IMessageServiceWithKeys>(MessageServiceWithKeysTypeGuid);

				return s_messageServiceWithKeys;
			}
		}

		private static ICompilerVersionManager s_compilerVersionMgr;

		static public ICompilerVersionManager CompilerVersionMgr
		{
			get
			{
				if (s_compilerVersionMgr == null)
					s_compilerVersionMgr = ComponentManager.Singleton.GetSystemInstance<ICompilerVersionManager>();
				return s_compilerVersionMgr;
			}
		}

		static public ICompilerVersionManager CompilerVersionMgrOrNull
		{
			get
			{
				if (s_compilerVersionMgr == null)
					s_compilerVersionMgr = ComponentManager.Singleton.TryGetSystemInstance<ICompilerVersionManager>();
				return s_compilerVersionMgr;
			}
		}

		static public bool IsCompilerVersionMgrAvailable
		{
			get
			{
				return CompilerVersionMgrOrNull != null;
			}
		}

		private static IFeatureSettingsManager s_featureSettingsMgr;

		static public IFeatureSettingsManager FeatureSettingsMgr
		{
			get
			{
				if (s_featureSettingsMgr == null)
					s_featureSettingsMgr = ComponentManager.Singleton.GetSystemInstance<IFeatureSettingsManager>();
				return s_featureSettingsMgr;
			}
		}

		static public IFeatureSettingsManager FeatureSettingsMgrOrNull
		{
			get
			{
				if (s_featureSettingsMgr == null)
					s_featureSettingsMgr = ComponentManager.Singleton.TryGetSystemInstance<IFeatureSettingsManager>();
				return s_featureSettingsMgr;
			}
		}

		static public bool IsFeatureSettingsMgrAvailable
		{
			get
			{
				return FeatureSettingsMgrOrNull != null;
			}
		}

		#endregion
	}
}

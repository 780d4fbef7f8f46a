/*
 * Gives the script driver's online code static access to platform services, and puts a wrapper
 * around the engine's message service that records error text. APEnvironment reads every service
 * through one lazily built DependencyBag, and the component model fills that bag's provider
 * properties while the bag is being constructed. MessageServiceHandler picks the most derived
 * wrapper class that the engine's current message service supports. Constructing that wrapper
 * makes it the engine's active message service, and disposing it puts the original back, so the
 * two calls must be paired. The wrappers pass every call on to the original service, but they
 * store error text in ErrorMessage and answer some keyed prompts with No themselves.
 */
using System;
using System.Linq;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Breakpoints;
using PELTELOR.ElreVia.Core.ComponentModel;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Core.Security;
using PELTELOR.ElreVia.DeviceCommunicationEditor;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.LanguageModelUtilities;
using PELTELOR.ElreVia.OnlineCommands;
using PELTELOR.ElreVia.OnlineUI;
using PELTELOR.ElreVia.ScriptEngine;
using PELTELOR.ElreVia.LicenseManagement;

namespace PELTELOR.ElreVia.ScriptDriverOnline
{
    #region Environment

    /// <summary>
    /// Extends <see cref="PELTELOR.ElreVia.Core.AP"/>.
    /// </summary>
    /// <remarks>
    /// This class gets its instances provided by the dependency injection container. <para/>
    /// Clients of this class can work with exposed instances.
    /// </remarks>
    static class APEnvironment
    {
        #region Singleton

        /// <summary>
        /// ONLY ONE SHOULD EXIST EACH SESSION!
        /// </summary>
        static Lazy<DependencyBag> s_bag = new Lazy<DependencyBag>(() => new DependencyBag());

        #endregion

        #region Dependencies

        /// <summary>
        /// Direct manner of obtaining or injecting dependencies.
        /// </summary>
        /// <remarks>
        /// NEVER SET.
        /// </remarks>
        public static IOnlineManager10 OnlineMgr
        {
            // Each read goes through the bag's provider Value, so callers get whatever the
            // provider currently supplies rather than a copy held by this class.
            get { return s_bag.Value.OnlineMgrProvider.Value; }
        }

        /// <summary>
        /// Reads the object manager through the same lazily built bag as every other property here.
        /// </summary>
        public static IObjectManager ObjectMgr
        {
            get { return s_bag.Value.ObjectMgrProvider.Value; }
        }

        /// <summary>
        /// Indirect manner of obtaining or injecting dependencies.
        /// </summary>
        /// <remarks>
        /// CREATE AND DISPOSE!
        /// </remarks>
        public static ISourceDownload2 CreateSourceDownload()
        {
            // This goes through the provider's Create instead of Value, and the caller keeps the
            // returned object and is responsible for disposing it.
            return s_bag.Value.SourceDownloadProvider.Create();
        }

        /// <summary>
        /// Returns the online UI services held by the shared provider in the bag.
        /// </summary>
        public static IOnlineUIServices3 OnlineUIMgr
        {
            get { return s_bag.Value.OnlineUIMgrProvider.Value; }
        }

        /// <summary>
        /// Works the same way as CreateSourceDownload: the object comes from the provider's Create,
        /// and the caller must dispose it.
        /// </summary>
        public static ISourceUpload CreateSourceUpload()
        {
            return s_bag.Value.SourceUploadProvider.Create();
        }

        public static IMonitoringUtilities MonitoringUtilities
        {
            get { return s_bag.Value.MonitoringUtilitiesProvider.Value; }
        }

        public static IDeviceAddressHandler2 DeviceAddressHandler
        {
            get { return s_bag.Value.DeviceAddressHandlerProvider.Value; }
        }

        public static IBPManager BPMgr
        {
            // The breakpoint manager comes from a shared provider, like most properties here.
            get { return s_bag.Value.BPMgrProvider.Value; }
        }

        public static IEngine2 Engine
        {
            // MessageServiceHandler and MessageServiceImpl use this engine to read and replace the
            // active message service.
            get { return s_bag.Value.EngineProvider.Value; }
        }

        public static ILanguageModelManager LanguageModelMgr
        {
            get { return s_bag.Value.LanguageModelMgrProvider.Value; }
        }

        public static IScriptDriverProjects2 ScriptDriverProjects
        {
            // The provider is a multiple-instances provider, and LINQ First picks the first one in
            // enumeration order; if nothing is registered, First throws InvalidOperationException
            // instead of returning null.
            get { return s_bag.Value.ScriptDriverProjectsProvider.Value.First(); }
        }

        public static IScriptDriverDeviceObject ScriptDriverDeviceObject
        {
            // Same rule as ScriptDriverProjects: any further registered instances are ignored, and
            // an empty set throws.
            get { return s_bag.Value.ScriptDriverDeviceObjectProvider.Value.First(); }
        }

        public static IScriptEngine ScriptEngine
        {
            get { return s_bag.Value.ScriptEngineProvider.Value; }
        }

        public static ILicenseActivationPerformer LicenseActivationPerformer
        {
            get { return s_bag.Value.LicenseActivationPerformerProvider.Value; }
        }

        public static ISecurityManager SecurityManager
        {
            // The last shared dependency; like the others, it is resolved on every read rather
            // than stored in a field.
            get { return s_bag.Value.SecurityManagerProvider.Value; }
        }

        #endregion
    }

    #endregion

    #region ComponentModel

    /// <summary>
    /// Contains all the dependencies this application requires.
    /// </summary>
    /// <remarks>
    /// This class is annotated to <see cref="PELTELOR.ElreVia.Core.ComponentModel.IDependencyInjectable"/>.
    /// </remarks>
    class DependencyBag : IDependencyInjectable
    {
        #region DependencyBag Framework

        /// <summary>
        /// Injection runs inside the constructor, so every provider property is set by the time the
        /// Lazy in APEnvironment hands the bag out.
        /// </summary>
        public DependencyBag()
        {
            // ALWAYS, INJECT DEPENDENCIES!
            PELTELOR.ElreVia.Core.ComponentModel.ComponentModel.Singleton.InjectDependencies(this, GetType());
        }

        #endregion

        #region IComponentUser

        /// <summary>
        /// Nothing needs to be done after injection, because each provider is read only when an
        /// APEnvironment member asks for it.
        /// </summary>
        public void InjectionComplete()
        {
        }

        #endregion

        #region Dependencies

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IOnlineManager10> OnlineMgrProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IObjectManager> ObjectMgrProvider { get; private set; }

        /// <summary>
        /// This provider has no Shared flag, unlike the managers, and APEnvironment uses only its
        /// Create method, never a Value.
        /// </summary>
        [InjectSingleInstance]
        public ISingleInstanceProvider<ISourceDownload2> SourceDownloadProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IOnlineUIServices3> OnlineUIMgrProvider { get; private set; }

        [InjectSingleInstance]
        public ISingleInstanceProvider<ISourceUpload> SourceUploadProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IMonitoringUtilities> MonitoringUtilitiesProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IDeviceAddressHandler2> DeviceAddressHandlerProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IBPManager> BPMgrProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IEngine2> EngineProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<ILanguageModelManager> LanguageModelMgrProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IScriptEngine> ScriptEngineProvider { get; private set; }

        /// <summary>
        /// InjectMultipleInstances yields a collection here, which is why APEnvironment calls First
        /// on its Value.
        /// </summary>
        [InjectMultipleInstances(Shared = true)]
        public ISharedMultipleInstancesProvider<IScriptDriverProjects2> ScriptDriverProjectsProvider { get; private set; }

        [InjectMultipleInstances(Shared = true)]
        public ISharedMultipleInstancesProvider<IScriptDriverDeviceObject> ScriptDriverDeviceObjectProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<ILicenseActivationPerformer> LicenseActivationPerformerProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<ISecurityManager> SecurityManagerProvider { get; private set; }

        #endregion
    }

    #endregion

    #region MessageService

    static class MessageServiceHandler
    {
        /// <summary>
        /// Wraps whatever message service the engine has right now; because the wrapper's
        /// constructor registers itself with the engine, the returned object is already active and
        /// should be disposed to restore the original.
        /// </summary>
        internal static IErrorCatchingMessageService InstallMessageService()
        {
            return CreateService(APEnvironment.Engine.MessageService);
        }

        private static IErrorCatchingMessageService CreateService(IMessageService originalService)
        {
            // The checks run from the newest interface to the oldest because the generic
            // constraints require each version to extend the one before it, so an IMessageService6
            // also passes the IMessageService5 test; testing in a different order would pick a
            // wrapper that lacks the newer members.
            if (originalService is IMessageService6)
                return new MessageService6Impl<IMessageService6>((IMessageService6)originalService);
            if (originalService is IMessageService5)
                return new MessageService5Impl<IMessageService5>((IMessageService5)originalService);
            if (originalService is IMessageService4)
                return new MessageService4Impl<IMessageService4>((IMessageService4)originalService);
            if (originalService is IMessageService3)
                return new MessageService3Impl<IMessageService3>((IMessageService3)originalService);
            if (originalService is IMessageService2)
                return new MessageService2Impl<IMessageService2>((IMessageService2)originalService);

            // A service that implements only the base interface still gets wrapped, so
            // ErrorMessage is recorded even then.
            return new MessageServiceImpl<IMessageService>(originalService);
        }
    }

    /// <summary>
    /// The version 6 level adds only the custom-controls prompt; every older member is inherited
    /// from the lower levels.
    /// </summary>
    class MessageService6Impl<T> : MessageService5Impl<T>, IMessageService6
        where T : IMessageService6
    {
        protected internal MessageService6Impl(T originalservice) : base(originalservice)
        {
        }

        public PromptResult PromptWithCustomControls(string stMessage, ICustomControlProvider controlProvider, PromptChoice choice, PromptResult defaultResult, EventHandler detailsClickHandler, EventArgs detailsClickArgs, string stMessageKey, params object[] messageArguments)
        {
            // This call is forwarded with nothing changed, so custom-control prompts are neither
            // intercepted nor recorded.
            return OriginalService.PromptWithCustomControls(stMessage, controlProvider, choice, defaultResult,
                                                            detailsClickHandler, detailsClickArgs, stMessageKey,
                                                            messageArguments);
        }
    }

    /// <summary>
    /// The version 5 level adds the overloads that take a details click handler and passes each one
    /// straight to OriginalService.
    /// </summary>
    class MessageService5Impl<T> : MessageService4Impl<T>, IMessageService5
        where T : IMessageService5
    {
        protected internal MessageService5Impl(T originalservice)
            : base(originalservice)
        {
        }

        public void ErrorWithDetails(string stMessage, EventHandler detailsClickHandler, EventArgs detailsClickArgs)
        {
            // ErrorMessage is set before forwarding, so the text is kept even if the original
            // service throws.
            ErrorMessage = stMessage;
            OriginalService.ErrorWithDetails(stMessage, detailsClickHandler, detailsClickArgs);
        }

        public void WarningWithDetails(string stMessage, EventHandler detailsClickHandler, EventArgs detailsClickArgs)
        {
            // Warnings and information messages are forwarded without touching ErrorMessage; only
            // error calls change it.
            OriginalService.WarningWithDetails(stMessage, detailsClickHandler, detailsClickArgs);
        }

        public void InformationWithDetails(string stMessage, EventHandler detailsClickHandler, EventArgs detailsClickArgs)
        {
            OriginalService.InformationWithDetails(stMessage, detailsClickHandler, detailsClickArgs);
        }

        public PromptResult PromptWithDetails(string stMessage, PromptChoice choice, PromptResult defaultResult, EventHandler detailsClickHandler, EventArgs detailsClickArgs)
        {
            return OriginalService.PromptWithDetails(stMessage, choice, defaultResult, detailsClickHandler, detailsClickArgs);
        }

        public PromptResult PromptWithDetails(string stMessage, object[] items, PromptChoice choice, PromptResult defaultResult, out bool[] selection, EventHandler detailsClickHandler, EventArgs detailsClickArgs)
        {
            return OriginalService.PromptWithDetails(stMessage, items, choice, defaultResult, out selection, detailsClickHandler, detailsClickArgs);
        }

        public PromptResult PromptWithDetails(string stMessage, PromptChoice choice, PromptResult defaultResult, string stStoreResultText, string stStoredResultKey, EventHandler detailsClickHandler, EventArgs detailsClickArgs)
        {
            return OriginalService.PromptWithDetails(stMessage, choice, defaultResult, stStoreResultText, stStoredResultKey, detailsClickHandler, detailsClickArgs);
        }

        public void ErrorWithDetails(string stMessage, EventHandler detailsClickHandler, EventArgs detailsClickArgs, string stMessageKey, params object[] messageArguments)
        {
            // The keyed error overload records its text in the same way as the plain one.
            ErrorMessage = stMessage;
            OriginalService.ErrorWithDetails(stMessage, detailsClickHandler, detailsClickArgs, stMessageKey, messageArguments);
        }

        public void WarningWithDetails(string stMessage, EventHandler detailsClickHandler, EventArgs detailsClickArgs, string stMessageKey, params object[] messageArguments)
        {
            OriginalService.WarningWithDetails(stMessage, detailsClickHandler, detailsClickArgs, stMessageKey, messageArguments);
        }

        public void InformationWithDetails(string stMessage, EventHandler detailsClickHandler, EventArgs detailsClickArgs, string stMessageKey, params object[] messageArguments)
        {
            OriginalService.InformationWithDetails(stMessage, detailsClickHandler, detailsClickArgs, stMessageKey, messageArguments);
        }

        public PromptResult PromptWithDetails(string stMessage, PromptChoice choice, PromptResult defaultResult, EventHandler detailsClickHandler, EventArgs detailsClickArgs, string stMessageKey, params object[] messageArguments)
        {
            return OriginalService.PromptWithDetails(stMessage, choice, defaultResult, detailsClickHandler, detailsClickArgs, stMessageKey, messageArguments);
        }

        public PromptResult PromptWithDetails(string stMessage, object[] items, PromptChoice choice, PromptResult defaultResult, out bool[] selection, EventHandler detailsClickHandler, EventArgs detailsClickArgs, string stMessageKey, params object[] messageArguments)
        {
            return OriginalService.PromptWithDetails(stMessage, items, choice, defaultResult, out selection, detailsClickHandler, detailsClickArgs, stMessageKey, messageArguments);
        }

        public PromptResult PromptWithDetails(string stMessage, PromptChoice choice, PromptResult defaultResult, string stStoreResultText, string stStoredResultKey, EventHandler detailsClickHandler, EventArgs detailsClickArgs, string stMessageKey, params object[] messageArguments)
        {
            return OriginalService.PromptWithDetails(stMessage, choice, defaultResult, stStoreResultText, stStoredResultKey, detailsClickHandler, detailsClickArgs, stMessageKey, messageArguments);
        }

        /// <summary>
        /// Forwarded unchanged; unlike one Prompt overload on the version 3 level, the details
        /// prompts never answer by themselves.
        /// </summary>
        public int MultipleChoicePromptWithDetails(string stMessage, string[] options, int nInitialSelection, bool bCancellable, EventHandler detailsClickHandler, EventArgs detailsClickArgs, string stMessageKey, params object[] messageArguments)
        {
            return OriginalService.MultipleChoicePromptWithDetails(stMessage, options, nInitialSelection, bCancellable, detailsClickHandler, detailsClickArgs, stMessageKey, messageArguments);
        }
    }

    /// <summary>
    /// The version 4 level adds only the keyed multiple-choice prompt.
    /// </summary>
    class MessageService4Impl<T> : MessageService3Impl<T>, IMessageService4
        where T : IMessageService4
    {
        protected internal MessageService4Impl(T originalservice)
            : base(originalservice)
        {
        }

        public int MultipleChoicePrompt(string stMessage, string[] options, int nInitialSelection, bool bCancellable, string stMessageKey, params object[] messageArguments)
        {
            return OriginalService.MultipleChoicePrompt(stMessage, options, nInitialSelection, bCancellable, stMessageKey, messageArguments);
        }
    }

    /// <summary>
    /// The version 3 level adds keyed messages; its keyed Prompt is the only place where an answer
    /// is decided here instead of by the original service.
    /// </summary>
    class MessageService3Impl<T> : MessageService2Impl<T>, IMessageService3
        where T : IMessageService3
    {
        protected internal MessageService3Impl(T originalservice)
            : base(originalservice)
        {
        }

        public void Error(string stMessage, string stMessageKey, params object[] messageArguments)
        {
            // The keyed error overload stores the message text in ErrorMessage just like the plain
            // Error does.
            ErrorMessage = stMessage;
            OriginalService.Error(stMessage, stMessageKey, messageArguments);
        }

        public void Warning(string stMessage, string stMessageKey, params object[] messageArguments)
        {
            OriginalService.Warning(stMessage, stMessageKey, messageArguments);
        }

        public void Information(string stMessage, string stMessageKey, params object[] messageArguments)
        {
            OriginalService.Information(stMessage, stMessageKey, messageArguments);
        }

        public PromptResult Prompt(string stMessage, PromptChoice choice, PromptResult defaultResult, string stMessageKey, params object[] messageArguments)
        {
            // A key that starts with the multiple-download continue prefix, or that equals the
            // login error key exactly, is never shown: the text goes to ErrorMessage and No is
            // returned. For example, a key of "MultipleDownload_PromptContinue2" returns No
            // without calling the original service, while any other key is forwarded. stMessageKey
            // must not be null here, since StartsWith is called on it.
            if (stMessageKey.StartsWith("MultipleDownload_PromptContinue") || stMessageKey == "ErrorGeneric_LoginWithParameters03")
            {
                ErrorMessage = stMessage;
                return PromptResult.No;
            }
            return OriginalService.Prompt(stMessage, choice, defaultResult, stMessageKey, messageArguments);
        }

        /// <summary>
        /// Keyed prompts with item lists and stored-result prompts are not checked against those
        /// keys and always reach the original service.
        /// </summary>
        public PromptResult Prompt(string stMessage, object[] items, PromptChoice choice, PromptResult defaultResult, out bool[] selection, string stMessageKey, params object[] messageArguments)
        {
            return OriginalService.Prompt(stMessage, items, choice, defaultResult, out selection, stMessageKey, messageArguments);
        }

        public PromptResult Prompt(string stMessage, PromptChoice choice, PromptResult defaultResult, string stStoreResultText, string stStoredResultKey, string stMessageKey, params object[] messageArguments)
        {
            return OriginalService.Prompt(stMessage, choice, defaultResult, stStoreResultText, stStoredResultKey, stMessageKey, messageArguments);
        }
    }

    /// <summary>
    /// The version 2 level adds stored-result prompts and resetting a stored result, and passes
    /// both on unchanged.
    /// </summary>
    class MessageService2Impl<T> : MessageServiceImpl<T>, IMessageService2
        where T : IMessageService2
    {
        protected internal MessageService2Impl(T originalservice)
            : base(originalservice)
        {
        }

        public PromptResult Prompt(string stMessage, PromptChoice choice, PromptResult defaultResult, string stStoreResultText, string stStoredResultKey)
        {
            return OriginalService.Prompt(stMessage, choice, defaultResult, stStoreResultText, stStoredResultKey);
        }

        public void ResetStoredResult(string stStoredResultKey)
        {
            OriginalService.ResetStoredResult(stStoredResultKey);
        }
    }

    /// <summary>
    /// Base of every wrapper level: it keeps the wrapped service, records error text, and takes
    /// care of installing itself and being removed again.
    /// </summary>
    class MessageServiceImpl<T> : IErrorCatchingMessageService, IDisposable, IMessageService
        where T : IMessageService
    {
        /// <summary>
        /// Because this field is typed as T, each derived level can call its own version's members
        /// without casting; the constraints on T guarantee that those members exist.
        /// </summary>
        protected readonly T OriginalService;

        internal MessageServiceImpl(T originalService)
        {
            OriginalService = originalService;

            // Constructing any wrapper replaces the engine's message service right away, so
            // creating one outside InstallMessageService still takes over message handling until
            // Dispose is called.
            APEnvironment.Engine.SetMessageService(this);
        }

        public void Error(string stMessage)
        {
            // Only error calls write ErrorMessage, and each one overwrites the text stored before
            // it.
            ErrorMessage = stMessage;
            OriginalService.Error(stMessage);
        }

        public void Warning(string stMessage)
        {
            OriginalService.Warning(stMessage);
        }

        public void Information(string stMessage)
        {
            OriginalService.Information(stMessage);
        }

        public PromptResult Prompt(string stMessage, PromptChoice choice, PromptResult defaultResult)
        {
            // Unkeyed prompts are always passed to the original service, which provides the
            // answer.
            return OriginalService.Prompt(stMessage, choice, defaultResult);
        }

        public PromptResult Prompt(string stMessage, object[] items, PromptChoice choice, PromptResult defaultResult, out bool[] selection)
        {
            return OriginalService.Prompt(stMessage, items, choice, defaultResult, out selection);
        }

        /// <summary>
        /// Starts as null and holds the most recent error text or intercepted prompt text; nothing
        /// shown here clears it, so a value can remain from an earlier operation.
        /// </summary>
        public string ErrorMessage { get; protected set; }

        public void Dispose()
        {
            // Puts the wrapped service back as the engine's message service, which ends the
            // recording of error text.
            APEnvironment.Engine.SetMessageService(OriginalService);
        }
    }

    #endregion
}

/*
 * Gives the script driver access to host services and swaps the engine's message service while
 * scripts run. APEnvironment builds one DependencyBag on first use, whose properties the component
 * model fills, and its static members read through those providers. MessageServiceHandler listens
 * to an executor's Executing and Executed events. On the outermost start it saves the engine's
 * message service and installs a wrapper matched to the highest interface version the saved
 * service implements, and on the matching outermost end it puts the saved service back.
 * ScriptMessage exposes an IMessage to scripts, reading optional data through newer message
 * interfaces.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.ComponentModel;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.ScriptEngine;
using Lib = PELTELOR.ElreVia.ScriptEngine.BasicFunctionality;

namespace PELTELOR.ElreVia.ScriptDriverSystem
{
    internal static class APEnvironment
    {
        /// <summary>
        /// Lazy delays dependency injection until the first APEnvironment member is read, and its
        /// default thread-safe mode builds the bag only once.
        /// </summary>
        private static Lazy<DependencyBag> s_bag = new Lazy<DependencyBag>(() => new DependencyBag());

        public static IWinFormWrapper FrameForm => s_bag.Value.FrameFormProxy.FrameForm;
        public static IObjectManager ObjectMgr => s_bag.Value.ObjectMgrProvider.Value;
        public static IMessageStorage MessageStorage => s_bag.Value.MessageStorageProvider.Value;
        public static IEngine Engine => s_bag.Value.EngineProvider.Value;
        public static ILanguageModelManager21 LanguageModelMgr => s_bag.Value.LanguageModelMgrProvider.Value;
        /// <summary>
        /// Several IScriptDriverProjects may be registered and only the first is used; First throws
        /// if none is registered.
        /// </summary>
        public static IScriptDriverProjects ScriptDriverProjects => s_bag.Value.ScriptDriverProjectsProvider.Value.First();
        public static Type TryGetType(Guid typeGuid) => s_bag.Value.AnyTypeInformation.TryGetType(typeGuid);
        /// <summary>
        /// Categories are injected as optional, so a null provider yields an empty sequence instead
        /// of an exception.
        /// </summary>
        public static IEnumerable<IMessageCategory> MessageCategories => s_bag.Value.MessageCategoriesProvider?.Value ?? Enumerable.Empty<IMessageCategory>();
        public static IMessageCategory CreateMessageCategory(Guid typeGuid) => s_bag.Value.AnyMessageCategoryProvider.Create(typeGuid);
    }

    internal class DependencyBag : IDependencyInjectable
    {
        public DependencyBag()
        {
            // Injection runs in the constructor, so the bag is already filled when the Lazy hands
            // it out.
            Core.ComponentModel.ComponentModel.Singleton.InjectDependencies(this, GetType());
        }
        public void InjectionComplete() { }

        [InjectFrameForm]
        public IWinFormWrapperProxy FrameFormProxy { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IObjectManager> ObjectMgrProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IMessageStorage> MessageStorageProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IEngine> EngineProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<ILanguageModelManager21> LanguageModelMgrProvider { get; private set; }

        [InjectMultipleInstances(Shared = true)]
        public ISharedMultipleInstancesProvider<IScriptDriverProjects > ScriptDriverProjectsProvider { get; private set; }
        
        [InjectAnyTypeInformation]
        public IAnyTypeInformation AnyTypeInformation { get; private set; }

        [InjectMultipleInstances(Shared = true, Optional = true)]
        public ISharedMultipleInstancesProvider<IMessageCategory> MessageCategoriesProvider { get; private set; }

        [InjectAnyInstance]
        public IAnyInstanceProvider<IMessageCategory> AnyMessageCategoryProvider { get; private set; }
    }

    internal class MessageServiceHandler
    {
        /// <summary>
        /// Created through the executor's engine, so scripts can use it as a native Python
        /// dictionary.
        /// </summary>
        internal readonly IDictionary<object, object> Dictionary;
        /// <summary>
        /// Counts nested script executions; only the change between 0 and 1 swaps the engine's
        /// message service.
        /// </summary>
        private uint _uiNestingLevel;
        internal readonly IScriptExecutor Executor;

        private Lib.PromptHandling legacyPromptHandling;

        internal MessageServiceHandler(IScriptExecutor executor)
        {
            Executor = executor;
            Dictionary = executor.Engine.CreatePythonDictionary();
            executor.Executing += OnScriptStart;
            executor.Executed += OnScriptEnd;
        }

        internal IMessageService OriginalService { get; private set; }

        internal Lib.PromptHandling PromptHandling
        {
            get { return legacyPromptHandling; }
            // Splits the legacy flag set into separate settings: the two forward flags go into
            // ScriptPromptHandling, and the log and script-processing flags become booleans. For
            // example, ForwardUnknownPrompt plus LogPromptCallDetails gives
            // ScriptPromptHandling.ForwardUnknownPrompt, LogPromptDetails true and
            // ProcessScriptPrompts false. The getter returns the stored legacy value and is not
            // rebuilt from these properties.
            set
            {
                legacyPromptHandling = value;
                // Starts from no flags rather than from Default, so only the forward flags present
                // in value end up set.
                Lib.ScriptPromptHandling promptHandling = 0;
                if (value.HasFlag(Lib.PromptHandling.ForwardKnownPrompt))
                    promptHandling |= Lib.ScriptPromptHandling.ForwardKnownPrompt;
                if (value.HasFlag(Lib.PromptHandling.ForwardUnknownPrompt))
                    promptHandling |= Lib.ScriptPromptHandling.ForwardUnknownPrompt;
                LogPromptDetails = value.HasFlag(Lib.PromptHandling.LogPromptCallDetails);
                ProcessScriptPrompts = value.HasFlag(Lib.PromptHandling.ProcessPromptsViaScript);
                ScriptPromptHandling = promptHandling;
            }
        }

        public bool LogPromptDetails { get; internal set; }
        public bool ProcessScriptPrompts { get; internal set; }
        /// <summary>
        /// Holds Default until PromptHandling is assigned.
        /// </summary>
        internal Lib.ScriptPromptHandling ScriptPromptHandling { get; set; } = Lib.ScriptPromptHandling.Default;

        private void OnScriptStart(object sender, ScriptExecutionEventArgs eventArgs)
        {
            // Only the outermost start captures the engine's service, because at a nested start
            // the engine already holds the wrapper, which must not be saved as the original.
            if (_uiNestingLevel == 0)
            {
                OriginalService = APEnvironment.Engine.MessageService;

                var messageService = CreateService();
                ((IEngine2)APEnvironment.Engine).SetMessageService(messageService);
            }
            // checked makes a counter overflow throw instead of silently wrapping to zero.
            _uiNestingLevel = checked(_uiNestingLevel + 1);
        }

        private void OnScriptEnd(object sender, ScriptExecutionEventArgs eventArgs)
        {
            // An Executed without a matching Executing would go below zero; checked throws there
            // instead of wrapping to uint.MaxValue.
            _uiNestingLevel = checked(_uiNestingLevel - 1);
            if (_uiNestingLevel == 0)
            {
                ((IEngine2)APEnvironment.Engine).SetMessageService(OriginalService);
                // Cleared so that OriginalService is null whenever no script is running.
                OriginalService = null;
            }
        }

        /// <summary>
        /// The checks run from the newest interface down, so a service that implements several
        /// versions gets the most capable wrapper.
        /// </summary>
        private IMessageService CreateService()
        {
            // Construct messsage service handler for script messages that supports functionality
            // of IMessageService6.
            if (OriginalService is IMessageService6)
                return new MessageService6Impl<IMessageService6>(OriginalService as IMessageService6, this);

            // Construct messsage service handler for script messages that supports functionality
            // of IMessageService5.
            if (OriginalService is IMessageService5)
                return new MessageService5Impl<IMessageService5>(OriginalService as IMessageService5, this);

            // Construct messsage service handler for script messages that supports functionality
            // of IMessageService4.
            if (OriginalService is IMessageService4)
                return new MessageService4Impl<IMessageService4>(OriginalService as IMessageService4, this);

            // Construct messsage service handler for script messages that supports functionality
            // of IMessageService3.
            if (OriginalService is IMessageService3)
                return new MessageService3Impl<IMessageService3>(OriginalService as IMessageService3, this);

            // Construct messsage service handler for script messages that supports functionality
            // of IMessageService2.
            if (OriginalService is IMessageService2)
                return new MessageService2Impl<IMessageService2>(OriginalService as IMessageService2, this);

            // If none of the above match this early return statement will ensure consistent handling.
            return new MessageServiceImpl<IMessageService>(OriginalService, this);
        }
    }

    /// <summary>
    /// Implementation of IScriptMessage
    /// </summary>
    public class ScriptMessage : Lib.IScriptMessage
    {
        /// <summary>
        /// Every property reads from this message on each access; nothing is cached.
        /// </summary>
        private readonly IMessage _message;

        internal ScriptMessage(IMessage message)
        {
            _message = message;
        }

        internal static Lib.IScriptMessage Create(IMessage message)
        {
            return new ScriptMessage(message);
        }

        public IExtendedObject<Lib.IScriptProject> project
        {
            get
            {
                // A negative handle means the message belongs to no project.
                if (_message.ProjectHandle < 0) return null;

                return APEnvironment.ScriptDriverProjects.CreateScriptProject(_message.ProjectHandle);
            }
        }

        public IExtendedObject<Lib.IScriptObject> @object
        {
            get
            {
                // An object needs both a project handle and a non-empty object Guid; otherwise
                // null is returned.
                if (_message.ProjectHandle < 0 || _message.ObjectGuid == Guid.Empty) return null;

                return APEnvironment.ScriptDriverProjects.CreateScriptObject(project, _message.ObjectGuid);
            }
        }

        public long position => _message.Position;

        public string position_text
        {
            get
            {
                // Position 0 is treated as no position, so no text is looked up.
                if (_message.ProjectHandle < 0 || _message.ObjectGuid == Guid.Empty || _message.Position == 0) return null;

                // Each read loads the object for reading and asks it to turn the position into
                // text.
                return APEnvironment.ObjectMgr.GetObjectToRead(_message.ProjectHandle, _message.ObjectGuid).Object.GetPositionText(_message.Position);
            }
        }

        public short position_offset => _message.PositionOffset;
        public short length => _message.Length;
        public string text => _message.Text;
        public Severity severity => _message.Severity;

        public System.Drawing.Color FontColor
        {
            // Messages without IMessage2 report Color.Empty.
            get { return (_message as IMessage2)?.FontColor ?? System.Drawing.Color.Empty; }
        }

        public bool has_details_handler => (_message as IMessage3)?.DetailsHandler != null;

        public void call_details_handler()
        {
            var message = _message as IMessage3;
            // Throws when the message lacks IMessage3 or has no handler, so callers should check
            // has_details_handler first.
            if (message == null || message.DetailsHandler == null)
                throw new InvalidOperationException("Message has no Details handler!");

            message.DetailsHandler(_message, message.DetailsHandlerData);
        }

        public System.Drawing.Icon icon
        {
            get { return (_message as IMessage4)?.Icon; }
        }

        /// <summary>
        /// Null when the message lacks IMessage4.
        /// </summary>
        public uint? number
        {
            get { return (_message as IMessage4)?.Number; }
        }

        public string prefix
        {
            get { return (_message as IMessage4)?.Prefix; }
        }

        public override string ToString() => _message.Text;
    }
}

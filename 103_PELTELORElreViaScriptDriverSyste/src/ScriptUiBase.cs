/*
 * Provides the message and prompt calls shared by both script UIs. Each call resolves a message
 * service and uses the richest overload that the service supports and the arguments need, falling
 * back to plain IMessageService. When process_script_prompts is set, the engine's current service
 * is used, which is the script wrapper while a script runs. Otherwise the original service saved
 * by MessageServiceHandler is used. Results of multi-item prompts are packed into Python tuples
 * through the executor's engine.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PELTELOR.ElreVia.Core;

namespace PELTELOR.ElreVia.ScriptDriverSystem
{
    internal abstract class ScriptUiBase
    {
        internal readonly SystemImpl _system;

        internal ScriptUiBase(SystemImpl system)
        {
            _system = system;
        }

        /// <summary>
        /// When process_script_prompts is off, calls skip the wrapper and go to the saved original,
        /// which is null outside a running script.
        /// </summary>
        IMessageService MessageService
        {
            get
            {
                if(_system.process_script_prompts)
                {
                    return APEnvironment.Engine.MessageService;
                }
                return _system.MessageServiceHandler.OriginalService;
            }
        }

        public void error(string message, string messageKey, params object[] arguments)
        {
            var service = MessageService;
            // A key or arguments select the IMessageService3 overload; a service without it gets
            // only the message text, and the key and arguments are dropped.
            if(!string.IsNullOrEmpty(messageKey) || (arguments != null && arguments.Length > 0))
            {
                if(service is IMessageService3)
                {
                    (service as IMessageService3).Error(message, messageKey, arguments);
                    return;
                }
            }
            service.Error(message);
        }

        public void warning(string message, string messageKey, params object[] arguments)
        {
            var service = MessageService;
            if(!string.IsNullOrEmpty(messageKey) || (arguments != null && arguments.Length > 0))
            {
                if(service is IMessageService3)
                {
                    (service as IMessageService3).Warning(message, messageKey, arguments);
                    return;
                }
            }
            service.Warning(message);
        }

        public void info(string message, string messageKey, params object[] arguments)
        {
            var service = MessageService;
            if(!string.IsNullOrEmpty(messageKey) || (arguments != null && arguments.Length > 0))
            {
                if(service is IMessageService3)
                {
                    (service as IMessageService3).Information(message, messageKey, arguments);
                    return;
                }
            }
            service.Information(message);
        }

        public PromptResult prompt(string message, PromptChoice choice, PromptResult default_result, string store_description, string store_key, string messageKey, params object[] arguments)
        {
            var service = MessageService;
            bool hasKey = !string.IsNullOrWhiteSpace(store_key);
            bool hasArguments = !string.IsNullOrEmpty(messageKey) || (arguments != null && arguments.Length > 0);
            // The two must be both set or both blank. Key set with blank description gives true ==
            // true, which throws; blank key with a description gives false == false, which also
            // throws.
            if(hasKey == string.IsNullOrWhiteSpace(store_description))
                throw new ArgumentException("store_key and store_description must be set both, or none of them!");

            // A message key or arguments take precedence; with a store key as well, the overload
            // that carries both is used.
            if(hasArguments && service is IMessageService3)
            {
                if(hasKey)
                    return (service as IMessageService3).Prompt(message, choice, default_result, store_description, store_key, messageKey, arguments);

                return (service as IMessageService3).Prompt(message, choice, default_result, messageKey, arguments);
            }

            // A store key on a service without IMessageService2 falls through to the plain prompt,
            // so no result is stored.
            if(hasKey && service is IMessageService2)
                return (service as IMessageService2).Prompt(message, choice, default_result, store_description, store_key);

            return service.Prompt(message, choice, default_result);
        }

        public IList<object> select_many(string message, PromptChoice choice, PromptResult defaultresult, IList<object> items, string message_key, params object[] arguments)
        {
            if(items == null)
                throw new ArgumentNullException("items");

            bool hasArguments = !string.IsNullOrEmpty(message_key) || (arguments != null && arguments.Length > 0);
            // An object[] is used as is, and any other list is copied.
            object[] itemArray = items as object[] ?? items.ToArray();
            bool[] selected;
            PromptResult promptResult;
            var service = MessageService;

            if(hasArguments && service is IMessageService3)
                promptResult = (service as IMessageService3).Prompt(message, itemArray, choice, defaultresult, out selected, message_key, arguments);
            else
                promptResult = service.Prompt(message, itemArray, choice, defaultresult, out selected);

            // Returns (result, tuple of one boolean per item, tuple built from the items and their
            // flags).
            return _system.Executor.Engine.CreatePythonTuple(promptResult
                                                            , _system.Executor.Engine.CreatePythonTuple(selected.Select(b => (object)b))
                                                            , _system.Executor.Engine.CreatePythonTuple(new SelectedElementsSequence(itemArray, selected)));
        }

        public IList<object> choose(string message, IList<object> options, int initial_selection, bool cancellable, string messageKey, params object[] arguments)
        {
            if(options == null)
                throw new ArgumentException("options");

            // Options are shown through ToString, but the tuple returned below holds the original
            // option object at the chosen index.
            string[] item_array = options as string[] ?? options.Select(o => o.ToString()).ToArray();
            var service = MessageService;

            if(service is IMessageService4)
            {
                int idx = (service as IMessageService4).MultipleChoicePrompt(message, item_array, initial_selection, cancellable, messageKey, arguments);
                // A non-negative index returns (index, option); any negative index returns (index,
                // null).
                if(idx >= 0)
                    return _system.Executor.Engine.CreatePythonTuple(idx, options[idx]);

                return _system.Executor.Engine.CreatePythonTuple(idx, null);
            }
            // Without IMessageService4 there is no fallback and the call throws.
            throw new NotImplementedException(Resource1.ChooseNeedsIMessageService4);
        }

        public void reset_stored_result(string store_key)
        {
            var service = MessageService;
            // Does nothing when the service lacks IMessageService4.
            if(service is IMessageService4)
            {
                (service as IMessageService2).ResetStoredResult(store_key);
            }
        }
    }
}

/*
 * Wraps a message service that supports custom-control prompts so that such prompts raised while a
 * script runs can be answered by the script side instead of the user. The forwarding flags,
 * logging flags and lookup helpers come from the MessageService5Impl base.
 * PromptWithCustomControls logs the call, then either forwards it, answers it from a stored
 * result, or falls back to the default result.
 */
using System;
using System.Diagnostics.CodeAnalysis;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Messages;

namespace PELTELOR.ElreVia.ScriptDriverSystem
{
    [SuppressMessage("Major Code Smell", "S110:Inheritance tree of classes should not be too deep",
        Justification="Neccessary because of interface extensions of IMessageService by AP.")]
    internal class MessageService6Impl<T>
        : MessageService5Impl<T>, IMessageService6
        where T : IMessageService6
    {
        protected internal MessageService6Impl(T originalService, MessageServiceHandler handler) : base(originalService, handler)
        {
        }

        public PromptResult PromptWithCustomControls(string stMessage, ICustomControlProvider controlProvider,
                                                     PromptChoice choice, PromptResult defaultResult,
                                                     EventHandler detailsClickHandler, EventArgs detailsClickArgs,
                                                     string stMessageKey, params object[] messageArguments)
        {
            LogPromptDetailsWithCustomControl(stMessage, stMessageKey, controlProvider, choice, defaultResult);

            // With AlwaysForwardPrompts set, the original service answers and the handled-prompt
            // log further down is never reached.
            if(AlwaysForwardPrompts)
                return OriginalService.PromptWithCustomControls(stMessage, controlProvider, choice, defaultResult, detailsClickHandler,
                                                                detailsClickArgs, stMessageKey, messageArguments);

            PromptResult promptResult;
            // controlProvider is passed by ref, so the lookup may replace it, and the later
            // forward or log then uses the resulting provider.
            if(!TryGetPromptResultAndCustomControlSelection(stMessageKey, ref controlProvider, out promptResult))
            {
                if(ForwardUnknownPrompts)
                    return OriginalService.PromptWithCustomControls(stMessage, controlProvider, choice, defaultResult, detailsClickHandler,
                                                                    detailsClickArgs, stMessageKey, messageArguments);

                // The key is unknown and forwarding is off, so the caller's defaultResult becomes
                // the answer.
                promptResult = defaultResult;
            }

            if(LogPrompts)
                LogHandledPromptWithCustomControl(Severity.Information, stMessage, controlProvider, promptResult);

            return promptResult;
        }
    }
}

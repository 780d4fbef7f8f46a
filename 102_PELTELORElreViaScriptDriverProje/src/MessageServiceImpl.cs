/*
 * Wraps the engine's current message service while it is installed. The constructor stores the
 * original service and registers the wrapper with APEnvironment.Engine.SetMessageService, and
 * Dispose registers the original again. Every error call, in any overload, is appended to one
 * buffer that ErrorMessage reads. Warnings, information and all prompts pass unchanged to the
 * original service, along with their return values and out selections. The five classes form a
 * chain in which each level adds the members of the next IMessageService interface and tightens
 * the constraint on T, so OriginalService, typed as T, offers those members without casts. Because
 * Dispose restores a fixed service, nested wrappers must be disposed in the reverse order of their
 * creation.
 */
using System;
using System.Text;
using PELTELOR.ElreVia.Core;

namespace PELTELOR.ElreVia.ScriptDriverProjects
{
    /// <summary>
    /// Stands in front of the engine's message service while an import or export runs: errors are
    /// recorded instead of shown, everything else goes to the original service. Dispose puts the
    /// original service back.
    /// </summary>
    internal class MessageServiceImpl<T> : IMessageService, IErrorCatchingMessageService where T : IMessageService
    {
        /// <summary>
        /// Typed as T rather than IMessageService so that each derived level can call the members
        /// its own constraint on T guarantees; set once in the constructor and never replaced.
        /// </summary>
        protected readonly T OriginalService;

        /// <summary>
        /// Holds every error recorded during this wrapper's lifetime; nothing clears it, so
        /// ErrorMessage keeps growing with each error.
        /// </summary>
        private readonly StringBuilder _errors = new StringBuilder();

        internal MessageServiceImpl(T originalService)
        {
            OriginalService = originalService;
            // Registration happens in the base constructor, before any derived constructor body
            // runs. From here on the engine sends its messages to this object, so it must be
            // disposed to hand them back.
            APEnvironment.Engine.SetMessageService(this);
        }

        /// <summary>
        /// All error texts recorded so far, one a line; null while there is none.
        /// </summary>
        public string ErrorMessage
        {
            // Example: after Error("A") and Error("B") this returns "A", a line break and "B",
            // with no trailing break.
            get { return _errors.Length == 0 ? null : _errors.ToString(); }
        }

        /// <summary>
        /// Shared by every error overload, including those of the derived classes; a line break
        /// goes in front of each message except the first, so no empty trailing line appears.
        /// </summary>
        protected void RecordError(string stMessage)
        {
            // Tests the buffer rather than a counter, so a message that appends nothing, such as
            // an empty string, adds no separator and keeps ErrorMessage null if it is the only
            // one.
            if (_errors.Length > 0)
                _errors.AppendLine();
            _errors.Append(stMessage);
        }

        public void Dispose()
        {
            // Sets the stored original back whichever service is registered at this moment;
            // calling it again only registers the same service once more.
            APEnvironment.Engine.SetMessageService(OriginalService);
        }

        public void Error(string stMessage)
        {
            // Errors are only stored; the original service never sees them.
            RecordError(stMessage);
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
            return OriginalService.Prompt(stMessage, choice, defaultResult);
        }

        public PromptResult Prompt(string stMessage, object[] items, PromptChoice choice, PromptResult defaultResult, out bool[] selection)
        {
            // The selection the original service writes to its out parameter is passed straight
            // back to the caller.
            return OriginalService.Prompt(stMessage, items, choice, defaultResult, out selection);
        }
    }

    /// <summary>
    /// Adds the stored-result prompt members of IMessageService2; T must implement that interface,
    /// so the wrapped service is also of that level.
    /// </summary>
    internal class MessageService2Impl<T> : MessageServiceImpl<T>, IMessageService2 where T : IMessageService2
    {
        internal MessageService2Impl(T originalService)
            : base(originalService)
        {
        }

        public PromptResult Prompt(string stMessage, PromptChoice choice, PromptResult defaultResult, string stStoreResultText, string stStoredResultKey)
        {
            // Passes the storage text and key through untouched; the wrapper keeps no stored
            // results of its own.
            return OriginalService.Prompt(stMessage, choice, defaultResult, stStoreResultText, stStoredResultKey);
        }

        public void ResetStoredResult(string stStoredResultKey)
        {
            OriginalService.ResetStoredResult(stStoredResultKey);
        }
    }

    /// <summary>
    /// Adds the keyed overloads of IMessageService3, which carry a message key and format arguments
    /// alongside the text.
    /// </summary>
    internal class MessageService3Impl<T> : MessageService2Impl<T>, IMessageService3 where T : IMessageService3
    {
        internal MessageService3Impl(T originalService)
            : base(originalService)
        {
        }

        public void Error(string stMessage, string stMessageKey, params object[] messageArguments)
        {
            // Only the ready text is recorded; the key and arguments are dropped, so ErrorMessage
            // holds stMessage exactly as passed.
            RecordError(stMessage);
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
            return OriginalService.Prompt(stMessage, choice, defaultResult, stMessageKey, messageArguments);
        }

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
    /// Adds the multiple choice prompt of IMessageService4.
    /// </summary>
    internal class MessageService4Impl<T> : MessageService3Impl<T>, IMessageService4 where T : IMessageService4
    {
        internal MessageService4Impl(T originalService)
            : base(originalService)
        {
        }

        public int MultipleChoicePrompt(string stMessage, string[] options, int nInitialSelection, bool bCancellable, string stMessageKey, params object[] messageArguments)
        {
            // The chosen index comes back from the original service unchanged.
            return OriginalService.MultipleChoicePrompt(stMessage, options, nInitialSelection, bCancellable, stMessageKey, messageArguments);
        }
    }

    /// <summary>
    /// Adds the IMessageService5 overloads that take a details click handler; warnings, information
    /// and prompts keep their handler when forwarded.
    /// </summary>
    internal class MessageService5Impl<T> : MessageService4Impl<T>, IMessageService5 where T : IMessageService5
    {
        internal MessageService5Impl(T originalService)
            : base(originalService)
        {
        }

        public void ErrorWithDetails(string stMessage, EventHandler detailsClickHandler, EventArgs detailsClickArgs)
        {
            // The details handler and its arguments are neither stored nor invoked, so a recorded
            // error keeps only its text.
            RecordError(stMessage);
        }

        public void ErrorWithDetails(string stMessage, EventHandler detailsClickHandler, EventArgs detailsClickArgs, string stMessageKey, params object[] messageArguments)
        {
            RecordError(stMessage);
        }

        public void WarningWithDetails(string stMessage, EventHandler detailsClickHandler, EventArgs detailsClickArgs)
        {
            OriginalService.WarningWithDetails(stMessage, detailsClickHandler, detailsClickArgs);
        }

        public void WarningWithDetails(string stMessage, EventHandler detailsClickHandler, EventArgs detailsClickArgs, string stMessageKey, params object[] messageArguments)
        {
            OriginalService.WarningWithDetails(stMessage, detailsClickHandler, detailsClickArgs, stMessageKey, messageArguments);
        }

        public void InformationWithDetails(string stMessage, EventHandler detailsClickHandler, EventArgs detailsClickArgs)
        {
            OriginalService.InformationWithDetails(stMessage, detailsClickHandler, detailsClickArgs);
        }

        public void InformationWithDetails(string stMessage, EventHandler detailsClickHandler, EventArgs detailsClickArgs, string stMessageKey, params object[] messageArguments)
        {
            OriginalService.InformationWithDetails(stMessage, detailsClickHandler, detailsClickArgs, stMessageKey, messageArguments);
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

        public int MultipleChoicePromptWithDetails(string stMessage, string[] options, int nInitialSelection, bool bCancellable, EventHandler detailsClickHandler, EventArgs detailsClickArgs, string stMessageKey, params object[] messageArguments)
        {
            return OriginalService.MultipleChoicePromptWithDetails(stMessage, options, nInitialSelection, bCancellable, detailsClickHandler, detailsClickArgs, stMessageKey, messageArguments);
        }
    }
}

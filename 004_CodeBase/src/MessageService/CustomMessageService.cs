/*
 * Adapts the host frame's message service into an object of this program's own type: the
 * constructor captures the frame's service once as IMessageService6, and every interface member
 * then forwards its arguments unchanged to that instance and returns its result unchanged. No
 * member adds state, checks or side effects of its own. Every member is virtual, so a subclass can
 * override only the calls it wants to change, and the rest keep the default behaviour. The frame
 * must be available when an instance is constructed.
 */
namespace CodeBase.MessageService
{
    using System.Diagnostics.CodeAnalysis;
    using PELTELOR.ElreVia.Core;

    /// <inheritdoc/>
    public class CustomMessageService : IMessageService6
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="CustomMessageService"/> class.
        /// </summary>
        public CustomMessageService()
        {
            // The explicit cast throws InvalidCastException at construction if the frame's service
            // does not implement IMessageService6, so a wrong host fails here and not on the first
            // message. The service is read only once, so if the frame's MessageService changes
            // later, this instance keeps using the one captured here.
            this.DefaultMessageService = (IMessageService6)AP.Deps.Engine.Frame.MessageService;
        }

        /// <summary>
        /// Gets the default <see cref="IMessageService6"/>.
        /// </summary>
        public IMessageService6 DefaultMessageService { get; private set; }

        /// <summary>
        /// The member names come from IMessageService6, so the analyzer warning about identifiers
        /// that match language keywords is suppressed here and on the other Error overload.
        /// </summary>
        [SuppressMessage("Microsoft.Naming", "CA1716:IdentifiersShouldNotMatchKeywords", Justification = "I can't change that.")]
        public virtual void Error(string stMessage, string stMessageKey, params object[] messageArguments)
        {
            // Passing messageArguments on as an array does not wrap it again, so the default
            // service receives exactly the arguments the caller gave. A null array passed
            // explicitly also arrives as null.
            this.DefaultMessageService.Error(stMessage, stMessageKey, messageArguments);
        }

        /// <summary>
        /// Error has a keyed overload and an unkeyed one. A subclass that changes error handling
        /// must override both, or messages sent through the other overload go straight to the
        /// default service.
        /// </summary>
        [SuppressMessage("Microsoft.Naming", "CA1716:IdentifiersShouldNotMatchKeywords", Justification = "I can't change that.")]
        public virtual void Error(string stMessage)
        {
            // Only the text is forwarded. No key or arguments are added, so this overload is not
            // the same as calling the keyed one with empty values.
            this.DefaultMessageService.Error(stMessage);
        }

        /// <summary>
        /// The details handler and its arguments are passed on without being called or checked, so
        /// the default service decides when, and whether, the handler runs.
        /// </summary>
        public virtual void ErrorWithDetails(string stMessage, System.EventHandler detailsClickHandler, System.EventArgs detailsClickArgs)
        {
            this.DefaultMessageService.ErrorWithDetails(stMessage, detailsClickHandler, detailsClickArgs);
        }

        /// <summary>
        /// The keyed form combines the details callback with a message key and arguments. All five
        /// values are forwarded in the same order they arrive.
        /// </summary>
        public virtual void ErrorWithDetails(string stMessage, System.EventHandler detailsClickHandler, System.EventArgs detailsClickArgs, string stMessageKey, params object[] messageArguments)
        {
            this.DefaultMessageService.ErrorWithDetails(stMessage, detailsClickHandler, detailsClickArgs, stMessageKey, messageArguments);
        }

        public virtual void Information(string stMessage, string stMessageKey, params object[] messageArguments)
        {
            // The caller's message key goes to the default service as given; this class does not
            // look up or format message text itself.
            this.DefaultMessageService.Information(stMessage, stMessageKey, messageArguments);
        }

        public virtual void Information(string stMessage)
        {
            this.DefaultMessageService.Information(stMessage);
        }

        public virtual void InformationWithDetails(string stMessage, System.EventHandler detailsClickHandler, System.EventArgs detailsClickArgs)
        {
            this.DefaultMessageService.InformationWithDetails(stMessage, detailsClickHandler, detailsClickArgs);
        }

        public virtual void InformationWithDetails(string stMessage, System.EventHandler detailsClickHandler, System.EventArgs detailsClickArgs, string stMessageKey, params object[] messageArguments)
        {
            this.DefaultMessageService.InformationWithDetails(stMessage, detailsClickHandler, detailsClickArgs, stMessageKey, messageArguments);
        }

        /// <summary>
        /// The returned index is whatever the default service reports. The initial selection and
        /// the cancellable flag are passed through without range checks against options.
        /// </summary>
        public virtual int MultipleChoicePrompt(string stMessage, string[] options, int nInitialSelection, bool bCancellable, string stMessageKey, params object[] messageArguments)
        {
            return this.DefaultMessageService.MultipleChoicePrompt(stMessage, options, nInitialSelection, bCancellable, stMessageKey, messageArguments);
        }

        public virtual int MultipleChoicePromptWithDetails(string stMessage, string[] options, int nInitialSelection, bool bCancellable, System.EventHandler detailsClickHandler, System.EventArgs detailsClickArgs, string stMessageKey, params object[] messageArguments)
        {
            // Like the plain prompt, but with a details callback. Any result the default service
            // reserves for cancellation is passed back unchanged.
            return this.DefaultMessageService.MultipleChoicePromptWithDetails(stMessage, options, nInitialSelection, bCancellable, detailsClickHandler, detailsClickArgs, stMessageKey, messageArguments);
        }

        public virtual PromptResult Prompt(string stMessage, PromptChoice choice, PromptResult defaultResult, string stMessageKey, params object[] messageArguments)
        {
            return this.DefaultMessageService.Prompt(stMessage, choice, defaultResult, stMessageKey, messageArguments);
        }

        public virtual PromptResult Prompt(string stMessage, object[] items, PromptChoice choice, PromptResult defaultResult, out bool[] selection, string stMessageKey, params object[] messageArguments)
        {
            // The out array selection is assigned only by the forwarded call, so its length and
            // contents are whatever the default service produces for items.
            return this.DefaultMessageService.Prompt(stMessage, items, choice, defaultResult, out selection, stMessageKey, messageArguments);
        }

        public virtual PromptResult Prompt(string stMessage, PromptChoice choice, PromptResult defaultResult, string stStoreResultText, string stStoredResultKey, string stMessageKey, params object[] messageArguments)
        {
            // The stored-result text and key are forwarded together, so any remembering of the
            // user's answer happens inside the default service and is not handled in this class.
            return this.DefaultMessageService.Prompt(stMessage, choice, defaultResult, stStoreResultText, stStoredResultKey, stMessageKey, messageArguments);
        }

        public virtual PromptResult Prompt(string stMessage, PromptChoice choice, PromptResult defaultResult, string stStoreResultText, string stStoredResultKey)
        {
            // Same as the keyed stored-result prompt, but without a message key or arguments.
            return this.DefaultMessageService.Prompt(stMessage, choice, defaultResult, stStoreResultText, stStoredResultKey);
        }

        public virtual PromptResult Prompt(string stMessage, PromptChoice choice, PromptResult defaultResult)
        {
            // This is the shortest Prompt overload. Overriding only this one leaves the other
            // Prompt overloads still going to the default service.
            return this.DefaultMessageService.Prompt(stMessage, choice, defaultResult);
        }

        public virtual PromptResult Prompt(string stMessage, object[] items, PromptChoice choice, PromptResult defaultResult, out bool[] selection)
        {
            return this.DefaultMessageService.Prompt(stMessage, items, choice, defaultResult, out selection);
        }

        /// <summary>
        /// Like the other members this one is virtual, so a subclass can replace it by
        /// override. Hiding it with new only takes effect through this class's own type.
        /// </summary>
        public virtual PromptResult PromptWithCustomControls(string stMessage, ICustomControlProvider controlProvider, PromptChoice choice, PromptResult defaultResult, System.EventHandler detailsClickHandler, System.EventArgs detailsClickArgs, string stMessageKey, params object[] messageArguments)
        {
            // The control provider is handed over without being used here, so creating and reading
            // its controls is entirely up to the default service.
            return this.DefaultMessageService.PromptWithCustomControls(stMessage, controlProvider, choice, defaultResult, detailsClickHandler, detailsClickArgs, stMessageKey, messageArguments);
        }

        public virtual PromptResult PromptWithDetails(string stMessage, PromptChoice choice, PromptResult defaultResult, System.EventHandler detailsClickHandler, System.EventArgs detailsClickArgs)
        {
            return this.DefaultMessageService.PromptWithDetails(stMessage, choice, defaultResult, detailsClickHandler, detailsClickArgs);
        }

        public virtual PromptResult PromptWithDetails(string stMessage, object[] items, PromptChoice choice, PromptResult defaultResult, out bool[] selection, System.EventHandler detailsClickHandler, System.EventArgs detailsClickArgs)
        {
            // Combines an item selection with a details callback. selection is assigned by the
            // forwarded call just as in the plain item prompt.
            return this.DefaultMessageService.PromptWithDetails(stMessage, items, choice, defaultResult, out selection, detailsClickHandler, detailsClickArgs);
        }

        public virtual PromptResult PromptWithDetails(string stMessage, PromptChoice choice, PromptResult defaultResult, string stStoreResultText, string stStoredResultKey, System.EventHandler detailsClickHandler, System.EventArgs detailsClickArgs)
        {
            // Combines the stored-result key with a details callback. Both are forwarded
            // unchanged.
            return this.DefaultMessageService.PromptWithDetails(stMessage, choice, defaultResult, stStoreResultText, stStoredResultKey, detailsClickHandler, detailsClickArgs);
        }

        public virtual PromptResult PromptWithDetails(string stMessage, PromptChoice choice, PromptResult defaultResult, System.EventHandler detailsClickHandler, System.EventArgs detailsClickArgs, string stMessageKey, params object[] messageArguments)
        {
            return this.DefaultMessageService.PromptWithDetails(stMessage, choice, defaultResult, detailsClickHandler, detailsClickArgs, stMessageKey, messageArguments);
        }

        public virtual PromptResult PromptWithDetails(string stMessage, object[] items, PromptChoice choice, PromptResult defaultResult, out bool[] selection, System.EventHandler detailsClickHandler, System.EventArgs detailsClickArgs, string stMessageKey, params object[] messageArguments)
        {
            // This is the widest PromptWithDetails overload, with items, details, message key and
            // arguments. The order of the arguments matches the interface signature exactly.
            return this.DefaultMessageService.PromptWithDetails(stMessage, items, choice, defaultResult, out selection, detailsClickHandler, detailsClickArgs, stMessageKey, messageArguments);
        }

        public virtual PromptResult PromptWithDetails(string stMessage, PromptChoice choice, PromptResult defaultResult, string stStoreResultText, string stStoredResultKey, System.EventHandler detailsClickHandler, System.EventArgs detailsClickArgs, string stMessageKey, params object[] messageArguments)
        {
            return this.DefaultMessageService.PromptWithDetails(stMessage, choice, defaultResult, stStoreResultText, stStoredResultKey, detailsClickHandler, detailsClickArgs, stMessageKey, messageArguments);
        }

        public virtual void ResetStoredResult(string stStoredResultKey)
        {
            // The key is forwarded unchanged. It is the same kind of string passed as
            // stStoredResultKey to the Prompt and PromptWithDetails overloads.
            this.DefaultMessageService.ResetStoredResult(stStoredResultKey);
        }

        public virtual void Warning(string stMessage, string stMessageKey, params object[] messageArguments)
        {
            // Warnings follow the same keyed and unkeyed split as Error and Information.
            // Overriding one overload does not affect the others.
            this.DefaultMessageService.Warning(stMessage, stMessageKey, messageArguments);
        }

        public virtual void Warning(string stMessage)
        {
            this.DefaultMessageService.Warning(stMessage);
        }

        public virtual void WarningWithDetails(string stMessage, System.EventHandler detailsClickHandler, System.EventArgs detailsClickArgs)
        {
            // The details handler is forwarded without being called, the same as in the error and
            // information variants.
            this.DefaultMessageService.WarningWithDetails(stMessage, detailsClickHandler, detailsClickArgs);
        }

        public virtual void WarningWithDetails(string stMessage, System.EventHandler detailsClickHandler, System.EventArgs detailsClickArgs, string stMessageKey, params object[] messageArguments)
        {
            // This keyed details variant forwards all five values in the order the interface
            // declares them.
            this.DefaultMessageService.WarningWithDetails(stMessage, detailsClickHandler, detailsClickArgs, stMessageKey, messageArguments);
        }
    }
}

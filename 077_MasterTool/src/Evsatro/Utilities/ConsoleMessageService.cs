/*
 * Answers every message and prompt of IMessageService6 on the console without ever reading input:
 * errors and warnings go to standard error, information and prompt texts to standard output. All
 * keyed, with-details, stored-result and custom-control overloads forward to Error, Warning,
 * Information, the basic Prompt or MultipleChoicePrompt, so the output form of each kind is set in
 * those few methods. Every prompt returns at once with the answer the caller supplied as its
 * default.
 */
using System;
using PELTELOR.ElreVia.Core;

namespace Evsatro.Utilities
{
    /// <summary>
    /// The message service of the console mode: errors go to standard error, information to standard output.
    /// </summary>
    public class ConsoleMessageService : IMessageService6
    {
        /// <summary>
        /// Writes the message as one line; every Error overload ends here.
        /// </summary>
        public void Error(string stMessage)
        {
            Console.Error.WriteLine(stMessage);
        }

        public void Information(string stMessage)
        {
            // Standard output, so information stays apart from errors and warnings when the two
            // streams are redirected.
            Console.WriteLine(stMessage);
        }

        public void Warning(string stMessage)
        {
            // Warnings share standard error with errors and get no prefix, so the two cannot be
            // told apart in the output.
            Console.Error.WriteLine(stMessage);
        }

        /// <summary>
        /// The console asks nothing: a prompt is written out and gets its default answer.
        /// </summary>
        public PromptResult Prompt(string stMessage, PromptChoice choice, PromptResult defaultResult)
        {
            // The question is still echoed so the output shows what was asked, though no answer is
            // read.
            Console.WriteLine(stMessage);
            // Unattended callers thus decide the outcome through the default they pass; nothing
            // here checks it against choice.
            return defaultResult;
        }

        public PromptResult Prompt(string stMessage, object[] items, PromptChoice choice, PromptResult defaultResult, out bool[] selection)
        {
            // One false per item, so nothing is selected; null items give an empty array instead
            // of null, e.g. three items give {false, false, false}.
            selection = new bool[items == null ? 0 : items.Length];
            // Delegates to the basic Prompt, which prints the message and returns the default; the
            // items themselves are not printed.
            return Prompt(stMessage, choice, defaultResult);
        }

        // The keyed and with-details forms print as the plain ones; their keys, arguments and details are not shown.
        public void Error(string stMessage, string stMessageKey, params object[] messageArguments) => Error(stMessage);

        public void Warning(string stMessage, string stMessageKey, params object[] messageArguments) => Warning(stMessage);

        public void Information(string stMessage, string stMessageKey, params object[] messageArguments) => Information(stMessage);

        public void ErrorWithDetails(string stMessage, EventHandler detailsClickHandler, EventArgs detailsClickArgs) => Error(stMessage);

        public void WarningWithDetails(string stMessage, EventHandler detailsClickHandler, EventArgs detailsClickArgs) => Warning(stMessage);

        public void InformationWithDetails(string stMessage, EventHandler detailsClickHandler, EventArgs detailsClickArgs) => Information(stMessage);

        public void ErrorWithDetails(string stMessage, EventHandler detailsClickHandler, EventArgs detailsClickArgs, string stMessageKey, params object[] messageArguments) => Error(stMessage);

        public void WarningWithDetails(string stMessage, EventHandler detailsClickHandler, EventArgs detailsClickArgs, string stMessageKey, params object[] messageArguments) => Warning(stMessage);

        public void InformationWithDetails(string stMessage, EventHandler detailsClickHandler, EventArgs detailsClickArgs, string stMessageKey, params object[] messageArguments) => Information(stMessage);

        /// <summary>
        /// Nothing is stored under the key, so each call prints again and returns the default
        /// again.
        /// </summary>
        public PromptResult Prompt(string stMessage, PromptChoice choice, PromptResult defaultResult, string stStoreResultText, string stStoredResultKey) => Prompt(stMessage, choice, defaultResult);

        /// <summary>
        /// Nothing is ever stored, so there is nothing to reset.
        /// </summary>
        public void ResetStoredResult(string stStoredResultKey)
        {
        }

        public PromptResult Prompt(string stMessage, PromptChoice choice, PromptResult defaultResult, string stMessageKey, params object[] messageArguments) => Prompt(stMessage, choice, defaultResult);

        /// <summary>
        /// The out selection comes from the items overload above, so it still has one false per
        /// item.
        /// </summary>
        public PromptResult Prompt(string stMessage, object[] items, PromptChoice choice, PromptResult defaultResult, out bool[] selection, string stMessageKey, params object[] messageArguments) => Prompt(stMessage, items, choice, defaultResult, out selection);

        public PromptResult Prompt(string stMessage, PromptChoice choice, PromptResult defaultResult, string stStoreResultText, string stStoredResultKey, string stMessageKey, params object[] messageArguments) => Prompt(stMessage, choice, defaultResult);

        public PromptResult PromptWithDetails(string stMessage, PromptChoice choice, PromptResult defaultResult, EventHandler detailsClickHandler, EventArgs detailsClickArgs) => Prompt(stMessage, choice, defaultResult);

        public PromptResult PromptWithDetails(string stMessage, object[] items, PromptChoice choice, PromptResult defaultResult, out bool[] selection, EventHandler detailsClickHandler, EventArgs detailsClickArgs) => Prompt(stMessage, items, choice, defaultResult, out selection);

        public PromptResult PromptWithDetails(string stMessage, PromptChoice choice, PromptResult defaultResult, string stStoreResultText, string stStoredResultKey, EventHandler detailsClickHandler, EventArgs detailsClickArgs) => Prompt(stMessage, choice, defaultResult);

        public PromptResult PromptWithDetails(string stMessage, PromptChoice choice, PromptResult defaultResult, EventHandler detailsClickHandler, EventArgs detailsClickArgs, string stMessageKey, params object[] messageArguments) => Prompt(stMessage, choice, defaultResult);

        public PromptResult PromptWithDetails(string stMessage, object[] items, PromptChoice choice, PromptResult defaultResult, out bool[] selection, EventHandler detailsClickHandler, EventArgs detailsClickArgs, string stMessageKey, params object[] messageArguments) => Prompt(stMessage, items, choice, defaultResult, out selection);

        public PromptResult PromptWithDetails(string stMessage, PromptChoice choice, PromptResult defaultResult, string stStoreResultText, string stStoredResultKey, EventHandler detailsClickHandler, EventArgs detailsClickArgs, string stMessageKey, params object[] messageArguments) => Prompt(stMessage, choice, defaultResult);

        /// <summary>
        /// A choice among options is written out and gets its initial selection.
        /// </summary>
        public int MultipleChoicePrompt(string stMessage, string[] options, int nInitialSelection, bool bCancellable, string stMessageKey, params object[] messageArguments)
        {
            // Only the message is printed; the options are not listed.
            Console.WriteLine(stMessage);
            // The caller's initial index comes back unchanged, whether or not it lies inside
            // options, and bCancellable has no effect.
            return nInitialSelection;
        }

        /// <summary>
        /// The details handler is never invoked; the call reduces to MultipleChoicePrompt.
        /// </summary>
        public int MultipleChoicePromptWithDetails(string stMessage, string[] options, int nInitialSelection, bool bCancellable, EventHandler detailsClickHandler, EventArgs detailsClickArgs, string stMessageKey, params object[] messageArguments) => MultipleChoicePrompt(stMessage, options, nInitialSelection, bCancellable, stMessageKey, messageArguments);

        /// <summary>
        /// The control provider is not asked for any control; this reduces to the basic Prompt.
        /// </summary>
        public PromptResult PromptWithCustomControls(string stMessage, ICustomControlProvider controlProvider, PromptChoice choice, PromptResult defaultResult, EventHandler detailsClickHandler, EventArgs detailsClickArgs, string stMessageKey, params object[] messageArguments) => Prompt(stMessage, choice, defaultResult);
    }
}

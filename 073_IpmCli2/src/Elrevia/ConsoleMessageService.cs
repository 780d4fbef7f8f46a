/*
 * Console version of the platform's message service, handed to the engine by ElreviaHelper.
 * Errors, warnings and information go to standard error with a prefix, and only errors set
 * HasError. Because Silent is always true, every prompt returns the default it was given. A
 * multiple-choice prompt returns the initial selection, and a prompt with items marks none of
 * them. Message keys, format arguments and detail handlers are ignored by all overloads.
 */
using System;

using PELTELOR.ElreVia;
using PELTELOR.ElreVia.Core;

namespace IpmCli2.Elrevia
{
    public class ConsoleMessageService : IMessageService5, ISilencableMessageService
    {
        /// <summary>
        /// Set by the first error and never cleared, so it covers everything reported through this
        /// instance. ElreviaHelper keeps one shared instance.
        /// </summary>
        public bool HasError { get; private set; }

        #region IMessageService5 Members
        public bool Silent
        {
            get { return true; }
            // Leaving silent mode is not supported, so the setter throws.
            set { throw new NotImplementedException(); }
        }

        /// <summary>
        /// messageArguments are not formatted into the text; only stMessage is printed.
        /// </summary>
        public void Error(string stMessage, string stMessageKey, params object[] messageArguments) => Error(stMessage);

        public void Error(string stMessage)
        {
            HasError = true;
            Console.Error.WriteLine("error: " + stMessage);
        }

        public void ErrorWithDetails(string stMessage, EventHandler detailsClickHandler, EventArgs detailsClickArgs) => Error(stMessage);

        public void ErrorWithDetails(string stMessage, EventHandler detailsClickHandler, EventArgs detailsClickArgs, string stMessageKey, params object[] messageArguments) => Error(stMessage);

        public void Information(string stMessage, string stMessageKey, params object[] messageArguments) => Information(stMessage);

        /// <summary>
        /// Information also goes to standard error rather than standard output, and it leaves
        /// HasError unchanged.
        /// </summary>
        public void Information(string stMessage) => Console.Error.WriteLine("info: " + stMessage);

        public void InformationWithDetails(string stMessage, EventHandler detailsClickHandler, EventArgs detailsClickArgs) => Information(stMessage);

        public void InformationWithDetails(string stMessage, EventHandler detailsClickHandler, EventArgs detailsClickArgs, string stMessageKey, params object[] messageArguments) => Information(stMessage);

        /// <summary>
        /// With Silent fixed at true, nInitialSelection is returned as is, without checking it
        /// against options.
        /// </summary>
        public int MultipleChoicePrompt(string stMessage, string[] options, int nInitialSelection, bool bCancellable, string stMessageKey, params object[] messageArguments)
        {
            if (Silent)
                return nInitialSelection;
            else
                throw new NotImplementedException();
        }

        /// <summary>
        /// The detail handlers are dropped and the call is answered as a plain multiple-choice
        /// prompt.
        /// </summary>
        public int MultipleChoicePromptWithDetails(string stMessage, string[] options, int nInitialSelection, bool bCancellable, EventHandler detailsClickHandler, EventArgs detailsClickArgs, string stMessageKey, params object[] messageArguments) =>
            MultipleChoicePrompt(stMessage, options, nInitialSelection, bCancellable, stMessageKey, messageArguments);

        public PromptResult Prompt(string stMessage, PromptChoice choice, PromptResult defaultResult, string stMessageKey, params object[] messageArguments) => Prompt(stMessage, choice, defaultResult);

        public PromptResult Prompt(string stMessage, object[] items, PromptChoice choice, PromptResult defaultResult, out bool[] selection, string stMessageKey, params object[] messageArguments) => Prompt(stMessage, items, choice, defaultResult, out selection);

        /// <summary>
        /// The stored-result text and key are unused, so nothing is remembered between prompts.
        /// </summary>
        public PromptResult Prompt(string stMessage, PromptChoice choice, PromptResult defaultResult, string stStoreResultText, string stStoredResultKey, string stMessageKey, params object[] messageArguments) => Prompt(stMessage, choice, defaultResult);

        public PromptResult Prompt(string stMessage, PromptChoice choice, PromptResult defaultResult, string stStoreResultText, string stStoredResultKey) =>  Prompt(stMessage, choice, defaultResult);

        /// <summary>
        /// All the other prompt overloads end here, so defaultResult is the answer to every prompt.
        /// </summary>
        public PromptResult Prompt(string stMessage, PromptChoice choice, PromptResult defaultResult)
        {
            if (Silent)
                return defaultResult;
            else
                throw new NotImplementedException();
        }

        public PromptResult Prompt(string stMessage, object[] items, PromptChoice choice, PromptResult defaultResult, out bool[] selection)
        {
            // A fresh all-false array with one flag per item, so callers can index it by item
            // position.
            selection = new bool[items.Length];
            return Prompt(stMessage, choice, defaultResult);
        }

        public PromptResult PromptWithDetails(string stMessage, PromptChoice choice, PromptResult defaultResult, EventHandler detailsClickHandler, EventArgs detailsClickArgs) => Prompt(stMessage, choice, defaultResult);

        public PromptResult PromptWithDetails(string stMessage, object[] items, PromptChoice choice, PromptResult defaultResult, out bool[] selection, EventHandler detailsClickHandler, EventArgs detailsClickArgs) => Prompt(stMessage, items, choice, defaultResult, out selection);

        public PromptResult PromptWithDetails(string stMessage, PromptChoice choice, PromptResult defaultResult, string stStoreResultText, string stStoredResultKey, EventHandler detailsClickHandler, EventArgs detailsClickArgs) => Prompt(stMessage, choice, defaultResult);

        public PromptResult PromptWithDetails(string stMessage, PromptChoice choice, PromptResult defaultResult, EventHandler detailsClickHandler, EventArgs detailsClickArgs, string stMessageKey, params object[] messageArguments) => Prompt(stMessage, choice, defaultResult);

        public PromptResult PromptWithDetails(string stMessage, object[] items, PromptChoice choice, PromptResult defaultResult, out bool[] selection, EventHandler detailsClickHandler, EventArgs detailsClickArgs, string stMessageKey, params object[] messageArguments) => Prompt(stMessage, items, choice, defaultResult, out selection);

        public PromptResult PromptWithDetails(string stMessage, PromptChoice choice, PromptResult defaultResult, string stStoreResultText, string stStoredResultKey, EventHandler detailsClickHandler, EventArgs detailsClickArgs, string stMessageKey, params object[] messageArguments) => Prompt(stMessage, choice, defaultResult);

        /// <summary>
        /// Stored results are never kept, and resetting one throws.
        /// </summary>
        public void ResetStoredResult(string stStoredResultKey) => throw new NotImplementedException();

        public void Warning(string stMessage, string stMessageKey, params object[] messageArguments) => Warning(stMessage);

        /// <summary>
        /// Like Information, a warning does not set HasError.
        /// </summary>
        public void Warning(string stMessage) => Console.Error.WriteLine("warn: " + stMessage);

        public void WarningWithDetails(string stMessage, EventHandler detailsClickHandler, EventArgs detailsClickArgs) => Warning(stMessage);

        public void WarningWithDetails(string stMessage, EventHandler detailsClickHandler, EventArgs detailsClickArgs, string stMessageKey, params object[] messageArguments) => Warning(stMessage);
        #endregion
    }
}

/*
 * Adds a keyed single-choice prompt that returns an index into options. It follows the same
 * sequence as the other keyed prompts: log the request, forward when AlwaysForwardPrompts is set,
 * otherwise look up a choice for the key, and forward an unknown key only when
 * ForwardUnknownPrompts is set.
 */
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.ScriptEngine.Exceptions;

namespace PELTELOR.ElreVia.ScriptDriverSystem
{
	/// <summary>
	/// Represents the message service, which is available to python scripts through "System.MessageService". This service
	/// provides methods for querying messages and for issueing message boxes.
	/// </summary>
	internal class MessageService4Impl<T> : MessageService3Impl<T>, IMessageService4 where T : IMessageService4
	{
		protected internal MessageService4Impl(T originalservice, MessageServiceHandler handler)
			: base(originalservice, handler)
		{
		}

		#region IMessageService4

		public int MultipleChoicePrompt(string stMessage, string[] options, int nInitialSelection, bool bCancellable, string stMessageKey, params object[] messageArguments)
		{
			LogPromptDetailsWithSelectSingle(stMessage, stMessageKey, options, nInitialSelection);

			int selectedIndex;
			if (this.AlwaysForwardPrompts)
			{
				return this.OriginalService.MultipleChoicePrompt(stMessage, options, nInitialSelection, bCancellable, stMessageKey, messageArguments);
			}
			
			// Example: with three options, nInitialSelection 1, no registered choice and no
			// forwarding, the method returns 1. The initial selection is returned as given, with
			// no range check in this method.
			if (!TryGetChoice(stMessageKey, options, out selectedIndex))
			{
				if (this.ForwardUnknownPrompts)
				{
					return this.OriginalService.MultipleChoicePrompt(stMessage, options, nInitialSelection, bCancellable, stMessageKey, messageArguments);
				}
				selectedIndex = nInitialSelection;
			}

			if (this.LogPrompts)
			{
				this.LogHandledPromptWithSelectSingle(Severity.Information, stMessage, options, selectedIndex);
			}
			return selectedIndex;
		}

		#endregion
	}
}

/*
 * Adds the "with details" variants, which carry an EventHandler and EventArgs for a details
 * action, in unkeyed and keyed forms. The unkeyed forms cannot look anything up. Either forwarding
 * flag sends them to OriginalService; otherwise they return OK or defaultResult. The keyed forms
 * use the same log, forward-always, look-up, forward-unknown and fallback order as the keyed
 * methods of the base wrappers. On every handled path the details handler is only passed along
 * when forwarding and is not called by this class, so a handled message produces only a log entry.
 */
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.ScriptEngine.Exceptions;
using System;

namespace PELTELOR.ElreVia.ScriptDriverSystem
{
	/// <summary>
	/// Represents the message service, which is available to python scripts through "System.MessageService". This service
	/// provides methods for querying messages and for issueing message boxes.
	/// </summary>
	internal class MessageService5Impl<T> : MessageService4Impl<T>, IMessageService5 where T : IMessageService5
	{
		/// <summary>
		/// Passes the wrapped service and handler to the base; this level adds no fields.
		/// </summary>
		protected internal MessageService5Impl(T originalservice, MessageServiceHandler handler)
			: base(originalservice, handler)
		{
		}

		#region IMessageService5

		/// <summary>
		/// With no key to look up, either flag forwards the call; otherwise detailsClickHandler is
		/// not used and the message reaches only the log.
		/// </summary>
		public void ErrorWithDetails(string stMessage, EventHandler detailsClickHandler, EventArgs detailsClickArgs)
		{
			LogPromptDetails(stMessage, null, PromptChoice.OK, PromptResult.OK, null);
			if (this.AlwaysForwardPrompts || this.ForwardUnknownPrompts)
			{
				this.OriginalService.ErrorWithDetails(stMessage, detailsClickHandler, detailsClickArgs);
				return;
			}

			if (this.LogPrompts)
			{
				this.LogHandledPrompt(Severity.Error, stMessage, PromptResult.OK);
			}
		}

		/// <summary>
		/// Same sequence as ErrorWithDetails, logged with Warning severity.
		/// </summary>
		public void WarningWithDetails(string stMessage, EventHandler detailsClickHandler, EventArgs detailsClickArgs)
		{
			LogPromptDetails(stMessage, null, PromptChoice.OK, PromptResult.OK, null);
			if (this.AlwaysForwardPrompts || this.ForwardUnknownPrompts)
			{
				this.OriginalService.WarningWithDetails(stMessage, detailsClickHandler, detailsClickArgs);
				return;
			}

			if (this.LogPrompts)
			{
				this.LogHandledPrompt(Severity.Warning, stMessage, PromptResult.OK);
			}
		}

		/// <summary>
		/// Same sequence as ErrorWithDetails, logged with Information severity.
		/// </summary>
		public void InformationWithDetails(string stMessage, EventHandler detailsClickHandler, EventArgs detailsClickArgs)
		{
			LogPromptDetails(stMessage, null, PromptChoice.OK, PromptResult.OK, null);
			if (this.AlwaysForwardPrompts || this.ForwardUnknownPrompts)
			{
				this.OriginalService.InformationWithDetails(stMessage, detailsClickHandler, detailsClickArgs);
				return;
			}

			if (this.LogPrompts)
			{
				this.LogHandledPrompt(Severity.Information, stMessage, PromptResult.OK);
			}
		}

		/// <summary>
		/// When not forwarded, the result is defaultResult regardless of choice, because there is
		/// no key for a lookup.
		/// </summary>
		public PromptResult PromptWithDetails(string stMessage, PromptChoice choice, PromptResult defaultResult, EventHandler detailsClickHandler, EventArgs detailsClickArgs)
		{
			LogPromptDetails(stMessage, null, choice, defaultResult, null);

			if (this.AlwaysForwardPrompts || this.ForwardUnknownPrompts)
			{
				return this.OriginalService.PromptWithDetails(stMessage, choice, defaultResult, detailsClickHandler, detailsClickArgs);
			}

			if (this.LogPrompts)
			{
				this.LogHandledPrompt(Severity.Information, stMessage, defaultResult);
			}
			return defaultResult;
		}

		/// <summary>
		/// This overload forwards regardless of AlwaysForwardPrompts and ForwardUnknownPrompts,
		/// since it has no key from which to build selection; only the logging happens here.
		/// </summary>
		public PromptResult PromptWithDetails(string stMessage, object[] items, PromptChoice choice, PromptResult defaultResult, out bool[] selection, EventHandler detailsClickHandler, EventArgs detailsClickArgs)
		{
			LogPromptDetailsWithSelectMany(stMessage, null, items, choice, defaultResult);
			return this.OriginalService.PromptWithDetails(stMessage, items, choice, defaultResult, out selection, detailsClickHandler, detailsClickArgs);
		}

		/// <summary>
		/// Storage arguments reach only the wrapped service; a handled call logs stStoredResultKey
		/// and returns defaultResult without storing anything.
		/// </summary>
		public PromptResult PromptWithDetails(string stMessage, PromptChoice choice, PromptResult defaultResult, string stStoreResultText, string stStoredResultKey, EventHandler detailsClickHandler, EventArgs detailsClickArgs)
		{
			LogPromptDetails(stMessage, null, choice, defaultResult, stStoredResultKey);
			if (this.AlwaysForwardPrompts || this.ForwardUnknownPrompts)
			{
				return this.OriginalService.PromptWithDetails(stMessage, choice, defaultResult, stStoreResultText, stStoredResultKey, detailsClickHandler, detailsClickArgs);
			}

			if (this.LogPrompts)
			{
				this.LogHandledPrompt(Severity.Information, stMessage, defaultResult);
			}
			return defaultResult;
		}

		/// <summary>
		/// Same decision order as the keyed Error in MessageService3Impl; the details handler and
		/// arguments are only passed along on the two forwarding paths.
		/// </summary>
		public void ErrorWithDetails(string stMessage, EventHandler detailsClickHandler, EventArgs detailsClickArgs, string stMessageKey, params object[] messageArguments)
		{
			LogPromptDetails(stMessage, stMessageKey, PromptChoice.OK, PromptResult.OK, null);

			PromptResult promptResult;
			// Checked before the lookup, so a registered result for the key never overrides
			// forwarding.
			if (this.AlwaysForwardPrompts)
			{
				this.OriginalService.ErrorWithDetails(stMessage, detailsClickHandler, detailsClickArgs, stMessageKey, messageArguments);
				return;
			}
			
			if (!TryGetPromptResult(stMessageKey, out promptResult))
			{
				if (this.ForwardUnknownPrompts)
				{
					this.OriginalService.ErrorWithDetails(stMessage, detailsClickHandler, detailsClickArgs, stMessageKey, messageArguments);
					return;
				}
				// Falling back to OK only affects the log entry, since nothing is returned.
				promptResult = PromptResult.OK;
			}

			if (this.LogPrompts)
			{
				this.LogHandledPrompt(Severity.Error, stMessage, promptResult);
			}
		}

		/// <summary>
		/// Same order as the keyed ErrorWithDetails, logged with Warning severity.
		/// </summary>
		public void WarningWithDetails(string stMessage, EventHandler detailsClickHandler, EventArgs detailsClickArgs, string stMessageKey, params object[] messageArguments)
		{
			LogPromptDetails(stMessage, stMessageKey, PromptChoice.OK, PromptResult.OK, null);

			PromptResult promptResult;
			if (this.AlwaysForwardPrompts)
			{
				this.OriginalService.WarningWithDetails(stMessage, detailsClickHandler, detailsClickArgs, stMessageKey, messageArguments);
				return;
			}
			
			if (!TryGetPromptResult(stMessageKey, out promptResult))
			{
				if (this.ForwardUnknownPrompts)
				{
					this.OriginalService.WarningWithDetails(stMessage, detailsClickHandler, detailsClickArgs, stMessageKey, messageArguments);
					return;
				}
				promptResult = PromptResult.OK;
			}

			if (this.LogPrompts)
			{
				this.LogHandledPrompt(Severity.Warning, stMessage, promptResult);
			}
		}

		/// <summary>
		/// Same order as the keyed ErrorWithDetails, logged with Information severity.
		/// </summary>
		public void InformationWithDetails(string stMessage, EventHandler detailsClickHandler, EventArgs detailsClickArgs, string stMessageKey, params object[] messageArguments)
		{
			LogPromptDetails(stMessage, stMessageKey, PromptChoice.OK, PromptResult.OK, null);

			PromptResult promptResult;
			if (this.AlwaysForwardPrompts)
			{
				this.OriginalService.InformationWithDetails(stMessage, detailsClickHandler, detailsClickArgs, stMessageKey, messageArguments);
				return;
			}
			
			if (!TryGetPromptResult(stMessageKey, out promptResult))
			{
				if (this.ForwardUnknownPrompts)
				{
					this.OriginalService.InformationWithDetails(stMessage, detailsClickHandler, detailsClickArgs, stMessageKey, messageArguments);
					return;
				}
				promptResult = PromptResult.OK;
			}

			if (this.LogPrompts)
			{
				this.LogHandledPrompt(Severity.Information, stMessage, promptResult);
			}
		}

		/// <summary>
		/// A registered result for stMessageKey wins over defaultResult; defaultResult is used only
		/// when the lookup fails and ForwardUnknownPrompts is off.
		/// </summary>
		public PromptResult PromptWithDetails(string stMessage, PromptChoice choice, PromptResult defaultResult, EventHandler detailsClickHandler, EventArgs detailsClickArgs, string stMessageKey, params object[] messageArguments)
		{
			LogPromptDetails(stMessage, stMessageKey, choice, defaultResult, null);

			PromptResult promptResult;
			if (this.AlwaysForwardPrompts)
			{
				return this.OriginalService.PromptWithDetails(stMessage, choice, defaultResult, detailsClickHandler, detailsClickArgs, stMessageKey, messageArguments);
			}
			
			if (!TryGetPromptResult(stMessageKey, out promptResult))
			{
				if (this.ForwardUnknownPrompts)
				{
					return this.OriginalService.PromptWithDetails(stMessage, choice, defaultResult, detailsClickHandler, detailsClickArgs, stMessageKey, messageArguments);
				}
				promptResult = defaultResult;
			}

			if (this.LogPrompts)
			{
				this.LogHandledPrompt(Severity.Information, stMessage, promptResult);
			}

			return promptResult;
		}

		/// <summary>
		/// Unlike the unkeyed multi-select overload, this one can be answered from the key through
		/// TryGetPromptResultAndChoice, which fills selection.
		/// </summary>
		public PromptResult PromptWithDetails(string stMessage, object[] items, PromptChoice choice, PromptResult defaultResult, out bool[] selection, EventHandler detailsClickHandler, EventArgs detailsClickArgs, string stMessageKey, params object[] messageArguments)
		{
			LogPromptDetailsWithSelectMany(stMessage, stMessageKey, items, choice, defaultResult);

			PromptResult promptResult;
			if (this.AlwaysForwardPrompts)
			{
				return this.OriginalService.PromptWithDetails(stMessage, items, choice, defaultResult, out selection, detailsClickHandler, detailsClickArgs, stMessageKey, messageArguments);
			}
			
			if (!TryGetPromptResultAndChoice(stMessageKey, items, out promptResult, out selection))
			{
				if (this.ForwardUnknownPrompts)
				{
					return this.OriginalService.PromptWithDetails(stMessage, items, choice, defaultResult, out selection, detailsClickHandler, detailsClickArgs, stMessageKey, messageArguments);
				}
				// With no registered answer and no forwarding, selection cannot be produced, so
				// the call throws ScriptingMissingPromptHandlingException with the key, as the
				// keyed multi-select Prompt does.
				throw ScriptingMissingPromptHandlingException.CreateException(string.Format(Resource1.Exception_MissingPromptHandlingForMultiSelect, stMessageKey), null, stMessageKey);
			}

			if (this.LogPrompts)
			{
				this.LogHandledPromptWithSelectMany(Severity.Information, stMessage, items, selection, promptResult);
			}

			return promptResult;
		}

		/// <summary>
		/// Storage arguments reach only the wrapped service; the handled path returns the looked-up
		/// result or defaultResult and does not store it.
		/// </summary>
		public PromptResult PromptWithDetails(string stMessage, PromptChoice choice, PromptResult defaultResult, string stStoreResultText, string stStoredResultKey, EventHandler detailsClickHandler, EventArgs detailsClickArgs, string stMessageKey, params object[] messageArguments)
		{
			LogPromptDetails(stMessage, stMessageKey, choice, defaultResult, stStoredResultKey);

			PromptResult promptResult;
			if (this.AlwaysForwardPrompts)
			{
				return this.OriginalService.PromptWithDetails(stMessage, choice, defaultResult, stStoreResultText, stStoredResultKey, detailsClickHandler, detailsClickArgs, stMessageKey, messageArguments);
			}
			
			if (!TryGetPromptResult(stMessageKey, out promptResult))
			{
				if (this.ForwardUnknownPrompts)
				{
					return this.OriginalService.PromptWithDetails(stMessage, choice, defaultResult, stStoreResultText, stStoredResultKey, detailsClickHandler, detailsClickArgs, stMessageKey, messageArguments);
				}
				promptResult = defaultResult;
			}

			if (this.LogPrompts)
			{
				this.LogHandledPrompt(Severity.Information, stMessage, promptResult);
			}

			return promptResult;
		}

		/// <summary>
		/// Same as MultipleChoicePrompt in MessageService4Impl, with the details handler forwarded.
		/// For example, with no registered choice and no forwarding, nInitialSelection is returned
		/// as the selected index.
		/// </summary>
		public int MultipleChoicePromptWithDetails(string stMessage, string[] options, int nInitialSelection, bool bCancellable, EventHandler detailsClickHandler, EventArgs detailsClickArgs, string stMessageKey, params object[] messageArguments)
		{
			LogPromptDetailsWithSelectSingle(stMessage, stMessageKey, options, nInitialSelection);

			int selectedIndex;
			if (this.AlwaysForwardPrompts)
			{
				return this.OriginalService.MultipleChoicePromptWithDetails(stMessage, options, nInitialSelection, bCancellable, detailsClickHandler, detailsClickArgs, stMessageKey, messageArguments);
			}
			
			if (!TryGetChoice(stMessageKey, options, out selectedIndex))
			{
				if (this.ForwardUnknownPrompts)
				{
					return this.OriginalService.MultipleChoicePromptWithDetails(stMessage, options, nInitialSelection, bCancellable, detailsClickHandler, detailsClickArgs, stMessageKey, messageArguments);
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

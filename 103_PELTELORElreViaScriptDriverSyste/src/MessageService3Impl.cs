/*
 * Wraps a script-facing message service and adds overloads that take a message key, so a message
 * box or prompt can be answered by a result looked up for that key instead of being shown. Each
 * method logs the request first. If AlwaysForwardPrompts is set, it hands the call to
 * OriginalService. Otherwise it looks up a result for stMessageKey and forwards only when none is
 * found and ForwardUnknownPrompts is set. Without a result or forwarding it falls back to OK, to
 * defaultResult, or throws for multi-select, then logs the handled outcome when LogPrompts is set.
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
	internal class MessageService3Impl<T> : MessageService2Impl<T>, IMessageService3 where T : IMessageService3
	{
		/// <summary>
		/// Holds no state of its own; the wrapped service and handler go straight to the base
		/// classes.
		/// </summary>
		protected internal MessageService3Impl(T originalservice, MessageServiceHandler handler)
			: base(originalservice, handler)
		{
		}

		#region IMessageService3

		/// <summary>
		/// The method returns nothing, so the looked-up result only decides what is logged; the
		/// script cannot observe it.
		/// </summary>
		public void Error(string stMessage, string stMessageKey, params object[] messageArguments)
		{
			// Logging happens before any decision, so forwarded calls are recorded as well; OK is
			// passed as both choice and result because a plain message box has only that button.
			LogPromptDetails(stMessage, stMessageKey, PromptChoice.OK, PromptResult.OK, null);

			PromptResult promptResult;
			// This is checked before the key lookup, so a result registered for stMessageKey is
			// ignored while this flag is set.
			if (this.AlwaysForwardPrompts)
			{
				this.OriginalService.Error(stMessage, stMessageKey, messageArguments);
				return;
			}
			
			if (!TryGetPromptResult(stMessageKey, out promptResult))
			{
				if (this.ForwardUnknownPrompts)
				{
					this.OriginalService.Error(stMessage, stMessageKey, messageArguments);
					return;
				}
				// With no registered result and no forwarding, the message is treated as
				// acknowledged with OK.
				promptResult = PromptResult.OK;
			}

			if (this.LogPrompts)
			{
				this.LogHandledPrompt(Severity.Error, stMessage, promptResult);
			}
		}

		/// <summary>
		/// Follows the same order as Error; only the forwarded call and the Warning severity in the
		/// log differ.
		/// </summary>
		public void Warning(string stMessage, string stMessageKey, params object[] messageArguments)
		{
			LogPromptDetails(stMessage, stMessageKey, PromptChoice.OK, PromptResult.OK, null);

			PromptResult promptResult;
			if (this.AlwaysForwardPrompts)
			{
				this.OriginalService.Warning(stMessage, stMessageKey, messageArguments);
				return;
			}
			
			if (!TryGetPromptResult(stMessageKey, out promptResult))
			{
				if (this.ForwardUnknownPrompts)
				{
					this.OriginalService.Warning(stMessage, stMessageKey, messageArguments);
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
		/// Follows the same order as Error, logging with Information severity.
		/// </summary>
		public void Information(string stMessage, string stMessageKey, params object[] messageArguments)
		{
			LogPromptDetails(stMessage, stMessageKey, PromptChoice.OK, PromptResult.OK, null);

			PromptResult promptResult;
			if (this.AlwaysForwardPrompts)
			{
				this.OriginalService.Information(stMessage, stMessageKey, messageArguments);
				return;
			}
			
			if (!TryGetPromptResult(stMessageKey, out promptResult))
			{
				if (this.ForwardUnknownPrompts)
				{
					this.OriginalService.Information(stMessage, stMessageKey, messageArguments);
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
		/// Unlike the unkeyed overload, which can only forward or return defaultResult, this one
		/// can return a result registered for stMessageKey; with both flags off and nothing
		/// registered, defaultResult comes back unchanged.
		/// </summary>
		public PromptResult Prompt(string stMessage, PromptChoice choice, PromptResult defaultResult, string stMessageKey, params object[] messageArguments)
		{
			LogPromptDetails(stMessage, stMessageKey, choice, defaultResult, null);

			PromptResult promptResult;
			if (this.AlwaysForwardPrompts)
			{
				return this.OriginalService.Prompt(stMessage, choice, defaultResult, stMessageKey, messageArguments);
			}
			
			if (!TryGetPromptResult(stMessageKey, out promptResult))
			{
				if (this.ForwardUnknownPrompts)
				{
					return this.OriginalService.Prompt(stMessage, choice, defaultResult, stMessageKey, messageArguments);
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
		/// TryGetPromptResultAndChoice receives items so that it can fill selection alongside the
		/// result when the key is known.
		/// </summary>
		public PromptResult Prompt(string stMessage, object[] items, PromptChoice choice, PromptResult defaultResult, out bool[] selection, string stMessageKey, params object[] messageArguments)
		{
			LogPromptDetailsWithSelectMany(stMessage, stMessageKey, items, choice, defaultResult);

			PromptResult promptResult;
			if (this.AlwaysForwardPrompts)
			{
				return this.OriginalService.Prompt(stMessage, items, choice, defaultResult, out selection, stMessageKey, messageArguments);
			}
			
			if (!TryGetPromptResultAndChoice(stMessageKey, items, out promptResult, out selection))
			{
				if (this.ForwardUnknownPrompts)
				{
					return this.OriginalService.Prompt(stMessage, items, choice, defaultResult, out selection, stMessageKey, messageArguments);
				}
				// No default selection is derived, so an unknown key without forwarding throws
				// ScriptingMissingPromptHandlingException, which carries the key, instead of
				// returning defaultResult.
				throw ScriptingMissingPromptHandlingException.CreateException(string.Format(Resource1.Exception_MissingPromptHandlingForMultiSelect, stMessageKey), null, stMessageKey);
			}

			if (this.LogPrompts)
			{
				this.LogHandledPromptWithSelectMany(Severity.Information, stMessage, items, selection, promptResult);
			}


			return promptResult;
		}

		/// <summary>
		/// stStoreResultText and stStoredResultKey reach only the wrapped service; on the handled
		/// path this method just logs the stored-result key and returns the looked-up or default
		/// result.
		/// </summary>
		public PromptResult Prompt(string stMessage, PromptChoice choice, PromptResult defaultResult, string stStoreResultText, string stStoredResultKey, string stMessageKey, params object[] messageArguments)
		{
			LogPromptDetails(stMessage, stMessageKey, choice, defaultResult, stStoredResultKey);

			PromptResult promptResult;
			if (this.AlwaysForwardPrompts)
			{
				return this.OriginalService.Prompt(stMessage, choice, defaultResult, stStoreResultText, stStoredResultKey, stMessageKey, messageArguments);
			}
			
			if (!TryGetPromptResult(stMessageKey, out promptResult))
			{
				if (this.ForwardUnknownPrompts)
				{
					return this.OriginalService.Prompt(stMessage, choice, defaultResult, stStoreResultText, stStoredResultKey, stMessageKey, messageArguments);
				}
				promptResult = defaultResult;
			}

			if (this.LogPrompts)
			{
				this.LogHandledPrompt(Severity.Information, stMessage, promptResult);
			}

			return promptResult;
		}

		#endregion
	}
}

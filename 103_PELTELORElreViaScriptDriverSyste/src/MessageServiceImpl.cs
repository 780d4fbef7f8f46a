/*
 * Base script-facing message service. It wraps an IMessageService of type T and decides per call
 * whether to forward to it or answer locally. These unkeyed methods forward when
 * AlwaysForwardPrompts or ForwardUnknownPrompts is set. Otherwise they skip the dialog, optionally
 * log it, and return OK or defaultResult. The multi-select overload forwards unconditionally.
 * Derived wrappers reuse OriginalService and the base-class flags and logging helpers.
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
	internal class MessageServiceImpl<T> : MessageServiceImplBase, IMessageService where T : IMessageService
	{
		/// <summary>
		/// Receives every forwarded call. It is assigned only in the constructor, and because it is
		/// typed as T, each derived level can call its own interface's overloads on it without a
		/// cast.
		/// </summary>
		protected readonly T OriginalService;

		internal MessageServiceImpl(T originalService, MessageServiceHandler handler)
			: base(handler)
		{
			this.OriginalService = originalService;
		}

		#region IMessageService
		
		/// <summary>
		/// With no key, there is nothing to look up, so either forwarding flag sends the message
		/// on; otherwise it is only logged.
		/// </summary>
		public void Error(string stMessage)
		{
			LogPromptDetails(stMessage, null, PromptChoice.OK, PromptResult.OK, null);
			if (this.AlwaysForwardPrompts || this.ForwardUnknownPrompts)
			{
				this.OriginalService.Error(stMessage);
				return; 
			}

			if (this.LogPrompts)
			{
				this.LogHandledPrompt(Severity.Error, stMessage, PromptResult.OK);
			}
		}

		public void Warning(string stMessage)
		{
			LogPromptDetails(stMessage, null, PromptChoice.OK, PromptResult.OK, null);
			if (this.AlwaysForwardPrompts || this.ForwardUnknownPrompts)
			{
				this.OriginalService.Warning(stMessage);
				return;
			}

			if (this.LogPrompts)
			{
				this.LogHandledPrompt(Severity.Warning, stMessage, PromptResult.OK);
			}
		}

		public void Information(string stMessage)
		{
			LogPromptDetails(stMessage, null, PromptChoice.OK, PromptResult.OK, null);
			if (this.AlwaysForwardPrompts || this.ForwardUnknownPrompts)
			{
				this.OriginalService.Information(stMessage);
				return;
			}

			if (this.LogPrompts)
			{
				this.LogHandledPrompt(Severity.Information, stMessage, PromptResult.OK);
			}
		}

		public PromptResult Prompt(string stMessage, PromptChoice choice, PromptResult defaultResult)
		{
			LogPromptDetails(stMessage, null, choice, defaultResult, null);

			if (this.AlwaysForwardPrompts || this.ForwardUnknownPrompts)
			{
				return this.OriginalService.Prompt(stMessage, choice, defaultResult);
			}

			if (this.LogPrompts)
			{
				this.LogHandledPrompt(Severity.Information, stMessage, defaultResult);
			}
			return defaultResult;
		}

		/// <summary>
		/// Forwards regardless of the flags, since this overload has no key from which selection
		/// could be produced; the request is still logged first.
		/// </summary>
		public PromptResult Prompt(string stMessage, object[] items, PromptChoice choice, PromptResult defaultResult, out bool[] selection)
		{
			LogPromptDetailsWithSelectMany(stMessage, null, items, choice, defaultResult);
			return this.OriginalService.Prompt(stMessage, items, choice, defaultResult, out selection);
		}

		#endregion
	}
}

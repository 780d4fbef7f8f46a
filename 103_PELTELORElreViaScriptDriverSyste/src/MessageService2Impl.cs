using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.ScriptEngine.Exceptions;

namespace PELTELOR.ElreVia.ScriptDriverSystem
{
	/// <summary>
	/// Represents the message service, which is available to python scripts through "System.MessageService". This service
	/// provides methods for querying messages and for issueing message boxes.
	/// </summary>
	internal class MessageService2Impl<T> : MessageServiceImpl<T>, IMessageService2 where T : IMessageService2
	{
		protected internal MessageService2Impl(T originalservice, MessageServiceHandler handler)
			: base(originalservice, handler)
		{
		}

		#region IMessageService2

		/// <summary>
		/// Keyless like the base overloads: either forwarded or answered with defaultResult, and no
		/// stored result is written in the handled path.
		/// </summary>
		public PromptResult Prompt(string stMessage, PromptChoice choice, PromptResult defaultResult, string stStoreResultText, string stStoredResultKey)
		{
			LogPromptDetails(stMessage, null, choice, defaultResult, stStoredResultKey);
			if (this.AlwaysForwardPrompts || this.ForwardUnknownPrompts)
			{
				return this.OriginalService.Prompt(stMessage, choice, defaultResult, stStoreResultText, stStoredResultKey);
			}

			if (this.LogPrompts)
			{
				this.LogHandledPrompt(Severity.Information, stMessage, defaultResult);
			}
			return defaultResult;
		}

		/// <summary>
		/// Always forwarded, since stored results belong to the original service and this wrapper
		/// keeps none of its own.
		/// </summary>
		public void ResetStoredResult(string stStoredResultKey)
		{
			this.OriginalService.ResetStoredResult(stStoredResultKey);
		}

		#endregion
	}
}

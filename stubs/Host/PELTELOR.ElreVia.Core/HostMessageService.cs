// Stands in for the host framework's message service: it keeps the messages reported to it and writes them to standard error.
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.Core
{
	[TypeGuid("{C599ECA7-9DDD-4BB9-ABE7-233A124934F4}")]
	[SystemInterface("PELTELOR.ElreVia.Core.IMessageServiceWithKeys")]
	public class HostMessageService : IMessageServiceWithKeys2, IMessageService6
	{
		public List<KeyValuePair<string, string>> Messages { get; } = new List<KeyValuePair<string, string>>();

		public void Error(string stMessage, string stMessageKey, params object[] messageArguments)
		{
			Messages.Add(new KeyValuePair<string, string>(stMessageKey, stMessage));
			Console.Error.WriteLine(stMessage);
		}

		public void Error(string stMessage)
		{
			Error(stMessage, null);
		}

		public void Information(string stMessage)
		{
			Messages.Add(new KeyValuePair<string, string>(null, stMessage));
			Console.Error.WriteLine(stMessage);
		}

		public void Warning(string stMessage, string stMessageKey, params object[] messageArguments)
		{
			Messages.Add(new KeyValuePair<string, string>(stMessageKey, stMessage));
			Console.Error.WriteLine(stMessage);
		}

		/// <summary>
		/// The answers that the next prompts get, in order; with none left, a prompt gets its default answer.
		/// </summary>
		public Queue<PromptResult> PromptAnswers { get; } = new Queue<PromptResult>();

		public PromptResult Prompt(string stMessage, PromptChoice choice, PromptResult defaultResult, string stMessageKey, params object[] messageArguments)
		{
			Messages.Add(new KeyValuePair<string, string>(stMessageKey, stMessage));
			return PromptAnswers.Count > 0 ? PromptAnswers.Dequeue() : defaultResult;
		}

		public void ErrorWithDetails(string stMessage, EventHandler detailsHandler, EventArgs detailsArgs, string stMessageKey, params object[] messageArguments)
		{
			Error(stMessage, stMessageKey, messageArguments);
		}

		public void ErrorWithDetails(string stMessage, EventHandler detailsClickHandler, EventArgs detailsClickArgs)
		{
			Error(stMessage, null);
		}

		public void Information(string stMessage, string stMessageKey, params object[] messageArguments)
		{
			Messages.Add(new KeyValuePair<string, string>(stMessageKey, stMessage));
			Console.Error.WriteLine(stMessage);
		}

		public void InformationWithDetails(string stMessage, EventHandler detailsClickHandler, EventArgs detailsClickArgs)
		{
			Information(stMessage);
		}

		public void InformationWithDetails(string stMessage, EventHandler detailsClickHandler, EventArgs detailsClickArgs, string stMessageKey, params object[] messageArguments)
		{
			Information(stMessage, stMessageKey, messageArguments);
		}

		public void Warning(string stMessage)
		{
			Warning(stMessage, null);
		}

		public void WarningWithDetails(string stMessage, EventHandler detailsClickHandler, EventArgs detailsClickArgs)
		{
			Warning(stMessage, null);
		}

		public void WarningWithDetails(string stMessage, EventHandler detailsClickHandler, EventArgs detailsClickArgs, string stMessageKey, params object[] messageArguments)
		{
			Warning(stMessage, stMessageKey, messageArguments);
		}

		/// <summary>
		/// The stand-in shows no dialog: the initial option stays chosen.
		/// </summary>
		public int MultipleChoicePrompt(string stMessage, string[] options, int nInitialSelection, bool bCancellable, string stMessageKey, params object[] messageArguments)
		{
			Messages.Add(new KeyValuePair<string, string>(stMessageKey, stMessage));
			return nInitialSelection;
		}

		public int MultipleChoicePromptWithDetails(string stMessage, string[] options, int nInitialSelection, bool bCancellable, EventHandler detailsClickHandler, EventArgs detailsClickArgs, string stMessageKey, params object[] messageArguments)
		{
			return MultipleChoicePrompt(stMessage, options, nInitialSelection, bCancellable, stMessageKey, messageArguments);
		}

		public PromptResult Prompt(string stMessage, PromptChoice choice, PromptResult defaultResult)
		{
			return Prompt(stMessage, choice, defaultResult, null);
		}

		public PromptResult Prompt(string stMessage, PromptChoice choice, PromptResult defaultResult, string stStoreResultText, string stStoredResultKey)
		{
			return Prompt(stMessage, choice, defaultResult, null);
		}

		public PromptResult Prompt(string stMessage, PromptChoice choice, PromptResult defaultResult, string stStoreResultText, string stStoredResultKey, string stMessageKey, params object[] messageArguments)
		{
			return Prompt(stMessage, choice, defaultResult, stMessageKey, messageArguments);
		}

		/// <summary>
		/// No item of the list is selected.
		/// </summary>
		public PromptResult Prompt(string stMessage, object[] items, PromptChoice choice, PromptResult defaultResult, out bool[] selection)
		{
			return Prompt(stMessage, items, choice, defaultResult, out selection, null);
		}

		public PromptResult Prompt(string stMessage, object[] items, PromptChoice choice, PromptResult defaultResult, out bool[] selection, string stMessageKey, params object[] messageArguments)
		{
			selection = new bool[items == null ? 0 : items.Length];
			return Prompt(stMessage, choice, defaultResult, stMessageKey, messageArguments);
		}

		public PromptResult PromptWithCustomControls(string stMessage, ICustomControlProvider controlProvider, PromptChoice choice, PromptResult defaultResult, EventHandler detailsClickHandler, EventArgs detailsClickArgs, string stMessageKey, params object[] messageArguments)
		{
			return Prompt(stMessage, choice, defaultResult, stMessageKey, messageArguments);
		}

		public PromptResult PromptWithDetails(string stMessage, PromptChoice choice, PromptResult defaultResult, EventHandler detailsClickHandler, EventArgs detailsClickArgs)
		{
			return Prompt(stMessage, choice, defaultResult, null);
		}

		public PromptResult PromptWithDetails(string stMessage, object[] items, PromptChoice choice, PromptResult defaultResult, out bool[] selection, EventHandler detailsClickHandler, EventArgs detailsClickArgs)
		{
			return Prompt(stMessage, items, choice, defaultResult, out selection, null);
		}

		public PromptResult PromptWithDetails(string stMessage, PromptChoice choice, PromptResult defaultResult, string stStoreResultText, string stStoredResultKey, EventHandler detailsClickHandler, EventArgs detailsClickArgs)
		{
			return Prompt(stMessage, choice, defaultResult, null);
		}

		public PromptResult PromptWithDetails(string stMessage, PromptChoice choice, PromptResult defaultResult, EventHandler detailsClickHandler, EventArgs detailsClickArgs, string stMessageKey, params object[] messageArguments)
		{
			return Prompt(stMessage, choice, defaultResult, stMessageKey, messageArguments);
		}

		public PromptResult PromptWithDetails(string stMessage, object[] items, PromptChoice choice, PromptResult defaultResult, out bool[] selection, EventHandler detailsClickHandler, EventArgs detailsClickArgs, string stMessageKey, params object[] messageArguments)
		{
			return Prompt(stMessage, items, choice, defaultResult, out selection, stMessageKey, messageArguments);
		}

		public PromptResult PromptWithDetails(string stMessage, PromptChoice choice, PromptResult defaultResult, string stStoreResultText, string stStoredResultKey, EventHandler detailsClickHandler, EventArgs detailsClickArgs, string stMessageKey, params object[] messageArguments)
		{
			return Prompt(stMessage, choice, defaultResult, stMessageKey, messageArguments);
		}

		/// <summary>
		/// The stand-in stores no prompt results.
		/// </summary>
		public void ResetStoredResult(string stStoredResultKey)
		{
		}
	}
}

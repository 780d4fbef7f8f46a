// Stands in for the host framework's message service: it keeps the messages reported to it and writes them to standard error.
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.Core
{
	[TypeGuid("{C599ECA7-9DDD-4BB9-ABE7-233A124934F4}")]
	[SystemInterface("PELTELOR.ElreVia.Core.IMessageServiceWithKeys")]
	public class HostMessageService : IMessageServiceWithKeys2, IMessageService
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
	}
}

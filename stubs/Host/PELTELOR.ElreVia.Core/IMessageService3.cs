// Stands in for the host framework's IMessageService3.

namespace PELTELOR.ElreVia.Core
{
	public interface IMessageService3 : IMessageService2
	{
		void Error(string stMessage, string stMessageKey, params object[] messageArguments);

		void Warning(string stMessage, string stMessageKey, params object[] messageArguments);

		void Information(string stMessage, string stMessageKey, params object[] messageArguments);

		PromptResult Prompt(string stMessage, PromptChoice choice, PromptResult defaultResult, string stMessageKey, params object[] messageArguments);

		PromptResult Prompt(string stMessage, object[] items, PromptChoice choice, PromptResult defaultResult, out bool[] selection, string stMessageKey, params object[] messageArguments);

		PromptResult Prompt(string stMessage, PromptChoice choice, PromptResult defaultResult, string stStoreResultText, string stStoredResultKey, string stMessageKey, params object[] messageArguments);
	}
}

// Stands in for the host framework's IMessageServiceWithKeys.

namespace PELTELOR.ElreVia.Core
{
	public interface IMessageServiceWithKeys
	{
		void Error(string stMessage, string stMessageKey, params object[] messageArguments);

		void Information(string stMessage, string stMessageKey, params object[] messageArguments);

		void Warning(string stMessage, string stMessageKey, params object[] messageArguments);

		void ErrorWithDetails(string stMessage, System.EventHandler detailsHandler, System.EventArgs detailsArgs, string stMessageKey, params object[] messageArguments);

		PromptResult Prompt(string stMessage, PromptChoice choice, PromptResult defaultResult, string stMessageKey, params object[] messageArguments);

		void Error(string stMessage);

		void Information(string stMessage);


		int MultipleChoicePrompt(string stMessage, string[] options, int nInitialSelection, bool bCancellable, string stMessageKey, params object[] messageArguments);
	}
}

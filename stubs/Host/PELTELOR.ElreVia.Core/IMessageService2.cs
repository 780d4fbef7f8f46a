// Stands in for the host framework's IMessageService2.

namespace PELTELOR.ElreVia.Core
{
	public interface IMessageService2 : IMessageService
	{
		PromptResult Prompt(string stMessage, PromptChoice choice, PromptResult defaultResult, string stStoreResultText, string stStoredResultKey);

		void ResetStoredResult(string stStoredResultKey);
	}
}

// Stands in for the host framework's IMessageService.

namespace PELTELOR.ElreVia.Core
{
	public interface IMessageService
	{
		void Error(string stMessage);

		void Warning(string stMessage);

		void Information(string stMessage);

		PromptResult Prompt(string stMessage, PromptChoice choice, PromptResult defaultResult);

		PromptResult Prompt(string stMessage, object[] items, PromptChoice choice, PromptResult defaultResult, out bool[] selection);
	}
}

// Stands in for the host framework's IMessageService4.

namespace PELTELOR.ElreVia.Core
{
	public interface IMessageService4 : IMessageService3
	{
		int MultipleChoicePrompt(string stMessage, string[] options, int nInitialSelection, bool bCancellable, string stMessageKey, params object[] messageArguments);
	}
}

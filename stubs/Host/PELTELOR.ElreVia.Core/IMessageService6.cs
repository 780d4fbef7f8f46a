// Stands in for the host framework's IMessageService6.
using System;

namespace PELTELOR.ElreVia.Core
{
	public interface IMessageService6 : IMessageService5
	{
		PromptResult PromptWithCustomControls(string stMessage, ICustomControlProvider controlProvider, PromptChoice choice, PromptResult defaultResult, EventHandler detailsClickHandler, EventArgs detailsClickArgs, string stMessageKey, params object[] messageArguments);
	}
}

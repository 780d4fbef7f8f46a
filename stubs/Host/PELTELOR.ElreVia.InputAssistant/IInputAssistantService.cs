// Stands in for the host framework's IInputAssistantService (the input assistant dialog).
using System;
using System.Windows.Forms;

namespace PELTELOR.ElreVia.InputAssistant
{
	public interface IInputAssistantService
	{
		string Invoke(IInputAssistantCategory[] categories, IInputAssistantArgumentsFormatter functionFormatter, IInputAssistantArgumentsFormatter functionBlockFormatter, IInputAssistantArgumentsFormatter methodFormatter, IInputAssistantArgumentsFormatter actionFormatter, IInputAssistantArgumentsFormatter programFormatter, int nProjectHandle, Guid objectGuid, IWin32Window owner);
	}
}

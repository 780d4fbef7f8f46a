// Stands in for the host framework's ISingleLineIECTextEditor11.
using System;

namespace PELTELOR.ElreVia.IECTextEditor
{
	/// <summary>
	/// HostSingleLineIECTextEditor stores these callbacks and keeps the five formatters in
	/// parameter order.
	/// </summary>
	public interface ISingleLineIECTextEditor11 : ISingleLineIECTextEditor8
	{
		void SetIntelliSenseItemsCallback(IntelliSenseItemsCallback2 callback);

		void SetUserInputCallback(UserInputCallback callback);

		void SetInputAssistantArgumentsFormatters(PELTELOR.ElreVia.InputAssistant.IInputAssistantArgumentsFormatter functionFormatter, PELTELOR.ElreVia.InputAssistant.IInputAssistantArgumentsFormatter functionBlockFormatter, PELTELOR.ElreVia.InputAssistant.IInputAssistantArgumentsFormatter methodFormatter, PELTELOR.ElreVia.InputAssistant.IInputAssistantArgumentsFormatter programFormatter, PELTELOR.ElreVia.InputAssistant.IInputAssistantArgumentsFormatter actionFormatter);
	}
}

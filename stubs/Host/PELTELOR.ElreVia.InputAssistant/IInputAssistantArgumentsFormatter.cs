// Stands in for the host framework's IInputAssistantArgumentsFormatter.
using System;

namespace PELTELOR.ElreVia.InputAssistant
{
	public interface IInputAssistantArgumentsFormatter
	{
	}
}

// Stands in for the host framework's IInputAssistantTarget.
using System;

namespace PELTELOR.ElreVia.InputAssistant
{
	public interface IInputAssistantTarget
	{
	}
}

// Stands in for the host framework's IInputAssistantItem5.
using System;

namespace PELTELOR.ElreVia.InputAssistant
{
	public interface IInputAssistantItem5 : IInputAssistantItem2
	{
		string Namespace { get; }

		bool GetFlag(ItemFlags flag);
	}
}

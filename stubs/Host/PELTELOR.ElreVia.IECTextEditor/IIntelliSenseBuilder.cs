// Stands in for the host framework's IIntelliSenseBuilder.
using System;

namespace PELTELOR.ElreVia.IECTextEditor
{
	/// <summary>
	/// Holds categories and looks up items by access path.
	/// </summary>
	public interface IIntelliSenseBuilder
	{
		PELTELOR.ElreVia.InputAssistant.IInputAssistantCategory[] Categories { get; set; }

		System.Collections.Generic.IEnumerable<PELTELOR.ElreVia.InputAssistant.IInputAssistantItem> GetItems(string stAccessPath, int nProjectHandle, Guid objectGuid);
	}
}

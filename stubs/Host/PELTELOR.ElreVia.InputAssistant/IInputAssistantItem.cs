// Stands in for the host framework's IInputAssistantItem.
using System;
using System.Collections.Generic;
using System.Drawing;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.InputAssistant
{
	public interface IInputAssistantItem
	{
		string Name { get; }
		string QualifiedName { get; }
		string Type { get; }
		string Comment { get; }
		Icon Icon { get; }
		bool Selectable { get; }
		string HtmlDocumentation { get; }
		IInputAssistantItem[] GetItems();
		void AddIntelliSenseItems(string stAccessPath, Dictionary<string, IInputAssistantItem> items);
	}
}

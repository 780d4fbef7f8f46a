// Stands in for the host framework's IInputAssistantCategory.
using System;
using System.Collections.Generic;
using System.Drawing;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.InputAssistant
{
	public interface IInputAssistantCategory
	{
		string Name { get; set; }
		bool EnableStructuredView { get; }
		IInputAssistantItem[] GetItems(bool bStructuredView, int nProjectHandle, Guid objectGuid);
	}
}

// Stands in for the host framework's IInputAssistantItem2.
using System;
using System.Collections.Generic;
using System.Drawing;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.InputAssistant
{
	public interface IInputAssistantItem2 : IInputAssistantItem
	{
		new bool Selectable { set; }
	}
}

// Stands in for the host framework's IVariablesInputAssistantCategory.
using System;
using System.Collections.Generic;
using System.Drawing;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.InputAssistant
{
	public interface IVariablesInputAssistantCategory : IInputAssistantCategory
	{
		VariableAcceptCallback CallbackVariable { get; set; }

		void SetFlag(CategoryFlags cfFlag, bool bSetTrue);
	}
}

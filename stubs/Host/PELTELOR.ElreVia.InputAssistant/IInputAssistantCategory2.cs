// Stands in for the host framework's IInputAssistantCategory2.
using System;
using System.Collections.Generic;
using System.Drawing;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.InputAssistant
{
	public interface IInputAssistantCategory2 : IInputAssistantCategory
	{
		bool GetFlag(CategoryFlags cfFlag);
		void SetFlag(CategoryFlags cfFlag, bool bSetTrue);
		bool IsEmpty(int nProjectHandle, Guid objectGuid);
		bool EnableWithArguments { get; }
		bool Sorted { get; }
	}
}

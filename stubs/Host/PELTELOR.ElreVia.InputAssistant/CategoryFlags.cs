// Stands in for the host framework's CategoryFlags.
using System;
using System.Collections.Generic;
using System.Drawing;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.InputAssistant
{
	[Flags]
	public enum CategoryFlags
	{
		ctfNone = 0,
		ctfGlobalLibraryVariables = 1,
		IncludeConstantVariables = 2
	}
}

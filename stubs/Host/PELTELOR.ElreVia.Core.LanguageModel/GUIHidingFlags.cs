// Stands in for the host framework's GUIHidingFlags.
using System;

namespace PELTELOR.ElreVia.Core.LanguageModel
{
	[Flags]
	public enum GUIHidingFlags
	{
		None = 0,
		MacroWizard = 1
	}
}

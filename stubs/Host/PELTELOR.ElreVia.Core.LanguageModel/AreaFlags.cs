// Stands in for the host framework's AreaFlags.
using System;

namespace PELTELOR.ElreVia.Core.LanguageModel
{
	[Flags]
	public enum AreaFlags
	{
		RETAIN = 0x1
	}
}

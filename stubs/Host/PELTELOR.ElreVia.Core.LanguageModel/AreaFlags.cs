// Stands in for the host framework's AreaFlags.
using System;

namespace PELTELOR.ElreVia.Core.LanguageModel
{
	[Flags]
	public enum AreaFlags
	{
		RETAIN = 0x1,
		AREA_FLAG_READABLE_ONLINE = 0x2
	}
}

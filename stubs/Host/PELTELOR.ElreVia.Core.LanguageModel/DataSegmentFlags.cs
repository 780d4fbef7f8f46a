// Stands in for the host framework's DataSegmentFlags.
using System;

namespace PELTELOR.ElreVia.Core.LanguageModel
{
	public enum DataSegmentFlags
	{
		None = 0,
		CD_Exclusive = 1,
	}
}

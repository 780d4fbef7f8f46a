// Stands in for the host framework's DataSegmentFlags.
using System;

namespace PELTELOR.ElreVia.Core.LanguageModel
{
	public enum DataSegmentFlags
	{
		None = 0,
		CD_Exclusive = 1,
		F_ALLOCATED = 1 << 1,
		F_CODE = 1 << 2,
		F_CONSTANT = 1 << 3,
		F_DATA = 1 << 4,
		F_INPUT = 1 << 5,
		F_MEMORY = 1 << 6,
		F_OUTPUT = 1 << 7,
		F_RETAIN = 1 << 8
	}
}

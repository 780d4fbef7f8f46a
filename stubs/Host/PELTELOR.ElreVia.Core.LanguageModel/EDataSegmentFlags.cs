// Stands in for the host framework's EDataSegmentFlags: the flags of a data segment (DataSegmentFlags) under the names the call stack reads.

namespace PELTELOR.ElreVia.Core.LanguageModel
{
	public static class EDataSegmentFlags
	{
		public const DataSegmentFlags CONTAINS_CODE = DataSegmentFlags.F_CODE;
	}
}

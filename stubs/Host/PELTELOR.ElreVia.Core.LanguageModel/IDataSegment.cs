// Stands in for the host framework's IDataSegment.

namespace PELTELOR.ElreVia.Core.LanguageModel
{
	public interface IDataSegment
	{
		DataSegmentFlags Flags { get; }

		int Area { get; }

		long Size { get; }

		long Address { get; }

		IMemManGap[] Gaps { get; }
	}
}

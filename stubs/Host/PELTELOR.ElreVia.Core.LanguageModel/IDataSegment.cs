// Stands in for the host framework's IDataSegment.

namespace PELTELOR.ElreVia.Core.LanguageModel
{
	public interface IDataSegment
	{
		DataSegmentFlags Flags { get; }

		ushort Area { get; }

		int Size { get; }

		int Address { get; }

		IMemManGap[] Gaps { get; }
	}
}

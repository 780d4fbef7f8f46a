// Stands in for the host framework's data segments: one memory segment of an area, as it is set on it, with no gaps.

namespace PELTELOR.ElreVia.Core.LanguageModel
{
	public class HostDataSegment : IDataSegment
	{
		public DataSegmentFlags Flags { get; set; }

		public ushort Area { get; set; }

		public int Size { get; set; }

		public int Address { get; set; }

		public IMemManGap[] Gaps { get; set; } = new IMemManGap[0];
	}
}

// Stands in for the host framework's data manager: the memory segments of a compiled application, as they are set on it (the stand-in's build gives one code segment).
using System.Collections.Generic;
using System.Linq;

namespace PELTELOR.ElreVia.Core.LanguageModel
{
	public class HostDataManager : IDataManager4
	{
		public List<IDataSegment> Segments { get; } = new List<IDataSegment>();

		public int FirstArea => Segments.Count == 0 ? 0 : Segments.Min(s => (int)s.Area);

		public IArea[] Areas { get; set; } = new IArea[0];

		public bool IsEmptyArea(int nIndex) => !Segments.Any(s => s.Area == nIndex && s.Size > 0);

		public IDataSegmentSet DataSegments => new SegmentSet(Segments);

		private class SegmentSet : IDataSegmentSet
		{
			private readonly List<IDataSegment> _segments;

			public SegmentSet(List<IDataSegment> segments)
			{
				_segments = segments;
			}

			public IEnumerator<IDataSegment> GetEnumerator() => _segments.GetEnumerator();
		}
	}
}

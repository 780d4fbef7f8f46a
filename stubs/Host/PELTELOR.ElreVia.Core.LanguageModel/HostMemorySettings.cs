// Stands in for the host framework's memory settings of a compiled application, as they are set on it.

namespace PELTELOR.ElreVia.Core.LanguageModel
{
	public class HostMemorySettings : IMemorySettings
	{
		public int DataSegmentSize { get; set; }

		public bool RetainInOwnSegment { get; set; }
	}
}

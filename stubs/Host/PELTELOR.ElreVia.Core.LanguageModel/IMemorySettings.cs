// Stands in for the host framework's IMemorySettings.

namespace PELTELOR.ElreVia.Core.LanguageModel
{
	public interface IMemorySettings
	{
		int DataSegmentSize { get; }

		bool RetainInOwnSegment { get; }
	}
}

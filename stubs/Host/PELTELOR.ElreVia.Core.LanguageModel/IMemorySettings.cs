// Stands in for the host framework's IMemorySettings.

namespace PELTELOR.ElreVia.Core.LanguageModel
{
	public interface IMemorySettings
	{
		long DataSegmentSize { get; }

		bool RetainInOwnSegment { get; }
	}
}

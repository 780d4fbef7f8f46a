// Stands in for the host framework's IDataManager4.

namespace PELTELOR.ElreVia.Core.LanguageModel
{
	public interface IDataManager4 : IDataManager3
	{
		IDataSegmentSet DataSegments { get; }
	}
}

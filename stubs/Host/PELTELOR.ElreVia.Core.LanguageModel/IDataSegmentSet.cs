// Stands in for the host framework's IDataSegmentSet.

namespace PELTELOR.ElreVia.Core.LanguageModel
{
	public interface IDataSegmentSet
	{
	}
}

// Stands in for the host framework's IDataSegment.

namespace PELTELOR.ElreVia.Core.LanguageModel
{
	public interface IDataSegment
	{
	}
}

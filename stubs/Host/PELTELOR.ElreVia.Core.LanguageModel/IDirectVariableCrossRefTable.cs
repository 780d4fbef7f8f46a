// Stands in for the host framework's IDirectVariableCrossRefTable.

namespace PELTELOR.ElreVia.Core.LanguageModel
{
	public interface IDirectVariableCrossRefTable
	{
	}
}

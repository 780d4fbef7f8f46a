// Stands in for the host framework's IPrecompileLibInfo.

namespace PELTELOR.ElreVia.Core.LanguageModel
{
	public interface IPrecompileLibInfo
	{
	}
}

// Stands in for the host framework's IPrecompileScope5.

namespace PELTELOR.ElreVia.Core.LanguageModel
{
	public interface IPrecompileScope5 : IPrecompileScope3
	{
	}
}

// Stands in for the host framework's ICompiledPOU.

namespace PELTELOR.ElreVia.Core.LanguageModel
{
	public interface ICompiledPOU
	{
	}
}

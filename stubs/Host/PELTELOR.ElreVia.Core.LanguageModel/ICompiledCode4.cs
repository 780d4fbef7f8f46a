// Stands in for the host framework's ICompiledCode4.

namespace PELTELOR.ElreVia.Core.LanguageModel
{
	public interface ICompiledCode4 : ICompiledCode3
	{
	}
}

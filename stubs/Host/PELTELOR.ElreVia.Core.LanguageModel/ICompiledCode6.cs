// Stands in for the host framework's ICompiledCode6.

namespace PELTELOR.ElreVia.Core.LanguageModel
{
	public interface ICompiledCode6 : ICompiledCode5
	{
	}
}

// Stands in for the host framework's ICompiledCode5.

namespace PELTELOR.ElreVia.Core.LanguageModel
{
	public interface ICompiledCode5 : ICompiledCode4
	{
	}
}

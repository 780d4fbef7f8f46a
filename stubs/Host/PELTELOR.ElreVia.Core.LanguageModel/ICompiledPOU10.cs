// Stands in for the host framework's ICompiledPOU10.

namespace PELTELOR.ElreVia.Core.LanguageModel
{
	public interface ICompiledPOU10 : ICompiledPOU5
	{
	}
}

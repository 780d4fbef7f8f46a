// Stands in for the host framework's ICompiledPOU8.

namespace PELTELOR.ElreVia.Core.LanguageModel
{
	public interface ICompiledPOU8 : ICompiledPOU5, ICompiledPOU4, ICompiledPOU3
	{
		bool NoAccess { get; }
	}
}

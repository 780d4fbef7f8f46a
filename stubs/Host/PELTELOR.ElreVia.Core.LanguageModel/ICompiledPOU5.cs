// Stands in for the host framework's ICompiledPOU5.

namespace PELTELOR.ElreVia.Core.LanguageModel
{
	public interface ICompiledPOU5 : ICompiledPOU
	{
		int CodeGeneratorStackSize { get; set; }
	}
}

// Stands in for the host framework's ICompiledPOU3.

namespace PELTELOR.ElreVia.Core.LanguageModel
{
	public interface ICompiledPOU3 : ICompiledPOU
	{
		uint Checksum { get; }
	}
}

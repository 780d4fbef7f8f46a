// Stands in for the host framework's IDisassembler.

namespace PELTELOR.ElreVia.Core.LanguageModel
{
	public interface IDisassembler
	{
	}
}

// Stands in for the host framework's IDisassembler2.

namespace PELTELOR.ElreVia.Core.LanguageModel
{
	public interface IDisassembler2 : IDisassembler
	{
	}
}

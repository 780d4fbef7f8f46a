// Stands in for the host framework's IRiscBackEndDisassembler.

namespace PELTELOR.ElreVia.Core.LanguageModel
{
	public interface IRiscBackEndDisassembler
	{
		void DisassembleCodeBuffer(System.IO.Stream code, IBreakpointList bplist, ICompiledPOU cpou, System.IO.TextWriter writer);
	}
}

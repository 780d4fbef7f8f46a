// Stands in for the host framework's ICompiledPOU.

namespace PELTELOR.ElreVia.Core.LanguageModel
{
	public interface ICompiledPOU
	{
		string Name { get; }

		int SignatureId { get; }

		ICompiledCode CompiledCode { get; set; }

		bool GetFlag(CompiledPOUFlags flag);

		ISequenceStatement ParseTree { get; }

		int ScratchSize { get; }

		ISourcePosition GetSourcePositionOfBreakpoint(IBreakpoint bp);

		IBreakpointList BreakpointList { get; }
	}
}

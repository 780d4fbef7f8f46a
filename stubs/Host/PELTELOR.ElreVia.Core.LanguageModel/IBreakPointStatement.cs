// Stands in for the host framework's IBreakPointStatement.

namespace PELTELOR.ElreVia.Core.LanguageModel
{
	public interface IBreakPointStatement : IStatement
	{
		int BPPosition { get; }

		int SuccessorPosition { get; }
	}
}

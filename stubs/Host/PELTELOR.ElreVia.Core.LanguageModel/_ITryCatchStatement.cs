// Stands in for the host framework's _ITryCatchStatement.

namespace PELTELOR.ElreVia.Core.LanguageModel
{
	public interface _ITryCatchStatement : IStatement
	{
		ISequenceStatement Try { get; }

		ISequenceStatement Catch { get; }

		ISequenceStatement Finally { get; }

		ISequenceStatement _ReplacedSequence { get; }
	}
}

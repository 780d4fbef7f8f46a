// Stands in for the host framework's ISequenceStatement.

namespace PELTELOR.ElreVia.Core.LanguageModel
{
	public interface ISequenceStatement : IStatement
	{
		IStatement[] Statements { get; }

		void AddStatement(IStatement statement);
	}
}

// Stands in for the host framework's ILabelStatement.

namespace PELTELOR.ElreVia.Core.LanguageModel
{
	public interface ILabelStatement : IStatement
	{
		string Text { get; }
	}
}

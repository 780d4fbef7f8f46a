// Stands in for the host framework's ICommentStatement.

namespace PELTELOR.ElreVia.Core.LanguageModel
{
	public interface ICommentStatement : IStatement
	{
		string Text { get; }
	}
}

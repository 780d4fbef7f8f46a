// Stands in for the host framework's IPragmaStatement.

namespace PELTELOR.ElreVia.Core.LanguageModel
{
	public interface IPragmaStatement : IStatement
	{
		string Text { get; }
	}
}

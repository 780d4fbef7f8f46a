// Stands in for the host framework's ITextDocument2.

namespace PELTELOR.ElreVia.TextDocument
{
	public interface ITextDocument2 : ITextDocument
	{
		int FindLineById(long nLineId);

		void AppendEmptyLine(long nLineId);
	}
}

// Stands in for the host framework's IExprementPosition: the source position the language-model builder gives the elements it creates next.

namespace PELTELOR.ElreVia.Core.LanguageModel
{
	public interface IExprementPosition
	{
		long Position { get; }
	}
}

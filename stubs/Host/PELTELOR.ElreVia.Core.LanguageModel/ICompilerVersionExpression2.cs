// Stands in for the host framework's ICompilerVersionExpression2.

namespace PELTELOR.ElreVia.Core.LanguageModel
{
	public interface ICompilerVersionExpression2 : ICompilerVersionExpression
	{
	}
}

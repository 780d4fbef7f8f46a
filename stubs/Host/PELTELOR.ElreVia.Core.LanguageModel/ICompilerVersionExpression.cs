// Stands in for the host framework's ICompilerVersionExpression.

namespace PELTELOR.ElreVia.Core.LanguageModel
{
	public interface ICompilerVersionExpression : IExpression
	{
		Operator OpComparison { get; }

		System.Version VersionToTest { get; }
	}
}

// Stands in for the host framework's IRuntimeVersionExpression.

namespace PELTELOR.ElreVia.Core.LanguageModel
{
	public interface IRuntimeVersionExpression : IExpression
	{
		Operator OpComparison { get; }

		System.Version VersionToTest { get; }
	}
}

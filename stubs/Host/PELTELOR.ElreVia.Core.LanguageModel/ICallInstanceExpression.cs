// Stands in for the host framework's ICallInstanceExpression.

namespace PELTELOR.ElreVia.Core.LanguageModel
{
	public interface ICallInstanceExpression : IExpression
	{
		IIntermediateValueLocation IntermediateValueLocation { get; }
		bool WriteAccess { get; }
	}
}

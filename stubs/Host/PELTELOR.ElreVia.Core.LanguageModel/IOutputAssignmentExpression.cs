// Stands in for the host framework's IOutputAssignmentExpression.

namespace PELTELOR.ElreVia.Core.LanguageModel
{
	public interface IOutputAssignmentExpression : IExpression
	{
	}
}

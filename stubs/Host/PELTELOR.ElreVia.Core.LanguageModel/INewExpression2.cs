// Stands in for the host framework's INewExpression2.

namespace PELTELOR.ElreVia.Core.LanguageModel
{
	public interface INewExpression2 : INewExpression
	{
		IAssignmentExpression[] FBInitParams { get; }
	}
}

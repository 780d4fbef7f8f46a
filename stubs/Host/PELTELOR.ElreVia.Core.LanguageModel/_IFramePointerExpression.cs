// Stands in for the host framework's _IFramePointerExpression.

namespace PELTELOR.ElreVia.Core.LanguageModel
{
	public interface _IFramePointerExpression : IExpression
	{
	}
}

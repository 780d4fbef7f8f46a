// Stands in for the host framework's IHasConstantValueExpression.
using System;

namespace PELTELOR.ElreVia.Core.LanguageModel
{
	public interface IHasConstantValueExpression
	{
		IExpression Constant { get; }

		ILiteralExpression ConstantValue { get; }
	}
}

// Stands in for the host framework's IExpressionTypifier2.
using System;

namespace PELTELOR.ElreVia.Core.LanguageModel
{
	public interface IExpressionTypifier2 : IExpressionTypifier
	{
		void TypifyExpression(IExpression expression);
	}
}

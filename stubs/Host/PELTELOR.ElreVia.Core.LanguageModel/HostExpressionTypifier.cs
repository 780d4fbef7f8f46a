// Stands in for the host framework's expression typifier: the compiler is not rebuilt, so an expression keeps the type it has.
using System;

namespace PELTELOR.ElreVia.Core.LanguageModel
{
	public class HostExpressionTypifier : IExpressionTypifier5
	{
		public void TypifyExpression(IExpression expression)
		{
		}
	}
}

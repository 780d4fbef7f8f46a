// Stands in for the host framework's IIndexAccessExpression.
using System;

namespace PELTELOR.ElreVia.Core.LanguageModel
{
	public interface IIndexAccessExpression : IExpression
	{
		IExpression Var { get; }
		IExpression[] Accesses { get; }
	}
}

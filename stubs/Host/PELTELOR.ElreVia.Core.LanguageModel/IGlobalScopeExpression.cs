// Stands in for the host framework's IGlobalScopeExpression.
using System;

namespace PELTELOR.ElreVia.Core.LanguageModel
{
	public interface IGlobalScopeExpression : IExpression
	{
		IExpression Base { get; }
	}
}

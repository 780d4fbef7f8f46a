// Stands in for the host framework's IDefinedExpression.
using System;

namespace PELTELOR.ElreVia.Core.LanguageModel
{
	public interface IDefinedExpression : IExpression
	{
		IExpression ReferencedItem { get; }
	}
}

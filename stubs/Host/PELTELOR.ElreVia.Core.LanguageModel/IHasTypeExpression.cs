// Stands in for the host framework's IHasTypeExpression.
using System;

namespace PELTELOR.ElreVia.Core.LanguageModel
{
	public interface IHasTypeExpression : IExpression
	{
		IExpression Instance { get; }
	}
}

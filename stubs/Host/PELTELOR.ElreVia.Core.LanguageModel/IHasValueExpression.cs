// Stands in for the host framework's IHasValueExpression.
using System;

namespace PELTELOR.ElreVia.Core.LanguageModel
{
	public interface IHasValueExpression : IExpression
	{
		string Define { get; }

		string DefineValue { get; }
	}
}

// Stands in for the host framework's IHasValueExpression.
using System;

namespace PELTELOR.ElreVia.Core.LanguageModel
{
	public interface IHasValueExpression
	{
		string Define { get; }

		string DefineValue { get; }
	}
}

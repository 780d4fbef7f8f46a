// Stands in for the host framework's IExpression3.
using System;

namespace PELTELOR.ElreVia.Core.LanguageModel
{
	public interface IExpression3 : IExpression2
	{
		IVariable GetVariable(IScope scope);
	}
}

// Stands in for the host framework's IPragmaOperatorExpression.
using System;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.Core.LanguageModel
{
	public interface IPragmaOperatorExpression
	{
		Operator Operator { get; }

		IList<IExpression> AllOperands { get; }
	}
}

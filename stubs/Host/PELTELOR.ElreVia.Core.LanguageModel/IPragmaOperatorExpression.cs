// Stands in for the host framework's IPragmaOperatorExpression.
using System;

namespace PELTELOR.ElreVia.Core.LanguageModel
{
	public interface IPragmaOperatorExpression
	{
	}
}
